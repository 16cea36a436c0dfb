using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Represents the method called when a realtime invitation is received. 
    /// Since invites can be received at any time during a game (even
    /// when in a realtime room), games can always receive a callback with any
    /// incoming invitations, and the callback may be called multiple times.
    /// It also covers the edge case
    /// where the game is started by a user accepting a
    /// realtime multiplayer invitation outside of the game through
    /// the Play Games UI. In that situation the callback is called
    /// with shouldAutoAccept set to true,
    /// indicating that the game should immediately accept the invitation.
    /// </summary>
    /// <param name="invitation">The invitation.</param>
    /// <param name="shouldAutoAccept">If true, the game
    /// should accept the invitation right away and take the appropriate
    /// action.</param>
    public delegate void InvitationReceivedDelegate (Invitation invitation, bool shouldAutoAccept);
}
