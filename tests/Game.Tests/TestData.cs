using System.IO;

static class TestData
{
	// A new empty folder for the game's saved data.
	public static string NewFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(path);
		return path;
	}
}
