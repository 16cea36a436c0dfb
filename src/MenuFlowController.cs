using System.Collections.Generic;

/// <summary>
/// Controller Class that tries to manage a stack like structure of animated menus to allow progression up and back down if required for buttons that support it
/// </summary>
public class MenuFlowController : SingletonBehaviour<MenuFlowController> 
{
    // Store where the menus are in a stack
    private Stack<AnimatedMenu> theMenus;
	// Returns a reference to the current menu on the stack
	public static AnimatedMenu CurrentMenu;

    /// <summary>
    /// This function is called when the behaviour becomes enabled.
    /// </summary>
    void Start () 
    {
        // The stack is created in Start, so calling any method before then finds a null stack.
        theMenus = new Stack<AnimatedMenu>();
    }
	
	/// <summary>
	/// Determines if the stack holds a legitimate menu
	/// </summary>
	/// <returns><c>true</c>, if on stack was menued, <c>false</c> otherwise.</returns>

	public bool HasMenusOnStack()
	{
        return theMenus.Count != 0;
	}
    /// <summary>
    /// Activates the previous menu on the stack
    /// </summary>
    public void ActivatePreviousMenu()
    {
        if (HasMenusOnStack ())
        {
            // The top menu is popped and then activated, so the menu it returns to leaves the
            // stack.
            theMenus.Pop().SetMenuActive(true);
        }
    }
    /// <summary>
    /// Pushes the menu reference onto the stack and makes it active
    /// </summary>
    /// <param name="menu">The menu to be pushed onto the stack</param>
    public void StackMenu(AnimatedMenu menu)
    {
        // The same menu is never pushed twice in a row.
        if (IsLastMenu(menu))
        {
            return;
        }
        theMenus.Push(menu);
    }

    /// <summary>
    /// Pops the top of the stack
    /// </summary>
    public void DiscardMenu()
    {
        // This throws InvalidOperationException when the stack is empty, and callers should check
        // HasMenusOnStack first.
        theMenus.Pop();
    }

    /// <summary>
    /// Determines if the menu passed is the current menu on the stack
    /// </summary>
    /// <returns><c>true</c>, if last menu, <c>false</c> otherwise.</returns>
    /// <param name="menu">The menu to be checked</param>
    public bool IsLastMenu(AnimatedMenu menu)
    {
        return HasMenusOnStack() && menu == theMenus.Peek();
    }
}
