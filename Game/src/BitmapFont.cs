/*
 * Turns serialized glyph data into a runtime font. Init converts each stored character into a
 * BitmapCharInfo, keyed by character, with texture coordinates for its page and its kerning pairs,
 * and records the line metrics. Layout code then asks per character for regions, offsets and
 * kerning, and gets empty values for characters the font lacks. BitmapFontCreationParams describes
 * how a font is made and is compared by style name only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BitmapFont
{
    //Distance field rendering consts
    public const int DISTANCE_FIELD_FONT_SIZE = 192;
    public const int DISTANCE_FIELD_SCALE = 4;
    public const int DISTANCE_FIELD_SPREAD = 20;

	public string fontFace;
	public int fontSize;

    /// <summary>
    /// This is a default value; Init overwrites it with the value passed to the constructor or kept
    /// for Reload.
    /// </summary>
    public int originalFontSize = DISTANCE_FIELD_FONT_SIZE;

    public Texture2D[] textures;
	public Texture2D[] controlTextures;
    /// <summary>
    /// Keyed by character. Init replaces the whole dictionary, and a character absent here reads as
    /// zero-sized with no kerning.
    /// </summary>
    public Dictionary<char,BitmapCharInfo> charInfos = new Dictionary<char,BitmapCharInfo>();
	public int baseLine;
	public int lineSpacing;
	public int capToBaselineHeight;
	public int [] padding;
	public float texScale;
	public int numPages;
	public float maxHeight;

	public BitmapFontData fontData;
	public char[] characters;
    
    public BitmapFont(BitmapFontData fontData, Texture2D[] fontTextures, Texture2D[] controlTextures, int texScale, int originalFontSize)
	{
		Init(fontData, fontTextures, controlTextures, texScale, originalFontSize);
	}

	/// <summary>
	/// Rebuilds the lookup from the stored data and textures, with texScale converted back to an
	/// integer.
	/// </summary>
	public void Reload()
	{
		Init(fontData, textures, controlTextures, (int)texScale, originalFontSize);
	}

	public bool HasCharacter(char character)
	{
		return charInfos.ContainsKey(character);
	}
	
	/// <summary>
	/// A missing character gives an all-zero rect rather than an error, as in GetRegion.
	/// </summary>
	public Rect GetUVRegion(char character)
	{
        BitmapCharInfo info;
		if(charInfos.TryGetValue(character, out info))
		{
			return info.UVRegion;
		}

		return new Rect(0, 0, 0, 0);
	}
	
	public Rect GetRegion(char character)
	{
        BitmapCharInfo info;
		if(charInfos.TryGetValue(character, out info))
		{
			return info.Region;
		}

		return new Rect(0, 0, 0, 0);
	}
	
	/// <summary>
	/// Returns null for a character the font lacks, unlike the rect getters.
	/// </summary>
	public BitmapCharInfo GetCharInfo(char character)
	{
        BitmapCharInfo info;
		if(charInfos.TryGetValue(character, out info))
		{
			return info;
		}

		return null;
	}
	
	/// <summary>
	/// yOffset is measured down from the baseline. UV height times texScale times page height
	/// recovers the glyph's pixel height, so with baseLine 150, a glyph 100 high and YOffset 20,
	/// the result is 150 - 120 = 30. A missing character gets all zeros and advances the pen by
	/// nothing.
	/// </summary>
	public void GetOffsets(char character, out int xOffset, out int yOffset, out int xAdvance)
	{	
        BitmapCharInfo info;
		if(charInfos.TryGetValue(character, out info))
		{
			xOffset = info.XOffset;
			yOffset = baseLine - ((int)(info.UVRegion.height * texScale * textures[info.Page].height) + info.YOffset);
			xAdvance = info.XAdvance;
		}
		else
		{
			xOffset = 0;
			yOffset = 0;
			xAdvance = 0;
		}
	}
	
	public int GetCharacterCount()
	{
		return characters.Length;
	}

	/// <summary>
	/// Scans the left character's pairs in order and returns the first whose right character
	/// matches. No entry, no pairs or no match all give 0.
	/// </summary>
	public int GetKerningAmount(char leftChar, char rightChar)
	{
        BitmapCharInfo charInfo;
		if (charInfos.TryGetValue(leftChar, out charInfo))
		{
			if (charInfo.KerningPairs != null)
			{
				for (int i = 0; i < charInfo.KerningPairs.Length; i++)
				{
					if (charInfo.KerningPairs[i].RightChar == rightChar)
					{
						return charInfo.KerningPairs[i].Amount;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Does nothing on null data, keeping the previous state. The lookup and most metrics are built
	/// in locals and assigned only at the end, so an exception mid-loop leaves those fields
	/// unchanged; Dictionary.Add on a character listed twice is one such exception.
	/// </summary>
	private void Init(BitmapFontData fontData, Texture2D[] fontTextures, Texture2D[] controlTextures, int texScale, int originalFontSize)
	{
        if(fontData == null)
			return;

        this.fontData = fontData;
		int baseLine = fontData.baseLine;
		int lineSpacing = fontData.lineSpacing;
		int numPages = fontData.numPages;
		int fontSize = fontData.fontSize;
		string fontFace = fontData.fontFace;
		int[] padding = fontData.padding;
        this.originalFontSize = originalFontSize;

		maxHeight = fontData.lineSpacing;
		char[] chars = new char[fontData.charInfos.Length];
        Dictionary<char, BitmapCharInfo> infos = new Dictionary<char, BitmapCharInfo>();
		int capToBaselineHeight = baseLine;

        for (int i = 0; i < fontData.charInfos.Length; i++)
        {
            int id = fontData.charInfos[i].Character;
            char character = (char)id;
            chars[i] = character;

            Rect region = fontData.charInfos[i].Region;
            int pageIndex = fontData.charInfos[i].Page;
            // Region is divided by texScale and then by the page size to give texture coordinates.
            // For example, x 64 with texScale 4 on a 512-wide page gives 0.03125.
            Rect uvRegion = new Rect(region.x / texScale / fontTextures[pageIndex].width, region.y / texScale / fontTextures[pageIndex].height, region.width / texScale / fontTextures[pageIndex].width, region.height / texScale / fontTextures[pageIndex].height);

            BitmapCharInfo info = new BitmapCharInfo();
            info.UVRegion = uvRegion;
            info.Region = region;
            info.Character = character;
            info.XOffset = fontData.charInfos[i].XOffset;
            info.YOffset = fontData.charInfos[i].YOffset;
            info.XAdvance = fontData.charInfos[i].XAdvance;
            info.Page = pageIndex;

            // The expression reduces to baseLine minus YOffset, for example 150 - 40 = 110. If the
            // font has no 'A', the cap height stays equal to baseLine.
            if (character == 'A')
            {
                //Calculate the cap-height
                int g = (int)info.Region.height;
                capToBaselineHeight = g + baseLine - (g + info.YOffset);
            }
            // Pairs are copied with their ints cast back to chars. A character without pairs keeps
            // KerningPairs null, which GetKerningAmount allows.
            if (fontData.charInfos[i].KerningPairs != null)
            {
                info.KerningPairs = new KerningPair[fontData.charInfos[i].KerningPairs.Length];
                for (int j = 0; j < fontData.charInfos[i].KerningPairs.Length; j++)
                {
                    SerializableKerningPair kp = fontData.charInfos[i].KerningPairs[j];
                    info.KerningPairs[j] = new KerningPair((char)kp.LeftChar, (char)kp.RightChar, kp.Amount);
                }
            }
            infos.Add(character, info);
        }

        this.fontFace = fontFace;
		this.fontSize = fontSize;
		textures = fontTextures;
		this.controlTextures = controlTextures;
		characters = chars;
		charInfos = infos;
		this.baseLine = baseLine;
		this.lineSpacing = lineSpacing;
		this.padding = padding;
		this.capToBaselineHeight = capToBaselineHeight;
		this.texScale = texScale;
		this.numPages = numPages;
	}
}

public class BitmapCharInfo
{
    public char Character;
    public Rect UVRegion;
    public Rect Region;
    public int XOffset;
    public int YOffset;
    public int XAdvance;
    public int Page;
    public KerningPair[] KerningPairs;
}

public struct KerningPair
{
    public char LeftChar;
    public char RightChar;
    public int Amount;

    public KerningPair(char leftChar, char rightChar, int amount)
    {
        LeftChar = leftChar;
        RightChar = rightChar;
        Amount = amount;
    }
}

[Serializable]
public class BitmapFontData : ScriptableObject
{
    public int baseLine;
    public int lineSpacing;
    public int fontSize;
    public string fontFace;
    public Int32[] padding;
    public int numPages;
    public SerializableBitmapCharInfo[] charInfos;
}

[Serializable]
public class SerializableBitmapCharInfo
{
    public int Character;
    public Rect Region;
    public int XOffset;
    public int YOffset;
    public int XAdvance;
    public int Page;
    public SerializableKerningPair[] KerningPairs;
}

[Serializable]
public class SerializableKerningPair
{
    public int LeftChar;
    public int RightChar;
    public int Amount;

    public SerializableKerningPair(char leftChar, char rightChar, int amount)
    {
        LeftChar = leftChar;
        RightChar = rightChar;
        Amount = amount;
    }
}

[Serializable]
public class BitmapFontCreationParams : IEquatable<BitmapFontCreationParams> 
{
	public string styleName;

	public string name = "";
	public bool bold = false;
	public bool italic = false;
	public float alphaMin = 0.46f;
	public float alphaMax = 0.54f;
	public float outlineMin = 0.46f;
	public float outlineMax = 0.54f;
	public Color color = Color.white;
	public Color outlineColor = Color.white;
	public float scale = 18.0f;
    public int distanceFieldFontSize = BitmapFont.DISTANCE_FIELD_FONT_SIZE;
    public int distanceFieldTexScale = BitmapFont.DISTANCE_FIELD_SCALE;
    public int distanceFieldPixelSpread = BitmapFont.DISTANCE_FIELD_SPREAD;
	public SystemLanguage language = SystemLanguage.Unknown;

	public BitmapFontCreationParams(string styleName)
	{
		this.styleName = styleName;
	}

	public BitmapFontCreationParams(string styleName, string fontName, bool bold, bool italic, float alphaMin, float alphaMax, float outlineMin, float outlineMax, Color color, Color outlineColor, float scale, int distanceFieldFontSize, int distanceFieldTexScale, int distanceFieldPixelSpread, SystemLanguage language)
	{
		this.styleName = styleName;
		this.name = fontName;
		this.bold = bold;
		this.italic = italic;
		this.alphaMin = alphaMin;
		this.alphaMax = alphaMax;
		this.outlineMin = outlineMin;
		this.outlineMax = outlineMax;
		this.color = color;
		this.outlineColor = outlineColor;
		this.scale = scale;

        this.distanceFieldFontSize = distanceFieldFontSize;
        this.distanceFieldTexScale = distanceFieldTexScale;
        this.distanceFieldPixelSpread = distanceFieldPixelSpread;
		this.language = language;
	}

	public override bool Equals(object obj)
	{
		if (obj is BitmapFontCreationParams)
		{
			return Equals(obj as BitmapFontCreationParams);
		}
		return false;
	}

	/// <summary>
	/// Equality and the hash depend on styleName alone. Two params with the same style but
	/// different colours or sizes therefore count as equal, and as one key in a set or dictionary.
	/// </summary>
	public bool Equals(BitmapFontCreationParams other)
	{
		if (other == null)
		{
			return false;
		}
		return styleName == other.styleName;
	}

	public override int GetHashCode()
	{
		return styleName == null ? 0 : styleName.GetHashCode();
	}
}
