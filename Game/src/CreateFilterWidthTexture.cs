public class CreateFilterWidthTexture {
  public CreateFilterWidthTexture() {}
  public static UnityEngine.Texture2D CreateTexture() {
    int mipcount = 10;
    int width = 1 << (mipcount - 1);
    // Alpha8 stores a single channel, so each level's value ends up in alpha.
    UnityEngine.Texture2D tex = new UnityEngine.Texture2D(width, width, UnityEngine.TextureFormat.Alpha8, true);
    for (int i = 0; i < mipcount; i++) {
      UnityEngine.Color[] col = tex.GetPixels(i);
      int mipLevel = mipcount - 1 - i;
      float val = (mipLevel * 16) / 255.0f;
      GeneratedPlugin.DebugLog("setting level " + i + " " + val);
      for (int j = 0; j < col.Length; j++) {
        col[j] = new UnityEngine.Color(val, val, val, val);
      }
      tex.SetPixels(col, i);
    }
    tex.filterMode = UnityEngine.FilterMode.Trilinear;
    tex.Apply(false);
    for (int i = 0; i < mipcount; i++) {
      UnityEngine.Color[] col = tex.GetPixels(i);
      GeneratedPlugin.DebugLog("level " + i + " " + col[0]);
    }
    UnityEngine.Object.DontDestroyOnLoad(tex);
    UnityEngine.Shader.SetGlobalTexture("_FILTER_WIDTH_TEX", tex);
    return tex;
  }
}
