/// <summary>
/// Holds the build's target platform in one static field, preset to Android.
/// </summary>
public class BuildCurrent {
  public BuildCurrent() {}
  public static BuildPlatform platform = BuildPlatform.Android;
}
