/*
================
GeneratedRemoteVersion
Constants the build writes: the version of the RemoteSync data built into the game and the engine
version it was built with. RemoteSyncManager asks the server for data newer than these.
================
*/
public static class GeneratedRemoteVersion
{
	public const int version = 1;
	public const string unityVersion = "stand-in";
}
