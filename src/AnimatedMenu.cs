using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Drives a menu canvas through an Animator "ShouldShow" flag, or toggles the canvas directly when
/// there is no Animator, and registers itself as the current menu.
/// </summary>
[DisallowMultipleComponent]
public class AnimatedMenu : MonoBehaviour 
{	
	public UnityEvent OnMenuEnabled;
	public UnityEvent OnMenuDisabled;

	public bool EnableOnStart = false;

	Canvas menu;
	Animator animator;

	/// <summary>
	/// Set when the menu opens and cleared at the end of Update, so the same Escape press that
	/// opened this menu cannot also close it.
	/// </summary>
	bool wasEnabledThisFrame = false;

	// Use this for initialization
	void Start () 
	{
		Initialize();

		if (EnableOnStart)
			SetMenuActive(true, false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (menu == null)
			Initialize();

		// Back is handled only by the visible current menu and never by the last menu, so the root
		// menu cannot be closed this way.
		if (Input.GetKeyDown(KeyCode.Escape) && menu.enabled && MenuFlowController.CurrentMenu == this && !wasEnabledThisFrame && !MenuFlowController.Instance.IsLastMenu(this))
		{
			OnBackButtonPressed();
		}

		wasEnabledThisFrame = false;
	}

	void Initialize()
	{
		animator = GetComponent<Animator>();
		menu = GetComponent<Canvas>();
	}

	#region Public Methods

	public void SetMenuActive(bool active) {
		if (menu == null || animator == null)
			Initialize();

		// With an Animator, the canvas is switched on and off by the TransitionStarted and
		// TransitionFinished animation events, not here.
		if (animator != null) {
			animator.SetBool("ShouldShow", active);
			animator.enabled = true;
		}
		else
			menu.enabled = active;

		if (active) {
			OnMenuEnabled.Invoke();
			OnAfterMenuEnabled();
			wasEnabledThisFrame = true;

			MenuFlowController.CurrentMenu = this;
		}
		else {
			OnMenuDisabled.Invoke();
			OnAfterMenuDisabled();

			if (MenuFlowController.CurrentMenu == this)
				MenuFlowController.CurrentMenu = null;
		}
	}

	/// <summary>
	/// With playAnimation false the canvas is set at once and, with an Animator, the Default state
	/// is jumped to its end.
	/// </summary>
	public void SetMenuActive(bool active, bool playAnimation) {
		if (menu == null || animator == null)
			Initialize();

		if (animator != null) {
			animator.SetBool("ShouldShow", active);
		}

		if (!playAnimation) {
			menu.enabled = active;
			if (animator != null) {
				if (!animator.HasState(0, Animator.StringToHash("Default")))
					print ("Animated Menu needs a Default state!");

				// Normalized time 1 puts the Default state at its last frame, so no transition is
				// visibly played.
				animator.Play("Default", 0, 1f);
			}
		}

		if (active) {
			OnMenuEnabled.Invoke();
			OnAfterMenuEnabled();
			wasEnabledThisFrame = true;

			MenuFlowController.CurrentMenu = this;
		}
		else
		{
			OnMenuDisabled.Invoke();
			OnAfterMenuDisabled();

			if (MenuFlowController.CurrentMenu == this)
				MenuFlowController.CurrentMenu = null;
		}
	}
	#endregion

	// This function is used by the animatorEvent
	void TransitionStarted() {
		// Enabling at the start of the show transition makes the canvas visible while it animates
		// in.
		if (animator.GetBool("ShouldShow"))
			menu.enabled = true;
	}

	// This function is used by the animatorEvent
	void TransitionFinished() {
		// Disabling only after the hide transition ends lets the closing animation stay visible.
		if (!animator.GetBool("ShouldShow"))
			menu.enabled = false;
	}

    #region Events
    // Called when the enabling of this menu has finished
    protected virtual void OnAfterMenuEnabled()
    {
	}

    // Called when the disabling of the menu has finished
    protected virtual void OnAfterMenuDisabled()
    {
	}

	// Called when the parent menu has been activated and this is not the last menu on the stack
	public virtual void UpdateMenu()
	{
	}

	// Called when the back button is pressed and this is not the last menu on the stack
	protected virtual void OnBackButtonPressed ()
	{
		// if this is the last stack, hide this menu
		if (MenuFlowController.Instance.HasMenusOnStack()) {
			// Hides this menu only when other menus remain on the stack, then returns to the
			// previous one.
			SetMenuActive(false);
		}

		// Go to the menu before this one
		MenuFlowController.Instance.ActivatePreviousMenu ();
	}
	#endregion
}
