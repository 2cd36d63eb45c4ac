/// <summary>
/// Plain data pairing a line name with a TrickLineDifficulty, with no behavior.
/// </summary>
public class LoadLevelData
{
	public string linename;
	public TrickLineDifficulty difficulty;
}
