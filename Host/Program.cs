using System;
using System.IO;

// dotnet run --project Host [frames]: boots the game and runs that many frames (default 600).
public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
		GameHost.Start(Path.Combine(Directory.GetCurrentDirectory(), "PersistentData"));
		GameHost.RunFrames(frames);
		return 0;
	}
}
