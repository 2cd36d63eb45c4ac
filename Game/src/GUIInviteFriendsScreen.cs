/// <summary>
/// Screen with no behavior of its own beyond its shared instance accessor.
/// </summary>
public class GUIInviteFriendsScreen : GUIScreenBase {

    public static GUIInviteFriendsScreen instance {
        get {
            return DisabledSingleton<GUIInviteFriendsScreen>.instance;
        }
    }
}
