using UnityEngine;

/*
================
BitmapTextRenderer
A text on the UI: lays its text out with BitmapText in the font named by fontStyle (from
BitmapFonts) and puts the glyphs into its mesh. Colour tags such as "<#FF0000>" colour parts of
the text. Takes its text by replacement under its key.
================
*/
public class BitmapTextRenderer : Replaceable
{
	public string text = string.Empty;
	public string fontStyle = string.Empty;
	public Color color = Color.white;
	public Vector2 worldScale = new Vector2(1.0f, 1.0f);
	public float maxWidth = 0.0f;
	public float maxHeight = 0.0f;
	public TextAlignment align = TextAlignment.Center;
	public TextVAlignment vAlign = TextVAlignment.Center;
	public bool wordWrap = true;
	public int cursorIndex = 0;
	public bool cursorEnabled = false;

	internal BitmapText bitmapText = new BitmapText();
	private Mesh mesh;

	public override void Start()
	{
		base.Start();
		UpdateText();
	}

	public void SetText(string newText)
	{
		text = newText ?? string.Empty;
		UpdateText();
	}

	public void SetColor(Color newColor)
	{
		color = newColor;
		UpdateText();
	}

	public void SetAlpha(float alpha)
	{
		color.a = alpha;
		UpdateText();
	}

	public Rect GetPreviewBounds()
	{
		return bitmapText.nonClippedBounds;
	}

	public override void Replace(string keyIn, object replacement)
	{
		base.Replace(keyIn, replacement);

		if (!string.Equals(replacementKey, keyIn) || replacement == null)
			return;

		if (replacement is ManagedEntryRef)
			SetText(Util.GetLocalizedString((ManagedEntryRef)replacement));
		else
			SetText(replacement.ToString());
	}

	/*
	================
	UpdateText
	Lays the text out and fills the mesh: one quad a glyph, one submesh a font page.
	================
	*/
	void UpdateText()
	{
		BitmapFont font = string.IsNullOrEmpty(fontStyle) || BitmapFonts.instance == null ? null : BitmapFonts.instance.GetFont(fontStyle);
		if (font == null)
			return;

		bitmapText.font = font;
		bitmapText.color = color;
		bitmapText.align = align;
		bitmapText.vAlign = vAlign;
		bitmapText.width = maxWidth;
		bitmapText.height = maxHeight;
		bitmapText.AllowWordWrap = wordWrap;
		bitmapText.scaleX = worldScale.x / font.fontSize;
		bitmapText.scaleY = worldScale.y / font.fontSize;
		TextStyle defaultStyle = new TextStyle();
		defaultStyle.color = new float[] { color.r * 255.0f, color.g * 255.0f, color.b * 255.0f };
		bitmapText.styles = BitmapText.ParseFormatting(text, defaultStyle);
		bitmapText.UpdateMeshBuffers(BitmapText.RemoveFormatting(text), 0.0f, 0.0f);

		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		if (mesh == null)
			mesh = new Mesh();

		mesh.Clear();
		mesh.vertices = bitmapText.vertices;
		mesh.uv = bitmapText.UVs;
		mesh.colors = bitmapText.colors;
		mesh.subMeshCount = bitmapText.trianglesPerSubmesh.Length;
		for (int i = 0; i < bitmapText.trianglesPerSubmesh.Length; i++)
			mesh.SetTriangles(bitmapText.trianglesPerSubmesh[i], i);
		mesh.RecalculateBounds();
		filter.sharedMesh = mesh;
	}
}
