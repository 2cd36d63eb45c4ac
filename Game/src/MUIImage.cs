using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MUIImage : Replaceable {
	public MUITextureAsset textureAsset;
	UnityEngine.Texture2D texture;
	public bool isOpaque = false;
	public bool isScale9 = false;
	public bool isGray = false;
	public Color color = Color.white;
	
	public MeshRenderer mr;
	public MeshFilter mf;
	Mesh mesh;

	public float width;		//height and width of the whole image on the screen
	public float height;

	internal int scale9borderLeft;	//stores the values from the textureAsset used to determine the scale 9 for a given texture. value is
	internal int scale9borderRight; //the x,y or width/height pixel position from the sides of the texture that is unscaled so any corner texture
	internal int scale9borderTop;	//stays the correct size when the image is resized. So a complete square button with some border around corners
	internal int scale9borderBottom;//and the middle can be stretched out.
	//adjusted scale 9 values from raw texture values... these values were usually normalized to the texture size and multiplied by the width/height of image
	//but this does not work with this current rendering method.
	float scale9borderLeftAdjusted;
	float scale9borderRightAdjusted;
	float scale9borderTopAdjusted;
	float scale9borderBottomAdjusted;
	bool scale9hideCenter;
	
	internal bool initialized = false;
	
	public Rect clippingRect;	//structure passed in by the parent/ancestors that are mask enabled. So this Image will only display what is in its clipping region.

	MUITextureAsset originalTexAsset;//original texture asset kept when replacements are made and hidden/shown so that show reverts back to what it was displaying.

	bool hiddenWithStringReplacement = false;

	Material rawTexMat;//material created for the last raw texture replacement, released when another one replaces it.

	//adjusters for the texture rect that information is drawn out of.
	[SerializeField]
	Rect texCoords = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

	bool widthDefaults = false;
	bool heightDefaults = false;

	float initialTextCoordWidth = -1.0f;
	float initialWidth = -1.0f;
	float initialX = -1.0f;
	float initialTextCoordHeight = -1.0f;
	float initialHeight = -1.0f;
	float initialY = -1.0f;

	protected bool _needsRebuild = false;
	protected bool needsRebuild
	{
		get { return _needsRebuild; }
		set { _needsRebuild = value; }
	}

	Color lastColor = Color.white;
	Vector3 lastScale = Vector3.zero;

    public void SetImageTexture(MUITextureAsset textureAssetIn)
    {
        textureAsset = textureAssetIn;
        InitTextureFromTexAsset();
    }

	protected void OnEnable()
    {
        InitTextureFromTexAsset();
    }

	public void LateUpdate()
	{
		if(AnchorChanged())
		{
			needsRebuild = true;
		}
		if(isScale9 && transform.lossyScale != lastScale)
		{
			lastScale = transform.lossyScale;
			needsRebuild = true;
		}
		SpriteUpdate();
	}
	
	private void InitTextureFromTexAsset()
	{
		if(textureAsset != null)
		{
			texture = textureAsset.texture;
			texCoords = textureAsset.GetTexCoord();
			
			scale9borderLeft = textureAsset.scale9GridBorderLeft;
			scale9borderLeftAdjusted = scale9borderLeft*(0.01f);
			scale9borderRight = textureAsset.scale9GridBorderRight;
			scale9borderRightAdjusted = scale9borderRight*(0.01f);
			scale9borderTop = textureAsset.scale9GridBorderTop;
			scale9borderTopAdjusted = scale9borderTop*(0.01f);
			scale9borderBottom = textureAsset.scale9GridBorderBottom;
			scale9borderBottomAdjusted = scale9borderBottom*(0.01f);
			scale9hideCenter = textureAsset.scale9GridHideCenter;

			isOpaque	= textureAsset.useOpaqueShader;
			
			isScale9 = !(scale9borderLeft == 0 && scale9borderRight == 0 && scale9borderTop == 0 && scale9borderBottom == 0);
			
			needsRebuild = true;
		}
		else
		{
			texture = null;
		}
	}
	
	#region UnitySprite
	
	// Update is called once per frame
	public void SpriteUpdate()
	{
		if(!initialized)
		{
			SpriteOnEnable();
		}
		
		if(color != lastColor)
		{
			lastColor = color;
			needsRebuild = true;
		}
		
		if (needsRebuild) {
			RebuildMesh();
			needsRebuild = false;
		}
	}
	
	void SpriteOnEnable()
	{
		#if UNITY_EDITOR
		if(initialized && Application.isPlaying)	//editor keeps calling onenable
		#else
		if(initialized)
		#endif
		{
			return;
		}
		if(mr == null)	//mesh renderer
		{
			mr = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			if(mr == null)
			{
				mr = this.gameObject.AddComponent<MeshRenderer>();
			}
		}
		mr.hideFlags = HideFlags.HideInInspector;
		
		if(mf == null)	//mesh filter
		{
			mf = GetComponent(typeof(MeshFilter)) as MeshFilter;
			if(mf == null)
			{
				mf = this.gameObject.AddComponent<MeshFilter>();
			}
		}
		mf.hideFlags = HideFlags.HideInInspector;
		
		RebuildMesh();
		needsRebuild = false;
		initialized = true;
	}
	
	public bool IsVisible()
	{
		return mr.enabled;
	}
	
	public void Hide()
	{
		mr.enabled = false;
	}
	
	public void Show()
	{
		mr.enabled = true;
	}
	
	//if only one dimension was set then the second one is scaled relative to the texture size in that dimension
	public void ResizeToTexture(){
		width = 0; height = 0;
		MakeSpriteSizeBasedOnTextureSize();
		RebuildMesh();
	}
	
	void MakeSpriteSizeBasedOnTextureSize()
	{
		float wWithScale = (texture.width * texCoords.width) * (0.01f);
		float hWithScale = (texture.height * texCoords.height) * (0.01f);
		
		if(width < 1.0f && height >= 1.0f)
		{
			width = (wWithScale * height)/hWithScale;
		}
		else if(width >= 1.0f && height < 1.0f)
		{
			height = (hWithScale * width)/wWithScale;
		}
		else
		{
			width = wWithScale;
			height = hWithScale;
		}
	}
	
	//bakes the width height with the transform.localScale and resets to one.
	public void ApplyTransform()
	{
		Vector3 scale = transform.localScale;
		width *= scale.x;
		height *= scale.y;
		transform.localScale = Vector3.one;
	}
	
	public virtual void RebuildMesh()
	{
		if(mf == null || mr == null)
			return;
		
		if((mesh == null) || (mf.sharedMesh == null))
		{		//create new mesh if none has been created yet or ref cleared
			mesh = new Mesh();
			mesh.name = "Sprite";
			if(mf != null)
			{
				mf.sharedMesh = mesh;
			}
		}
		
		if(texture != null)
		{
			//degenerate, there should be no gameobject with a sprite mui component w/ 0 width and height ever.
			if(width ==0 || height == 0)
			{
				#if UNITY_EDITOR	
				if(!Application.isPlaying)
				{
					MakeSpriteSizeBasedOnTextureSize();
				}
				#endif
			}
			
			Vector3 scale = transform.lossyScale;
			float x0=0;	//x and y offset from the anchor (center by default of width and height
			float x1=0;
			float y0=0;
			float y1=0;
			Vector3 anchorOffset = (Vector3)GetAnchorFromOffset();
			anchorOffset.z = 0.0f;
			
			float u0=0;//normalized uvcoords in texture relative to texture dimensions 0-1
			float u1=1;
			float v0=0;
			float v1=1;
			
			x0 = u0*width - (width*0.5f);
			x1 = u1*width - (width*0.5f);
			y0 = v0*height - (height*0.5f);
			y1 = v1*height - (height*0.5f);
			
			float uMin =  texCoords.xMin + u0*(texCoords.width);
			float uMax =  texCoords.xMin + u1*(texCoords.width);
			float vMin =  texCoords.yMin + v0*(texCoords.height);
			float vMax =  texCoords.yMin + v1*(texCoords.height);
			
			Vector3[] meshVerts;
			int[] meshTris;
			Vector2[] meshUvs;
			Color[] meshColors;
			Color vertexColor = new Color(color.r,color.g,color.b,color.a);
			
			if(!isScale9)
			{
				meshVerts = new Vector3[] {	new Vector3(x0, y0, 0) + anchorOffset,
											new Vector3(x1, y0, 0) + anchorOffset,
											new Vector3(x1, y1, 0) + anchorOffset,
											new Vector3(x0, y1, 0) + anchorOffset};
				meshTris = new int[] { 	1,0,3,
										1,3,2};
				meshUvs = new Vector2[]	{	new Vector2(uMin, vMin),
											new Vector2(uMax, vMin),
											new Vector2(uMax, vMax),
											new Vector2(uMin, vMax)  };
				
				meshColors = new Color[] {Color.clear,Color.clear,Color.clear,Color.clear};
			}
			else//scale 9
			{
				meshVerts = new Vector3[] 	{	new Vector3(x0, y1, 	0) + anchorOffset,
												new Vector3(x0+scale9borderLeftAdjusted/scale.x, y1, 	0) + anchorOffset,
												new Vector3(x0, y1-scale9borderTopAdjusted/scale.y, 	0) + anchorOffset,
												new Vector3(x0+scale9borderLeftAdjusted/scale.x, y1-scale9borderTopAdjusted/scale.y, 0) + anchorOffset,
												
												new Vector3(x1-scale9borderRightAdjusted/scale.x, y1, 	0) + anchorOffset,
												new Vector3(x1, y1, 	0) + anchorOffset,
												new Vector3(x1-scale9borderRightAdjusted/scale.x, y1-scale9borderTopAdjusted/scale.y, 0) + anchorOffset,
												new Vector3(x1, y1-scale9borderTopAdjusted/scale.y, 	0) + anchorOffset,
												
												new Vector3(x0, y0+scale9borderBottomAdjusted/scale.y, 0) + anchorOffset,
												new Vector3(x0+scale9borderLeftAdjusted/scale.x, y0+scale9borderBottomAdjusted/scale.y, 0) + anchorOffset,
												new Vector3(x0, y0, 	0) + anchorOffset,
												new Vector3(x0+scale9borderLeftAdjusted/scale.x, y0, 	0) + anchorOffset,
												
												new Vector3(x1-scale9borderRightAdjusted/scale.x, y0+scale9borderBottomAdjusted/scale.y, 0) + anchorOffset,
												new Vector3(x1, y0+scale9borderBottomAdjusted/scale.y, 0) + anchorOffset,
												new Vector3(x1-scale9borderRightAdjusted/scale.x, y0, 	0) + anchorOffset,
												new Vector3(x1, y0, 	0) + anchorOffset
												};
				int count = scale9hideCenter ? 48 : 54;
				List<int> tris = new List<int>(count);
				tris.AddRange(new int[] 	{	0,1,2,
												1,3,2,
												
												1,4,3,
												4,6,3,
												
												4,5,6,
												5,7,6,
												
												2,3,8,
												3,9,8});
				if(!scale9hideCenter)
				{
					tris.AddRange(new int[] {	3,6,9,
												6,12,9});
				}
				tris.AddRange(new int[] 	{	6,7,12,
												7,13,12,
												
												8,9,10,
												9,11,10,
												
												9,12,11,
												12,14,11,
												
												12,13,14,
												13,15,14
												});
				meshTris = tris.ToArray();
				float scale9borderLeftNorm = (float)scale9borderLeft/((float)texture.width);	//normalized to the texture size so:
				float scale9borderRightNorm = (float)scale9borderRight/((float)texture.width);		//x + 1.0f * (float)scale9borderLeft*invertedITxAssetWidth
				float scale9borderTopNorm = (float)scale9borderTop/((float)texture.height);		//				^ this is how they are calculated to uv offsets
				float scale9borderBottomNorm = (float)scale9borderBottom/((float)texture.height);
				
				meshUvs = new Vector2[] {	new Vector2(uMin, vMax),
												new Vector2(uMin+		scale9borderLeftNorm, vMax),
												new Vector2(uMin, 		vMax-scale9borderTopNorm),
												new Vector2(uMin+		scale9borderLeftNorm, vMax-scale9borderTopNorm),
												
												new Vector2(uMax-		scale9borderRightNorm, vMax),
												new Vector2(uMax, vMax),
												new Vector2(uMax-		scale9borderRightNorm, vMax-scale9borderTopNorm),
												new Vector2(uMax, 		vMax-scale9borderTopNorm),
												
												new Vector2(uMin,		vMin+scale9borderBottomNorm),
												new Vector2(uMin+		scale9borderLeftNorm,vMin+scale9borderBottomNorm),
												new Vector2(uMin,		vMin),
												new Vector2(uMin+		scale9borderLeftNorm,vMin),
												
												new Vector2(uMax-		scale9borderRightNorm,vMin+scale9borderBottomNorm),
												new Vector2(uMax,		vMin+scale9borderBottomNorm),
												new Vector2(uMax-		scale9borderRightNorm,vMin),
												new Vector2(uMax,	vMin)
											};
				meshColors = new Color[] {Color.clear,Color.clear,Color.clear,Color.clear,Color.clear,Color.clear,
											Color.clear,Color.clear,Color.clear,Color.clear,Color.clear,Color.clear,
											Color.clear,Color.clear,	Color.clear,Color.clear};
			}
			for(int i=0;i<meshColors.Length;i++)
			{
				meshColors[i] = vertexColor;
			}
			mesh.Clear();
			mesh.vertices = meshVerts;
			mesh.uv = meshUvs;
			mesh.colors = meshColors;
			mesh.triangles = meshTris;
			mesh.RecalculateBounds();
			mr.sharedMaterial = textureAsset.GetMat(isGray);
		}
		else
		{
			mesh.Clear();
			mesh.RecalculateBounds();
		}
	}
	#endregion UnitySprite
	
	//returns the thickness of the rectangle along the edge direction from the center of the rectangle.
	public override Vector2 GetAnchorFromOffset()
	{
		switch(anchorFrom)
		{
			case	TextAnchor.UpperLeft:
				return new Vector2(width*0.5f, -height*0.5f);	
			case	TextAnchor.UpperCenter:
				return new Vector2(0.0f, -height*0.5f);
			case	TextAnchor.UpperRight:
				return new Vector2(-width*0.5f, -height*0.5f);
			case	TextAnchor.MiddleLeft:
				return new Vector2(width*0.5f, 0.0f);
			case	TextAnchor.MiddleCenter:
				return new Vector2(0.0f, 0.0f);
			case	TextAnchor.MiddleRight:
				return new Vector2(-width*0.5f, 0.0f);
			case	TextAnchor.LowerLeft:
				return new Vector2(width*0.5f, height*0.5f);
			case	TextAnchor.LowerCenter:
				return new Vector2(0.0f, height*0.5f);
			case	TextAnchor.LowerRight:
				return new Vector2(-width*0.5f, height*0.5f);
			default:
				break;
		}
		
		return base.GetAnchorFromOffset();
	}
	
	public override void Replace(string keyIn, object replacement)
	{
		if(replacement == null)
			return;
		
		base.Replace(keyIn, replacement);
		
		hiddenWithStringReplacement &= !mr.enabled;
		
		//special case for gray material, the image does not need to load another new texture or mesh.
		string grayReplace = replacementKey+"_gray";
		string colorReplace = replacementKey+"_color";
		if(string.Equals(grayReplace, keyIn))
		{
			if(replacement.GetType()==typeof(bool))
			{
				SetGray((bool)replacement);
			}
		}
		else if(string.Equals(colorReplace, keyIn))
		{
			if(replacement.GetType()==typeof(Color))
			{
				SetColor((Color)replacement);
			}
		}
		
		//only access this here, so something replaced it
		if(originalTexAsset == null)
		{
			originalTexAsset = textureAsset;
		}
		if(string.Equals(replacementKey, keyIn))
		{
			System.Type t = replacement.GetType();
			if(t==typeof(UnityEngine.Texture2D))
			{
				Texture2D texTemp = (Texture2D)replacement;
				MUITextureAsset texA = new MUITextureAsset();
				texA.texture = texTemp;
				if(rawTexMat != null)
				{
					if(Application.isPlaying) Destroy(rawTexMat); else DestroyImmediate(rawTexMat);
				}
				texA.mat = new Material(Shader.Find("Particles/Alpha Blended Z-enabled"));
				rawTexMat = texA.mat;
				texA.mat.mainTexture = texTemp;
				SetImageTexture(texA);
				if(hiddenWithStringReplacement)
				{
					hiddenWithStringReplacement = false;
					Show();
				}
			}
			else if(t==typeof(MUITextureAsset))
			{
				SetImageTexture((MUITextureAsset)replacement);
				if(hiddenWithStringReplacement)
				{
					hiddenWithStringReplacement = false;
					Show();
				}
			}
			else
			{
				string stringReplacement = string.Empty;
				if(t==typeof(string))
				{
					stringReplacement = (string)replacement;
					if(stringReplacement == "mui_hide")
					{
						hiddenWithStringReplacement = true;
						#if UNITY_EDITOR	//onenable not called when editor changes things in the background, mimic wake rebuilding the mesh and material (maybe?)
						SpriteOnEnable();                                                        
						#endif
						Hide();
						return;
					}
					else if(stringReplacement == "mui_show")
					{
						hiddenWithStringReplacement = false;
						Show();
						SetImageTexture(originalTexAsset);
						return;
					}
					stringReplacement = (string)replacement;
				}
				else if(t==typeof(AssetManagerRef))
				{
					AssetManagerRef assetMgr = (AssetManagerRef)replacement;
					stringReplacement = (string)assetMgr;
				}
				
				//only AssetManager keys get this far, t == typeof(string) or AssetManagerRef
				MUITextureAsset foundTexAsset = null;
				foundTexAsset = AssetManager.GetAsset<MUITextureAsset>(stringReplacement);
				SetImageTexture(foundTexAsset);
			}
		}
	}
	
	//replacement API
	public void SetColor(Color color)
	{
		if(this.color!=color)
		{
			needsRebuild = true;
			this.color = color;
		}
	}
	
	public void SetAlpha(float alpha)
	{
		if(color.a != alpha)
		{
			needsRebuild = true;
			color.a = alpha;
		}
	}
	
	public float GetAlpha()
	{
		return color.a;
	}

	public void SetGray(bool gray)
	{
		if(gray != isGray)
		{
			isGray = gray;
			if(Application.isPlaying && textureAsset != null)
			{
				mr.sharedMaterial = textureAsset.GetMat(isGray);
			}
		}
	}

	//replacement API to hack sizing images out because their size is defined when it is generated.
	public void SetWidth(float newWidth)
	{
		if(newWidth != width)
		{
			this.width = newWidth;
			needsRebuild = true;
		}
	}
	
	public void SetHeight(float newHeight)
	{
		if(newHeight != height)
		{
			this.height = newHeight;
			needsRebuild = true;
		}
	}

	//we are not worried about z axis as much.
	public void ApplyScale(Vector3 scale)
	{
		float wScale = width*scale.x;
		float hScale = height*scale.y;
		if(width != wScale)
		{
			width = wScale;
			needsRebuild = true;
		}
		if(height != hScale)
		{
			height = hScale;
			needsRebuild = true;
		}
	}
		
	//decreases the width without modifying the anchor.
	public void TruncateWidth(float portion, TextAlignment alignment = TextAlignment.Left)
	{
		float old = width;
		Vector3 pos = transform.localPosition;
		if(!widthDefaults)
		{
			initialX = pos.x;
			initialWidth = width;
			initialTextCoordWidth = texCoords.width;
			widthDefaults = true;
		}

		texCoords.width = portion*initialTextCoordWidth;
		width = portion*initialWidth;

		float diff = width-old;
		if(diff == 0)
		{
			return;
		}
		needsRebuild=true;
		switch(alignment)
		{
			case TextAlignment.Left:
				pos.x = (initialX - (initialWidth*(0.5f)) * (1.0f-portion));
				break;
			case TextAlignment.Right:
				pos.x = (initialX + (initialWidth*(0.5f)) * (1.0f-portion));
				break;
			case TextAlignment.Center:
				pos.x = initialX;
				break;
			default:
				break;
		}
		Vector3 diffTrans = transform.localPosition;
		transform.localPosition = pos;
		diffTrans = transform.localPosition - diffTrans;
	}

	//decreases the height without modifying the anchor.
	public void TruncateHeight(float portion, TextAnchor alignment = TextAnchor.LowerCenter)
	{
		float old = height;
		Vector3 pos = transform.localPosition;
		if(!heightDefaults)
		{
			initialY = pos.y;
			initialHeight = height;
			initialTextCoordHeight = texCoords.height;
			heightDefaults = true;
		}

		texCoords.height = portion*initialTextCoordHeight;
		height = portion*initialHeight;

		float diff = height-old;
		if(diff == 0)
		{
			return;
		}
		needsRebuild=true;
		switch(alignment)
		{
			case TextAnchor.LowerCenter:
				pos.y = initialY - initialHeight*0.5f*(1.0f-portion);
				break;
			case TextAnchor.UpperCenter:
				pos.y = initialY + initialHeight*0.5f*(1.0f-portion);
				break;
			case TextAnchor.MiddleCenter:
				pos.y = initialY;
				break;
			default:
				break;
		}
		Vector3 diffTrans = transform.localPosition;
		transform.localPosition = pos;
		diffTrans = transform.localPosition - diffTrans;
	}
}
