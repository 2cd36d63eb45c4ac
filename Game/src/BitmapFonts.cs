/*
 * Resolves a style name to a BitmapFont by finding its creation params in the serialized fonts
 * list, loading the font data and each texture page from Resources, and caching the built font
 * under those params so later calls skip loading. For Russian, Korean, Chinese and Japanese the
 * configured face is replaced with a fixed substitute, and bold and italic are dropped. The same
 * list also backs style lookup, adding and removal.
 */
using UnityEngine;
using System.Collections.Generic;

public class BitmapFonts : ScriptableObject
{
	
	public const string RESOURCE_NAME = "MUIBitmapFonts";
	public const string FONT_OUTPUT_FOLDER = "Assets/Resources/BitmapFonts";
	public const string FONT_RES_FOLDER = "BitmapFonts";

	/// <summary>
	/// Loaded on first access to instance; if the asset is missing it stays null, so each access
	/// tries again.
	/// </summary>
	private static BitmapFonts _instance;
	public static BitmapFonts instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = Util.ResourcesLoad(RESOURCE_NAME, typeof(BitmapFonts)) as BitmapFonts;
			}
			return _instance;
		}
	}
	
	public List<BitmapFontCreationParams> fonts = new List<BitmapFontCreationParams>();
	
	/// <summary>
	/// Filled only by GetFont and never cleared here, so removing a style from fonts leaves its
	/// built font cached.
	/// </summary>
	private Dictionary<BitmapFontCreationParams, BitmapFont> loadedFonts = new Dictionary<BitmapFontCreationParams, BitmapFont>();

	public Dictionary<BitmapFontCreationParams, BitmapFont> GetLoadedFonts()
	{
		return loadedFonts;
	}
	
	public BitmapFont GetFont(string fontStyle)
	{
		// The key is built from the style name only, so both the cache lookup and IndexOf depend
		// on how BitmapFontCreationParams compares instances.
		BitmapFontCreationParams searchParams = new BitmapFontCreationParams(fontStyle);
		BitmapFont font;
		if(loadedFonts.TryGetValue(searchParams, out font))
		{
			return font;
		}
		
		int index = fonts.IndexOf(searchParams);
		if(index != -1)
		{
			string fontName = fonts[index].name;
			bool bold = fonts[index].bold;
			bool italic = fonts[index].italic;
			if(MasterObject.GetLanguage() == SystemLanguage.Russian){ fontName = "roboto"; bold = false; italic = false; }
			else if(MasterObject.GetLanguage() == SystemLanguage.Korean){ fontName = "Arial Unicode MS TD"; bold = false; italic = false; }
			else if(MasterObject.GetLanguage() == SystemLanguage.Chinese){ fontName = "Arial Unicode MS TD Ch"; bold = false; italic = false; }
			else if(MasterObject.GetLanguage() == SystemLanguage.Japanese){ fontName = "Arial Unicode MS TD Jp"; bold = false; italic = false; }
			// Name "roboto" with bold and italic gives "roboto_Bold_Italic", and its pages load as
			// "roboto_Bold_Italic_0", "roboto_Bold_Italic_1" and so on.
			string compositeFontName = fontName + (bold ? "_Bold" : string.Empty) + (italic ? "_Italic" : string.Empty);
			BitmapFontData data = Util.ResourcesLoad(FONT_RES_FOLDER+"/"+compositeFontName, typeof(BitmapFontData)) as BitmapFontData;

			if(data == null)
			{
				GeneratedPlugin.DebugLog("FONT ERROR: Cannot load font data file \""+FONT_RES_FOLDER+"/"+compositeFontName+"\"!");
				return null;
			}
			
			Texture2D[] textures = new Texture2D[data.numPages];
			Texture2D[] controlTextures = new Texture2D[data.numPages];
			for(int i=0;i<data.numPages;i++)
			{
				string pageName = compositeFontName+"_"+i;
				textures[i] = Util.ResourcesLoad(FONT_RES_FOLDER+"/"+pageName, typeof(Texture2D)) as Texture2D;
				if(textures[i] != null)
				{
					// Control textures are shared by page size, so a 512 by 256 page loads
					// "512_256_Ctrl"; a page that fails to load leaves both slots null.
					string controlPageName = textures[i].width+"_"+textures[i].height+"_"+"Ctrl";
					controlTextures[i] = Util.ResourcesLoad(FONT_RES_FOLDER+"/"+controlPageName, typeof(Texture2D)) as Texture2D;
				}
			}
			
			int texScale = fonts[index].distanceFieldTexScale;
			// Zero or negative settings fall back to defaults.
			if(texScale <= 0)
			{
				texScale = 4;
			}
			
			int fontSize = fonts[index].distanceFieldFontSize;
			if(fontSize <= 0)
			{
				fontSize = 192;
			}
			
			font = new BitmapFont(data, textures, controlTextures, texScale, fontSize);
			loadedFonts[searchParams] = font;
			return font;
		}
		GeneratedPlugin.DebugLog("FONT ERROR: Cannot find wanted font style \""+fontStyle+"\"!");
		return null;
	}
	
	public BitmapFontCreationParams GetFontParams(string fontStyle)
	{
		for(int i=0;i<fonts.Count;i++)
		{
			if(fonts[i].styleName == fontStyle)
				return fonts[i];
		}
		return null;
	}
	
	public void AddNewFont(BitmapFontCreationParams fontParams)
	{
		fonts.Add(fontParams);
	}
	
	public void RemoveFont(int idx)
	{
		// Indexes at or past the end are ignored.
		if(idx < fonts.Count)
		{
			fonts.RemoveAt(idx);
		}
	}
}
