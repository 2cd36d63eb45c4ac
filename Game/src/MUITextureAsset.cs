/*
 * Holds a UI texture's materials and 9-slice borders. It hands out either material, and the
 * texture coordinates of the image, which are read from an atlas when atlasing is on.
 */
using UnityEngine;

public class MUITextureAsset : ScriptableObject
{
	public Material mat;			// Main texture
	public Material desatMat;		// Desaturated version
	public Texture2D texture;		// Texture to use if using the atlasing system
	public Texture2D alphaOverride;
	public bool isUsingAtlas;
	public MUIAtlasData atlasData;
	public int scale9GridBorderLeft = 0;
	public int scale9GridBorderRight = 0;
	public int scale9GridBorderTop = 0;
	public int scale9GridBorderBottom = 0;

	public bool useOpaqueShader;
	public bool useAlpha8Shader;

	public bool scale9GridHideCenter;

    public Material GetMat(bool desat)
	{
		if (desat)
		{
			if (desatMat != null)
			{
				return desatMat;
			}
			else
			{
				GeneratedPlugin.DebugLogError("Desat Material is not defined for " + name);
			}
		}
		return mat;
	}

	public Rect GetTexCoord()
	{
		if(isUsingAtlas && atlasData!=null)
		{
			Rect result = atlasData.GetTexCoord(name);

			if (texture == null)
			{
				Debug.LogWarning("Texture is null for object: " + name);
				return new Rect(0f, 0f, 1f, 1f);
			}

			// Flips the atlas rect from a top-down pixel origin to bottom-up UVs and then
			// normalizes it. With a 256-high texture, y 10 and height 20 become 226, then about
			// 0.883.
			result.y = texture.height - result.y - result.height;

			result = new Rect(result.x / texture.width, result.y / texture.height,
			                              result.width / texture.width, result.height / texture.height);

			return result;
		}
		else
		{
			return new Rect(0f, 0f, 1f, 1f);
		}
	}
}
