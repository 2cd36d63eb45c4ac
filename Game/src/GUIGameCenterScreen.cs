/// <summary>
/// Screen with leaderboard and achievements buttons, each wired in Start to its own click handler.
/// Enabling the screen logs it to analytics.
/// </summary>
public class GUIGameCenterScreen : GUIScreenBase
{
	public MUIButton button_leaderboard;
	public MUIButton button_achievements;

	public static GUIGameCenterScreen instance
	{
		get { return DisabledSingleton<GUIGameCenterScreen>.instance; }
	}

	protected void Start()
	{
		this.button_leaderboard.SetClickCallback(this.ViewLeaderboard);
		this.button_achievements.SetClickCallback(this.ViewAchievements);
		return;
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			Analytics.Screen("Game Center");
		}
		else
		{
			// Exit gamestate
		}
	}

	private void ViewLeaderboard(MUIElement elem)
	{
		return;
	}

	private void ViewAchievements(MUIElement elem)
	{
		return;
	}
}
