/*
 * Lays out a string in a bitmap font and fills Unity mesh buffers with one textured quad per
 * character, plus per-page triangle lists, size fields and a bounds rectangle. UpdateMeshBuffers
 * drives the work: GetScaledLines calls GetLines, which splits the text into LineDesc lines using
 * per-character TextStyle runs from GetStyle. Each line then yields screen rectangles that become
 * vertices, UVs and colors, followed by alignment, scaling and centering. Line and character
 * storage lives in static pools shared by every instance, so the static InitBuffers must run
 * first, layouts must not interleave, and the pools are rewound at the end of each
 * UpdateMeshBuffers call. Static helpers parse and strip "<#rrggbb>" and "<#>" color tags into
 * TextStyle runs and convert colors to hex.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class BitmapText
{
    /// <summary>
    /// Its alpha is used for every vertex color, and its RGB seeds DefaultStyle on first access.
    /// </summary>
    public Color color = Color.white;
    public BitmapFont font;
    public UnityEngine.TextAlignment align;
    public TextVAlignment vAlign;
    /// <summary>
    /// scaleX and scaleY multiply vertex positions around the (x, y) origin passed to
    /// UpdateMeshBuffers.
    /// </summary>
    public float scaleX = 1f;
    public float scaleY = 1f;
    /// <summary>
    /// Runs over character indices [from, to), looked up by GetStyle; ParseFormatting produces
    /// them.
    /// </summary>
    public TextStyle[] styles;
    /// <summary>
    /// Layout width before fontScale; zero means no wrap limit, and then the widest line sets
    /// actualWidth.
    /// </summary>
    public float width;
    public float height;
    public int numPrefixChars;
    public int textScrollStartIndex = -1;
    public bool scrollStartsFromRight;
    /// <summary>
    /// Added to every line's leading in GetLines, and to the bounds when preserveFalseTextBounds is
    /// false.
    /// </summary>
    public float additionalLineLeading;
    public float actualWidth;
    public float actualHeight;
    /// <summary>
    /// Widest line before AdjustWidth squeezing, divided by fontScale.x.
    /// </summary>
    public float minimalWidth;
    public float maxHeight;
    public float firstLineHeight;
    /// <summary>
    /// Four entries per text character, indexed by character index times four.
    /// </summary>
    public Vector3[] vertices;
    public Vector2[] UVs;
    public Color[] colors;
    /// <summary>
    /// One index array per font texture page, rebuilt by each full UpdateMeshBuffers pass.
    /// </summary>
    public int[][] trianglesPerSubmesh;
    /// <summary>
    /// Width and height are multiplied by this for layout, and vertex positions and sizes are
    /// divided by it afterwards.
    /// </summary>
    public Vector2 fontScale = Vector2.one;

    /// <summary>
    /// Set by UpdateMeshBuffers from width, line count and vAlign rather than from the vertices,
    /// and shifted by OffsetMesh.
    /// </summary>
    public Rect nonClippedBounds = new Rect();
    /// <summary>
    /// When true, the font padding correction in UpdateMeshBuffers is skipped.
    /// </summary>
    internal bool preserveTinyPaddingError = true;
    /// <summary>
    /// When true, line heights come from FalseMaxHeight, the tallest glyph extent on a line,
    /// instead of the maxHeight set by Init.
    /// </summary>
    internal bool preserveMaxHeightError = true;
    /// <summary>
    /// When true, nonClippedBounds gets no extra-leading or baseline adjustment.
    /// </summary>
    internal bool preserveFalseTextBounds = true;

    /// <summary>
    /// One laid-out line: a slice of the static character pool starting at firstCharPoolIndex, plus
    /// its width, word count, leading and vertical start. Lines are initialised in order while
    /// itemsInPool grows, so each slice follows the previous one; ClearMemoryPool rewinds the pool
    /// for the next layout.
    /// </summary>
    private class LineDesc
    {
        /// <summary>
        /// Per-character metrics copied into a pool slot; HorzScale multiplies Width, XOffset and
        /// XAdvance when measuring and positioning.
        /// </summary>
        public class CharDesc
        {
            public int ID;
            public char Character;
            public float Width;
            public float Height;
            public float XOffset;
            public float YOffset;
            public float XAdvance;
            public float BaselineShift;
            public float HorzScale;
        }

        /// <summary>
        /// Vertical start, filled in by GetLines as a running sum of negative leadings.
        /// </summary>
        public float lineYStart;
        public float leading;
        private int numWords;
        private float maxWidth;
        private static int charPoolSize;
        /// <summary>
        /// Static pool shared by every line; characterIds holds each slot's index into the text.
        /// </summary>
        private static int[] characterIds;
        private static CharDesc[] characters;
        private static Rect[] screenCoords;
        /// <summary>
        /// Next free pool slot; a line's firstCharPoolIndex is taken from it when the line is
        /// created or initialised.
        /// </summary>
        private static int itemsInPool;

        private int firstCharPoolIndex;
        private int numChars = 0;
        private float lineWidth = 0f;
        public float maxHeight = 0f;

        public LineDesc(float maxWidth)
        {
            this.maxWidth = maxWidth;
            firstCharPoolIndex = itemsInPool;
        }

        /// <summary>
        /// Tallest Height + YOffset among the line's characters, ignoring cursor characters; a line
        /// whose tallest extent is zero reports its leading instead. Example: glyphs of 20 + 2 and
        /// 18 + 5 give 23.
        /// </summary>
        public float FalseMaxHeight
        {
            get
            {
                float maxHeight = 0f;
                int end = firstCharPoolIndex + numChars;
                for (int i = firstCharPoolIndex; i < end; i++)
                {
                    if ((characters[i].Height + characters[i].YOffset) > maxHeight && characters[i].Character != BitmapText.cursorChar)
                    {
                        maxHeight = characters[i].Height + characters[i].YOffset;
                    }
                }
                return maxHeight == 0f ? leading : maxHeight;
            }
        }

        /// <summary>
        /// Allocates every pool object up front so layout only overwrites them; previous contents
        /// are discarded.
        /// </summary>
        public static void InitBuffers(int maxNumChars)
        {
            charPoolSize = maxNumChars;
            characterIds = new int[charPoolSize];
            characters = new CharDesc[charPoolSize];
            screenCoords = new Rect[charPoolSize];
            for (int i = 0; i < charPoolSize; i++)
            {
                characters[i] = new CharDesc();
                screenCoords[i] = new Rect();
            }
        }

        public static int GetCharPoolSize()
        {
            return charPoolSize;
        }

        /// <summary>
        /// Reuses a pooled line: its slice starts at the current end of the pool and all counters
        /// restart.
        /// </summary>
        public void Init(float maxWidth, float maxHeight)
        {
            this.maxWidth = maxWidth;
            this.maxHeight = maxHeight;
            firstCharPoolIndex = itemsInPool;
            numChars = 0;
            lineWidth = 0f;
            lineYStart = 0f;
            leading = 0f;
            numWords = 0;
        }

        /// <summary>
        /// Rewinds the shared pool; every line's slice is stale until lines are initialised again.
        /// </summary>
        public static void ClearMemoryPool()
        {
            itemsInPool = 0;
        }

        /// <summary>
        /// Copies each CharDesc into new slots of this line and stops at the first rejected
        /// character, leaving earlier ones added. With force true nothing is rejected for width.
        /// </summary>
        public bool AddWordToLine(CharDesc[] word, bool force)
        {
            for (int i = 0; i < word.Length; i++)
            {
                if (!AddCharToLine(
                    word[i].Character,
                    word[i].ID,
                    word[i].Width,
                    word[i].Height,
                    word[i].XOffset,
                    word[i].YOffset,
                    word[i].BaselineShift,
                    word[i].XAdvance,
                    word[i].HorzScale,
                    force))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false only when not forced, a width limit is set, and the scaled advance would
        /// push the width (trailing space excluded) past maxWidth; spaces are always accepted so
        /// they can hang past the edge. Example: maxWidth 100, width 95 and advance 8 at scale 1
        /// give 103, so a non-space is rejected.
        /// </summary>
        public bool AddCharToLine(char character, int charId, float charWidth, float charHeight, float xOffset, float yOffset, float baselineShift, float xAdvance, float horzScale, bool force)
        {
            float charWidthScaled = xAdvance * horzScale;
            if (!force)
            {
                if (maxWidth != 0 && (GetLineWidth() + charWidthScaled) > maxWidth && character != ' ')
                {
                    return false;
                }
            }

            lineWidth += charWidthScaled;
            int index = firstCharPoolIndex + numChars;
            numChars++;
            itemsInPool++;

            // When the pool is full the counters are rolled back and the character is dropped, but
            // true is returned so the caller does not start a new line for it.
            if (index >= charPoolSize)
            {
                numChars--;
                itemsInPool--;
                lineWidth -= charWidthScaled;
                GeneratedPlugin.DebugLogError("out of char buffer space - cutoff string: " + GetText());
                return true;
            }

            CharDesc charDesc = characters[index];
            charDesc.ID = charId;
            charDesc.Character = character;
            charDesc.Width = charWidth;
            charDesc.Height = charHeight;
            charDesc.XOffset = xOffset;
            charDesc.YOffset = yOffset;
            charDesc.XAdvance = xAdvance;
            charDesc.BaselineShift = baselineShift;
            charDesc.HorzScale = horzScale;
            characterIds[index] = charId;
            // A non-space starts a word when it is first on the line or follows a space, so "ab
            // cd" counts two words.
            if (character != ' ')
            {
                if (numChars > 1)
                {
                    if (characters[index - 1].Character == ' ')
                    {
                        numWords++;
                    }
                }
                else
                {
                    numWords++;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the last character off the count and width; itemsInPool is not decremented, so the
        /// slot stays behind and the next line's slice starts after it.
        /// </summary>
        public void RemoveLastCharFromLine()
        {
            if (numChars <= 0)
            {
                return;
            }
            int index = firstCharPoolIndex + numChars - 1;
            CharDesc charDesc = characters[index];
            lineWidth -= charDesc.XAdvance * charDesc.HorzScale;
            numChars--;

            bool nextIsSpace = false;
            if ((index - 1) > 0)
            {
                if ((characters[index - 1].Character == ' '))
                {
                    nextIsSpace = true;
                }
            }
            else
            {
                nextIsSpace = true;
            }

            if (charDesc.Character != ' ' && nextIsSpace)
            {
                numWords--;
            }
        }

        /// <summary>
        /// Maps a text index to a position on this line, assuming the line holds consecutive text
        /// indices from its first character's. Example: first ID 10 and id 13 give 3; id 9 or an
        /// empty line give -1.
        /// </summary>
        public int GetCharacterIndex(int id)
        {
            if (numChars <= 0)
            {
                return -1;
            }
            int localId = id - BitmapText.LineDesc.characterIds[firstCharPoolIndex];
            if (localId < 0 || localId >= numChars)
            {
                return -1;
            }
            return localId;
        }

        public bool IsCharOnLine(int index)
        {
            if (index >= 0 && index < numChars)
            {
                return true;
            }
            return false;
        }

        public int GetCharId(int index)
        {
            return characterIds[firstCharPoolIndex + index];
        }

        public int GetGlobalIndex(int localIndex)
        {
            return firstCharPoolIndex + localIndex;
        }

        public void GenerateScreenCoordinates()
        {
            GenerateScreenCoordinates(false);
        }

        /// <summary>
        /// Places characters left to right from x 0: each rect starts at the pen plus the scaled
        /// XOffset, at lineYStart + YOffset + BaselineShift, with scaled Width and unscaled Height;
        /// the pen then moves by the scaled XAdvance. Example: advance 10 at scale 0.8 moves the
        /// next glyph 8 to the right.
        /// </summary>
        public void GenerateScreenCoordinates(bool fixedHeight)
        {
            float x = 0f;
            int end = firstCharPoolIndex + numChars;
            for (int i = firstCharPoolIndex; i < end; i++)
            {
                screenCoords[i] = new Rect(x + (characters[i].XOffset) * characters[i].HorzScale, lineYStart + characters[i].YOffset + characters[i].BaselineShift, characters[i].Width * characters[i].HorzScale, characters[i].Height);
                x += characters[i].XAdvance * characters[i].HorzScale;
            }
        }

        public Rect GetScreenCoord(int index)
        {
            return screenCoords[firstCharPoolIndex + index];
        }

        /// <summary>
        /// Walks back from the last character to the nearest space, removing each one, and returns
        /// them in text order. The returned objects are the pool entries themselves and keep their
        /// values because removal does not free slots. A line ending in a space yields an empty
        /// array.
        /// </summary>
        public CharDesc[] RemoveLastWord()
        {
            List<CharDesc> charList = new List<CharDesc>();
            int lastCharIndex = firstCharPoolIndex + numChars - 1;
            for (int i = lastCharIndex; i >= firstCharPoolIndex; i--)
            {
                if (characters[i].Character == ' ')
                {
                    break;
                }
                charList.Add(characters[i]);
                RemoveLastCharFromLine();
            }
            CharDesc[] word = new CharDesc[charList.Count];
            for (int i = 0; i < charList.Count; i++)
            {
                word[i] = charList[charList.Count - 1 - i];
            }
            return word;
        }

        /// <summary>
        /// Sums the scaled advances of the first limit characters; a limit above the count is
        /// clamped, so a large limit gives the full width including any trailing space.
        /// </summary>
        public float GetLineWidth(int limit)
        {
            limit = Mathf.Min(limit, numChars);
            float lineWidth = 0f;
            int end = firstCharPoolIndex + limit;
            for (int i = firstCharPoolIndex; i < end; i++)
            {
                lineWidth += characters[i].XAdvance * characters[i].HorzScale;
            }
            return lineWidth;
        }

        /// <summary>
        /// Squeezes a line wider than width by multiplying every character's HorzScale by width
        /// divided by the current width. Example: a line of 250 and width 200 give factor 0.8.
        /// Narrower lines are unchanged.
        /// </summary>
        public void AdjustWidth(float width)
        {
            if (GetLineWidth() > width)
            {
                int lastCharIndex = firstCharPoolIndex + numChars - 1;
                float scaleWidth = width / GetLineWidth();
                lineWidth *= scaleWidth;

                for (int i = firstCharPoolIndex; i <= lastCharIndex; i++)
                {
                    characters[i].HorzScale *= scaleWidth;
                }
            }
        }

        public float GetLineWidth()
        {
            return GetLineWidth(true);
        }

        /// <summary>
        /// The running width, minus the advance of a trailing space when asked, so a space left at
        /// a wrap point counts toward neither the fit test nor alignment.
        /// </summary>
        private float GetLineWidth(bool ignoreLastSpace)
        {
            float lwidth = lineWidth;
            if (numChars > 0)
            {
                int lastCharIndex = firstCharPoolIndex + numChars - 1;
                if (characters[lastCharIndex].Character == ' ' && ignoreLastSpace)
                {
                    lwidth -= characters[lastCharIndex].XAdvance * characters[lastCharIndex].HorzScale;
                }
            }
            return lwidth;
        }

        public bool IsCharSpace(int charIndex)
        {
            return characters[firstCharPoolIndex + charIndex].Character == ' ';
        }

        public int GetNumCharacters()
        {
            return numChars;
        }

        public int GetNumWords()
        {
            return numWords;
        }

        public string GetText()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            int end = firstCharPoolIndex + numChars;
            for (int i = firstCharPoolIndex; i < end; i++)
            {
                sb.Append(characters[i].Character);
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Control character treated as a text cursor: laid out with zero advance and drawn with the
    /// '|' glyph.
    /// </summary>
    public const char cursorChar = (char)0x6;
    /// <summary>
    /// Next free entry in linePool while GetLines runs; reset to 0 when it returns.
    /// </summary>
    private static int currentLineIndex = 0;
    private static LineDesc[] linePool;

    /// <summary>
    /// Must run before any layout. Pools are reallocated only when absent or when either size
    /// changes. GetLines indexes linePool without a bounds check, so maxNumLines must be at least
    /// the number of lines any layout produces; maxNumChars caps the characters placed per layout,
    /// including slots left behind by words moved to a new line.
    /// </summary>
    public static void InitBuffers(int maxNumChars, int maxNumLines)
    {
        if (linePool == null || maxNumLines != linePool.Length || maxNumChars != LineDesc.GetCharPoolSize())
        {
            LineDesc.InitBuffers(maxNumChars);
            linePool = new LineDesc[maxNumLines];
            for (int i = 0; i < linePool.Length; i++)
            {
                linePool[i] = new LineDesc(0f);
            }
        }
    }

    /// <summary>
    /// Allocates fresh buffers of four entries per character and passes lineHeight 0, so the bounds
    /// use height and actualHeight.
    /// </summary>
    public void UpdateMeshBuffers(string text, float x, float y)
    {
        vertices = new Vector3[text.Length * 4];
        UVs = new Vector2[text.Length * 4];
        colors = new Color[text.Length * 4];
        UpdateMeshBuffers(text, x, y, vertices, UVs, colors, 0);
    }

    /// <summary>
    /// Fills caller buffers, which must hold at least text.Length * 4 entries, and returns the line
    /// count. A lineHeight above zero only switches the bounds to font.lineSpacing per line.
    /// </summary>
    public int UpdateMeshBuffers(string text, float x, float y, Vector3[] vertexBuffer, Vector2[] uvBuffer, Color[] colorBuffer, float lineHeight)
    {
        vertices = vertexBuffer;
        UVs = uvBuffer;
        colors = colorBuffer;

        firstLineHeight = 0f;

        // One triangle list per texture page; a glyph's Page must be below font.textures.Length.
        List<int>[] trianglesPerSubmeshList = new List<int>[font.textures.Length];
        for (int i = 0; i < trianglesPerSubmeshList.Length; i++)
        {
            trianglesPerSubmeshList[i] = new List<int>();
        }

        // get number of lines
        minimalWidth = 0f;
        float lineScale;
        // AllowWordWrap is passed as the flag GetLines reads as dontLimitHeight, so wrapped text
        // is never cut to height there.
        int numLines = GetScaledLines(text, width * fontScale.x, height * fontScale.y, out lineScale, AllowWordWrap);
        // With a width limit, record the widest line and squeeze any line still wider than the
        // limit, such as text laid out without wrapping.
        if (width * fontScale.x > 0f)
        {
            for (int i = 0; i < numLines; i++)
            {
                float lineWidth = linePool[i].GetLineWidth();
                if (lineWidth > minimalWidth)
                {
                    minimalWidth = lineWidth;
                }
                linePool[i].AdjustWidth(width * fontScale.x);
            }
        }
        minimalWidth /= fontScale.x;
        // Nothing was laid out: the pool is rewound and the mesh buffers and remaining size fields
        // are left as they were.
        if (numLines == 0)
        {
            LineDesc.ClearMemoryPool();
            return numLines;
        }

        // Every vertex is zeroed first because vertices are indexed by text position, and
        // characters that end up on no line must not keep stale positions.
        int numChars = text.Length * 4;
        for (int i = 0; i < numChars; i++)
        {
            vertices[i].x = 0;
            vertices[i].y = 0;
            vertices[i].z = 0;
        }

        maxHeight = 0;
        for (int i = 0; i < numLines; i++)
        {
            linePool[i].GenerateScreenCoordinates();
            int lineNumChars = linePool[i].GetNumCharacters();
            for (int j = 0; j < lineNumChars; j++)
            {
                int charId = linePool[i].GetCharId(j);
                // Quad vertices are found by the character's text index, not by its order on the
                // line.
                int vi = charId * 4;
                TextStyle style = GetStyle(charId);
                // Glyph lookup mirrors GetLines: allCaps uppercases the character, and the cursor
                // uses the '|' glyph.
                char character = (style.allCaps) ? Char.ToUpper(text[charId]) : text[charId];
                if (character == cursorChar)
                {
                    character = '|';
                }
                BitmapCharInfo ci = font.GetCharInfo(character);
                Rect uvRegion = new Rect();
                int page = 0;
                if (ci != null)
                {
                    uvRegion = ci.UVRegion;
                    page = ci.Page;
                    // The cursor keeps only a thin strip of the '|' glyph's UV area: with
                    // cursorScale 0.01 and yShift -0.3, the strip starts at yMin plus 0.19 of the
                    // glyph height and is 0.01 of it tall.
                    if (text[charId] == cursorChar)
                    {
                        float cursorScale = 0.01f;
                        float yShift = -0.3f;
                        uvRegion = new Rect(uvRegion.xMin, uvRegion.yMin + uvRegion.height * (0.5f - cursorScale + yShift), uvRegion.width, uvRegion.height * cursorScale);
                    }
                }

                // Two triangles per quad, (vi, vi+2, vi+1) and (vi+3, vi+2, vi); characters with
                // no glyph info fall back to page 0 and an empty UV rect.
                List<int> trianglesPerSubmesh = trianglesPerSubmeshList[page];
                trianglesPerSubmesh.Add(vi);
                trianglesPerSubmesh.Add(vi + 2);
                trianglesPerSubmesh.Add(vi + 1);
                trianglesPerSubmesh.Add(vi + 3);
                trianglesPerSubmesh.Add(vi + 2);
                trianglesPerSubmesh.Add(vi);

                Rect screenCoord = linePool[i].GetScreenCoord(j);

                Vector3 botLeft = new Vector3(screenCoord.xMin, screenCoord.yMax, 0f);
                Vector3 botRight = new Vector3(screenCoord.xMax, screenCoord.yMax, 0f);
                Vector3 topLeft = new Vector3(screenCoord.xMin, screenCoord.yMin, 0f);
                Vector3 topRight = new Vector3(screenCoord.xMax, screenCoord.yMin, 0f);

                vertices[vi] = botLeft;
                vertices[vi + 1] = topLeft;
                vertices[vi + 2] = topRight;
                vertices[vi + 3] = botRight;

                // V is flipped with 1 - y, so the font's UV regions are measured from the top of
                // the texture.
                UVs[vi] = new Vector2(uvRegion.xMin, 1f - uvRegion.yMin);
                UVs[vi + 1] = new Vector2(uvRegion.xMin, 1f - uvRegion.yMax);
                UVs[vi + 2] = new Vector2(uvRegion.xMax, 1f - uvRegion.yMax);
                UVs[vi + 3] = new Vector2(uvRegion.xMax, 1f - uvRegion.yMin);

                // Style colors are stored in 0–255 and converted to 0–1, while alpha always comes
                // from this.color. Example: 128 becomes about 0.502.
                Color color = new Color(style.color[0] / 255.0f, style.color[1] / 255.0f, style.color[2] / 255.0f, this.color.a);
                colors[vi] = color;
                colors[vi + 1] = color;
                colors[vi + 2] = color;
                colors[vi + 3] = color;

                // Only lines holding at least one character can raise maxHeight.
                maxHeight = Mathf.Max(preserveMaxHeightError ? linePool[i].FalseMaxHeight : linePool[i].maxHeight, maxHeight);
            }
        }

        // The last line's lineYStart is the total vertical offset set by GetLines, still in layout
        // units.
        actualHeight = linePool[numLines - 1].lineYStart;
        actualWidth = width * fontScale.x;
        // With no width limit, actualWidth becomes the widest line, trailing space excluded.
        if (actualWidth == 0)
        {
            //set actual width to largest of all lines
            for (int i = 0; i < numLines; ++i)
            {
                float tempLineWidth = linePool[i].GetLineWidth();
                if (tempLineWidth > actualWidth)
                {
                    actualWidth = tempLineWidth;
                }
            }
        }
        numChars = text.Length * 4;
        int numCharsToAlign = numChars;
        // Right alignment shifts each line by its free space and center by half of it, rounded.
        // Example: actualWidth 100 and a line of 40 give 60 for right and 30 for center. Left
        // alignment leaves vertices in place.
        if (align == UnityEngine.TextAlignment.Center || align == UnityEngine.TextAlignment.Right)
        {
            for (int i = 0; i < numLines; i++)
            {
                float diff = actualWidth - linePool[i].GetLineWidth();
                if (align == UnityEngine.TextAlignment.Center)
                {
                    diff = Mathf.Round(diff / 2f);
                }
                int lineNumChars = linePool[i].GetNumCharacters();
                for (int j = 0; j < lineNumChars; j++)
                {
                    int charId = linePool[i].GetCharId(j);
                    int vi2 = charId * 4;
                    vertices[vi2].x += diff;
                    vertices[vi2 + 1].x += diff;
                    vertices[vi2 + 2].x += diff;
                    vertices[vi2 + 3].x += diff;
                }
            }
        }

        // Undo fontScale and lineScale, then apply scaleX and scaleY around the (x, y) origin.
        // Example: x 0, vertex x 50, fontScale.x 2, scaleX 1.5 and lineScale 1 give 37.5.
        float invScaleFactor = 1.0f / lineScale;
        float invFontScaleX = 1.0f / fontScale.x;
        float invFontScaleY = 1.0f / fontScale.y;

        for (int i = 0; i < numCharsToAlign; i++)
        {
            vertices[i].x = ((vertices[i].x * invFontScaleX) - x) * scaleX * invScaleFactor + x;
            vertices[i].y = ((vertices[i].y * invFontScaleY) - y) * scaleY * invScaleFactor + y;
        }

        float tempX = float.MaxValue, tempXB = float.MinValue, tempY = float.MaxValue, tempYB = float.MinValue;

        for (int i = 0; i < numCharsToAlign; i++)
        {
            tempX = Mathf.Min(tempX, vertices[i].x);
            tempY = Mathf.Min(tempY, vertices[i].y);

            tempXB = Mathf.Max(tempXB, vertices[i].x);
            tempYB = Mathf.Max(tempYB, vertices[i].y);
        }

        if (numCharsToAlign == 0)
        {
            tempX = 0;
            tempXB = 0;
            tempY = 0;
            tempYB = 0;
        }

        // Size fields are converted into the same units as the vertices.
        actualWidth *= invScaleFactor * invFontScaleX;
        actualHeight *= invScaleFactor * invFontScaleY;
        maxHeight *= invScaleFactor * invFontScaleY;

        // Per-line height and total height for the bounds; with lineHeight 0 they are height and
        // actualHeight.
        float text_height = height;
        float vAlignOffset2 = actualHeight;
        if (lineHeight > 0)
        {
            text_height = font.lineSpacing * invFontScaleY;
            vAlignOffset2 = text_height * numLines;
        }

        float additionalLineLeadingForVOffset = 0f;
        if (!preserveFalseTextBounds)
        {
            additionalLineLeadingForVOffset = additionalLineLeading * Mathf.Max(0, numLines - 1) * invFontScaleY;
        }

        // Centers the block: left by half the width and down by half of maxHeight + actualHeight.
        float halfWidth = actualWidth / 2.0f;
        float halfHeight = maxHeight / 2.0f + actualHeight / 2.0f;
        // With the padding correction enabled, the second padding entry is subtracted from the
        // downward shift, raising the text by that amount in unscaled units.
        if (!preserveTinyPaddingError && font.padding != null && font.padding.Length > 1)
        {
            halfHeight -= font.padding[1] * invFontScaleY;
        }

        for (int i = 0; i < numCharsToAlign; i++)
        {
            vertices[i].x -= halfWidth;
            vertices[i].y -= halfHeight;
        }

        tempX -= halfWidth;
        tempXB -= halfWidth;
        tempY -= halfHeight;
        tempYB -= halfHeight;

        // Top and Bottom offset the bounds by (numLines / 2 - 0.5) line heights in opposite
        // directions; for 3 lines of height 10 Top gives -10 and Bottom 10, and Center gives 0.
        float vAlignOffset = 0f;
        if (vAlign == TextVAlignment.Top)
        {
            vAlignOffset = -text_height * ((numLines * 0.5f) - 0.5f);
        }
        else if (vAlign == TextVAlignment.Bottom)
        {
            vAlignOffset = text_height * ((numLines * 0.5f) - 0.5f);
        }

        float natBoundsYVAlignOffset = 0f;
        float natBoundsYOffset = 0f;
        // With corrected bounds, the rectangle's height drops by the gap from the baseline to the
        // bottom of the line spacing and grows by the extra leading of all but the first line; Top
        // moves it by all of that leading and Center by half.
        if (!preserveFalseTextBounds)
        {
            float baselineToBottom = (font.lineSpacing - font.capToBaselineHeight) * invFontScaleY;
            if (vAlign == TextVAlignment.Top)
            {
                natBoundsYVAlignOffset = -additionalLineLeadingForVOffset;
            }
            else if (vAlign == TextVAlignment.Center)
            {
                natBoundsYVAlignOffset = -additionalLineLeadingForVOffset * 0.5f;
            }
            natBoundsYOffset = -baselineToBottom + additionalLineLeadingForVOffset;
        }

        // The bounds are centered horizontally on width, not on the measured glyphs.
        nonClippedBounds = new Rect(-width * 0.5f, vAlignOffset - vAlignOffset2 * 0.5f + natBoundsYVAlignOffset, width, vAlignOffset2 + natBoundsYOffset);

        // Pages without characters get empty arrays.
        trianglesPerSubmesh = new int[trianglesPerSubmeshList.Length][];
        for (int i = 0; i < trianglesPerSubmeshList.Length; i++)
        {
            trianglesPerSubmesh[i] = trianglesPerSubmeshList[i].ToArray();
        }

        // Rewind the shared pool so the next layout starts at slot 0.
        LineDesc.ClearMemoryPool();
        return numLines;
    }

    /// <summary>
    /// Moves every vertex in the buffer, zeroed quads included, and nonClippedBounds by (x, y); the
    /// buffer becomes this object's vertices.
    /// </summary>
    public void OffsetMesh(Vector3[] vertexBuffer, float x, float y)
    {
        vertices = vertexBuffer;
        for (int i = 0; i < vertexBuffer.Length; i++)
        {
            vertices[i].x += x;
            vertices[i].y += y;
        }
        nonClippedBounds.x += x;
        nonClippedBounds.y += y;
    }

    /// <summary>
    /// Counts two triangles per character for each glyph page, ordered by the page's first
    /// appearance in text rather than by page number. Characters are looked up as written, without
    /// allCaps or the cursor substitution. Example: pages 1, 0, 1 give [4, 2]. Empty text returns
    /// [0].
    /// </summary>
    public int[] GetNumTrianglesPerSubmesh(string text)
    {
        List<int> pageList = new List<int>();
        List<int> trianglePerSubmeshCounts = new List<int>();
        for (int i = 0; i < text.Length; i++)
        {
            BitmapCharInfo ci = font.GetCharInfo(text[i]);

            int page = 0;
            if (ci != null)
            {
                page = ci.Page;
            }
            else
            {
                page = 0;
            }

            int indexOnPage = pageList.IndexOf(page);
            if (indexOnPage == -1)
            {
                pageList.Add(page);
                trianglePerSubmeshCounts.Add(0);
                indexOnPage = trianglePerSubmeshCounts.Count - 1;
            }
            int curVal = trianglePerSubmeshCounts[indexOnPage];
            trianglePerSubmeshCounts[indexOnPage] = curVal + 2;
        }
        int length = pageList.Count;
        if (length > 0)
        {
            return trianglePerSubmeshCounts.ToArray();
        }
        else
        {
            return new int[1] { 0 };
        }
    }

    /// <summary>
    /// Lays out the text and, when a height is set and there are several lines, raises lineScale by
    /// 0.05 and retries until the summed line heights fit. height is set to zero on entry, so
    /// scaledHeight is zero and the loop ends after one GetLines call with lineScale 1.
    /// </summary>
    private int GetScaledLines(string text, float width, float height, out float lineScale, bool wrapThenScaleInput = false)
    {
        height = 0f;
        lineScale = 1f;
        int numLines;

        while (true)
        {
            float scaledWidth = width * lineScale;
            float scaledHeight = height * lineScale;
            numLines = GetLines(text, scaledWidth, scaledHeight, wrapThenScaleInput);
            if (scaledHeight != 0f && scaledWidth != 0f && numLines > 1)
            {
                float totalHeight = 0f;
                for (int i = 0; i < numLines; i++)
                {
                    totalHeight += preserveMaxHeightError ? linePool[i].FalseMaxHeight : linePool[i].maxHeight;
                    if (totalHeight > scaledHeight)
                    {
                        lineScale += 0.05f;
                        LineDesc.ClearMemoryPool();
                        break;
                    }
                }
                if (totalHeight <= scaledHeight)
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }

        return numLines;
    }

    /// <summary>
    /// Splits the text into lines in linePool and returns how many. Each character is measured with
    /// its style's tracking, baseline shift and allCaps, kerning against the next visible
    /// character. Line breaks and the cursor are forced onto the current line; with AllowWordWrap,
    /// a character that does not fit moves the line's last word to a new line. Afterwards each line
    /// gets its vertical start, vAlign shifts the block, and lines may be cut to height.
    /// </summary>
    private int GetLines(string text, float width, float height, bool dontLimitHeight)
    {
        float actualFontSize = font.fontSize;
        // Tracking is stored per thousand of the font size; fontSize 32 and tracking 50 give 1.6
        // units.
        float fontSizeScale = actualFontSize / 1000.0f;
        linePool[currentLineIndex].Init(width, font.maxHeight);
        LineDesc currentLine = linePool[currentLineIndex++];

        for (int i = 0; i < text.Length; i++)
        {
            TextStyle style = GetStyle(i);
            char character = (style.allCaps) ? Char.ToUpper(text[i]) : text[i];
            if (character == cursorChar)
            {
                character = '|';
            }
            Rect region = font.GetRegion(character);
            int yOffset;
            int xAdvance;
            int xOffset;
            font.GetOffsets(character, out xOffset, out yOffset, out xAdvance);

            int kerningAmount = 0;
            float nextCharHorzScale = 1f;
            // Kerning and the horizontal scale applied to this character are taken from the next
            // character, looking past a cursor at i + 1 to the one after it; a cursor as the last
            // character leaves kerning 0 and scale 1.
            if (i + 1 < text.Length)
            {
                if (!(i + 2 >= text.Length && text[i + 1] == cursorChar))
                {
                    int niChar = (text[i + 1] == cursorChar) ? i + 2 : i + 1;
                    TextStyle nextStyle = GetStyle(niChar);
                    char nextCharacter = (nextStyle.allCaps) ? Char.ToUpper(text[niChar]) : text[niChar];
                    kerningAmount = font.GetKerningAmount(character, nextCharacter);
                    // scaleHorz is a percentage, so 80 gives 0.8, and 0 is treated as 100%.
                    nextCharHorzScale = nextStyle.scaleHorz / 100f;
                    if (nextCharHorzScale == 0f)
                    {
                        nextCharHorzScale = 1f;
                    }
                }
            }

            // The first character on a line sets its leading: font.lineSpacing when the style's
            // leading is 0, otherwise that leading times fontScale.y, plus additionalLineLeading.
            if (currentLine.GetNumCharacters() == 0)
            {
                currentLine.leading = (style.leading == 0f ? font.lineSpacing : style.leading * fontScale.y) + additionalLineLeading;
            }

            float tracking = style.tracking * fontSizeScale;
            float baselineShift = style.baselineShift;

            // A line break is stored with zero size and advance so its text index still has a
            // slot, then a new line starts.
            if (character == '\n' || character == '\r')
            {
                currentLine.AddCharToLine(character, i, 0, 0, 0, 0, 0, 0, nextCharHorzScale, true);
                linePool[currentLineIndex].Init(width, font.maxHeight);
                currentLine = linePool[currentLineIndex++];
                currentLine.leading = (style.leading == 0f ? font.lineSpacing : style.leading * fontScale.y) + additionalLineLeading;
            }
            else if (text[i] == cursorChar)
            {
                // The cursor is forced onto the line with zero advance, half the glyph region
                // width, the line spacing as height and a y offset of baseLine - lineSpacing, so
                // it does not move later characters.
                float cursorBaselineShift = 0.5f * region.width;
                currentLine.AddCharToLine(cursorChar, i, cursorBaselineShift, font.lineSpacing, 0.5f * (xOffset - cursorBaselineShift), font.baseLine - font.lineSpacing, 0f, 0f, nextCharHorzScale, true);
            }
            else if (!currentLine.AddCharToLine(character, i, region.width, region.height, xOffset, yOffset, baselineShift, kerningAmount + xAdvance + tracking, nextCharHorzScale, !AllowWordWrap))
            {
                int numWords = currentLine.GetNumWords();
                // A line holding one word or less has no word boundary to break at.
                if (numWords <= 1)
                {
                    while (i < text.Length)
                    {
                        if ((dontLimitHeight && (character == ' ' || character == '\n' || character == '\r')))
                        {
                            linePool[currentLineIndex].Init(width, font.maxHeight);
                            currentLine = linePool[currentLineIndex++];
                            break;
                        }
                        else
                        {
                            currentLine.AddCharToLine(character, i, region.width, region.height, xOffset, yOffset, baselineShift, kerningAmount + xAdvance + tracking, nextCharHorzScale, true);
                            character = style.allCaps ? Char.ToUpper(text[i]) : text[i];
                            i++;
                        }
                    }
                }
                else
                {
                    // Move the last word to a fresh line, then step i back so the rejected
                    // character is tried again there.
                    LineDesc.CharDesc[] word = currentLine.RemoveLastWord();
                    linePool[currentLineIndex].Init(width, font.maxHeight);
                    currentLine = linePool[currentLineIndex++];
                    currentLine.leading = (style.leading == 0f ? font.lineSpacing : style.leading * fontScale.y) + additionalLineLeading;
                    currentLine.AddWordToLine(word, true);
                    i--;
                }
            }
        }

        for (int i = 0; i < currentLineIndex; i++)
        {
            for (int j = 1; j <= i; j++)
            {
                float lineLeading = linePool[j].leading;
                if (lineLeading == 0)
                {
                    lineLeading = preserveMaxHeightError ? linePool[j - 1].FalseMaxHeight : linePool[j - 1].maxHeight;
                }
                linePool[i].lineYStart -= lineLeading;
            }
        }

        // Top shifts every line by the last line's start and Bottom by its negation; with the
        // example above Top gives -24, -36, -48 and Bottom 24, 12, 0.
        if (currentLineIndex > 0)
        {
            float byValue = 0f;
            LineDesc lastLine = linePool[currentLineIndex - 1];
            if (vAlign == TextVAlignment.Top)
            {
                byValue = lastLine.lineYStart;
            }
            else if (vAlign == TextVAlignment.Bottom)
            {
                byValue = -lastLine.lineYStart;
            }
            if (byValue != 0)
            {
                for (int i = 0; i < currentLineIndex; i++)
                {
                    linePool[i].lineYStart += byValue;
                }
            }
        }

        // Summing line heights, when a line other than the first pushes the total past height, it
        // and all lines after it are dropped. Example: heights 10, 10, 10 and height 25 keep two
        // lines.
        if (!dontLimitHeight && height != 0f)
        {
            if (currentLineIndex > 1)
            {
                float currentHeight = 0f;
                for (int i = 0; i < currentLineIndex; i++)
                {
                    currentHeight += preserveMaxHeightError ? linePool[i].FalseMaxHeight : linePool[i].maxHeight;
                    if (currentHeight > height)
                    {
                        int remainingLines = currentLineIndex - i;
                        if (i != 0)
                        {
                            currentLineIndex -= remainingLines;
                        }
                        else if (remainingLines > 1)
                        {
                            currentLineIndex -= (remainingLines + 1);
                        }
                        break;
                    }
                }
            }
        }

        int lines = currentLineIndex;
        currentLineIndex = 0;
        return lines;
    }

    /// <summary>
    /// Tallest region height (truncated to int) + yOffset among characters before the first line
    /// break, using raw characters without styles, allCaps or the cursor substitution. Empty text
    /// gives 0.
    /// </summary>
    public static int GetHeightOfFirstLine(string text, BitmapFont font)
    {
        int maxHeightForFirstLine = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\n' || text[i] == '\r')
            {
                break;
            }

            Rect region = font.GetRegion(text[i]);
            int yOffset;
            int xAdvance;
            int xOffset;
            font.GetOffsets(text[i], out xOffset, out yOffset, out xAdvance);

            int characterHeight = (int)region.height + yOffset;
            if (characterHeight > maxHeightForFirstLine)
            {
                maxHeightForFirstLine = characterHeight;
            }
        }

        return maxHeightForFirstLine;
    }

    private TextStyle _DefaultStyle;
    /// <summary>
    /// Built once from this.color in 0–255 units and then cached, so later changes to color do not
    /// reach it.
    /// </summary>
    public TextStyle DefaultStyle
    {
        get
        {
            if (_DefaultStyle == null)
            {
                _DefaultStyle = new TextStyle();
                _DefaultStyle.color = new float[3];
                _DefaultStyle.color[0] = color.r * 255.0f;
                _DefaultStyle.color[1] = color.g * 255.0f;
                _DefaultStyle.color[2] = color.b * 255.0f;
            }
            return _DefaultStyle;
        }
    }

    /// <summary>
    /// Returns the first style whose [from, to) holds the index; an index in no range gets the last
    /// style, and with no styles DefaultStyle. Example: with ranges [0,1) and [1,3), indices 2 and
    /// 7 both get the second style.
    /// </summary>
    private TextStyle GetStyle(int charIndex)
    {
        if (styles != null)
        {
            for (int i = 0; i < styles.Length; i++)
            {
                if (charIndex >= styles[i].from && charIndex < styles[i].to)
                {
                    return styles[i];
                }
            }
            if (styles.Length > 0)
            {
                return styles[styles.Length - 1];
            }
        }
        return DefaultStyle;
    }

    /// <summary>
    /// A new NumberFormatInfo is culture-independent, so hex parsing in ColorFromHEX does not
    /// depend on the current culture.
    /// </summary>
    private static NumberFormatInfo numberFormatInfo = new NumberFormatInfo();

    private static string hexColorTagPrefix = "<#";
    private static string hexColorTagSuffix = ">";

    public BitmapText()
    {
    }

    /// <summary>
    /// Enables width rejection in GetLines and is passed to GetScaledLines as its wrap flag.
    /// </summary>
    public bool AllowWordWrap;  

    /// <summary>
    /// Scans for "&lt;#rrggbb&gt;" (nine characters) and "&lt;#&gt;" (three) and returns style runs
    /// whose from and to index the text with tags removed, the same text RemoveFormatting returns.
    /// depth counts tag characters removed so far, and offset is where the current run starts in
    /// the tagged text. Example: "a&lt;#ff0000&gt;bc&lt;#&gt;d" gives [0,1) default, [1,3) red,
    /// [3,4) default color. Without tags, defaultStyle itself gets [0, text.Length) and is returned
    /// alone.
    /// </summary>
    public static TextStyle[] ParseFormatting(string text, TextStyle defaultStyle)
    {
        int lastTrigger = -1;
        int triggered = 0;
        int offset = 0;
        int depth = 0;
        List<TextStyle> styleList = null;

        // After a '<', triggered counts the following characters: '#' must come right after it, a
        // '>' at count 1 closes "<#>", and at count 7 a '>' closes a six-digit color tag; anything
        // else abandons the tag. A '<' anywhere restarts the scan.
        for (int i = 0; i < text.Length; i++)
        {
            if (lastTrigger != -1)
            {
                if (triggered == 0)
                {
                    if (text[i] == '#')
                    {
                        triggered = 1;
                    }
                    else
                    {
                        triggered = 0;
                        lastTrigger = -1;
                    }
                }
                else if (triggered == 1 && text[i] == '>')
                {
                    // "<#>" only ends a run when a color tag came earlier; the new run copies
                    // defaultStyle but shares its color array.
                    if (styleList != null)
                    {
                        int lastIndex = styleList.Count - 1;
                        styleList[lastIndex].from = offset - depth;
                        styleList[lastIndex].to = (lastTrigger - depth);
                        TextStyle textStyle = new TextStyle(defaultStyle);
                        textStyle.color = defaultStyle.color;
                        styleList.Add(textStyle);
                        depth += 3;
                        offset = (lastTrigger + 3);
                    }
                    triggered = 0;
                    lastTrigger = -1;
                }
                else if (triggered == 7)
                {
                    if (text[i] == '>')
                    {
                        // The first color tag creates the list with defaultStyle itself as the
                        // opening run, so that object's from and to are overwritten.
                        if (styleList == null)
                        {
                            styleList = new List<TextStyle>();
                            styleList.Add(defaultStyle);
                        }
                        int index = styleList.Count - 1;
                        styleList[index].from = (offset - depth);
                        styleList[index].to = (lastTrigger - depth);
                        TextStyle textStyle2 = new TextStyle(defaultStyle);
                        // The six characters after "<#" become the color; a pair that is not hex
                        // becomes 255 for that channel.
                        textStyle2.color = ColorFromHEX(text.Substring(lastTrigger + hexColorTagPrefix.Length, 6));
                        styleList.Add(textStyle2);
                        depth += 9;
                        offset = (lastTrigger + 9);
                    }
                    triggered = 0;
                    lastTrigger = -1;
                }
                else
                {
                    triggered++;
                }
            }
            if (text[i] == '<')
            {
                lastTrigger = i;
                triggered = 0;
            }
        }

        if (styleList != null)
        {
            styleList[styleList.Count - 1].from = (offset - depth);
            styleList[styleList.Count - 1].to = (text.Length - depth);
            return styleList.ToArray();
        }

        defaultStyle.from = 0;
        defaultStyle.to = text.Length;
        return new TextStyle[] { defaultStyle };
    }

    /// <summary>
    /// Uses the same tag scanner as ParseFormatting and copies the text between tags. Example:
    /// "a&lt;#ff0000&gt;bc&lt;#&gt;d" becomes "abcd". With no tags the same string instance is
    /// returned.
    /// </summary>
    public static string RemoveFormatting(string text)
    {
        int lastTrigger = -1;
        int triggered = 0;
        int offset = 0;
        System.Text.StringBuilder resultString = null;

        for (int i = 0; i < text.Length; i++)
        {
            if (lastTrigger != -1)
            {
                if (triggered == 0)
                {
                    if (text[i] == '#')
                    {
                        triggered = 1;
                    }
                    else
                    {
                        triggered = 0;
                        lastTrigger = -1;
                    }
                }
                else if (triggered == 1 && text[i] == '>')
                {
                    if (resultString == null)
                    {
                        resultString = new System.Text.StringBuilder();
                    }
                    resultString.Append(text, offset, lastTrigger - offset);

                    offset = (lastTrigger + 3);
                    triggered = 0;
                    lastTrigger = -1;
                }
                else if (triggered == 7)
                {
                    if (text[i] == '>')
                    {
                        if (resultString == null)
                        {
                            resultString = new System.Text.StringBuilder();
                        }
                        resultString.Append(text, offset, lastTrigger - offset);
                        offset = (lastTrigger + 9);
                    }
                    triggered = 0;
                    lastTrigger = -1;
                }
                else
                {
                    triggered++;
                }
            }
            if (text[i] == '<')
            {
                lastTrigger = i;
                triggered = 0;
            }
        }

        if (resultString != null)
        {
            resultString.Append(text, offset, text.Length - offset);
            return resultString.ToString();
        }

        return text;
    }

    /// <summary>
    /// Parses three two-digit hex pairs into floats in 0–255; a pair that fails to parse becomes
    /// 255. Example: "ff8000" gives 255, 128, 0. The string needs at least six characters, since
    /// Substring throws on shorter input.
    /// </summary>
    public static float[] ColorFromHEX(string hexColor)
    {
        float[] color = new float[3];
        for (int i = 0; i < color.Length; i++)
        {
            int val;
            if (!int.TryParse(hexColor.Substring(i * 2, 2), NumberStyles.HexNumber, numberFormatInfo, out val))
            {
                val = 255;
            }
            color[i] = val;
        }
        return color;
    }

    /// <summary>
    /// Clamps each of the first three channels to 0–255, truncates to int and writes two lowercase
    /// hex digits; fewer than three entries give an empty string. Example: 127.9 gives "7f".
    /// </summary>
    public static string HEXFromColor(float[] color)
    {
        if (color.Length < 3)
        {
            return string.Empty;
        }
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        for (int i = 0; i < 3; i++)
        {
            result.Append(((int)Mathf.Clamp(color[i], 0f, 255f)).ToString("x2"));
        }
        return result.ToString();
    }

    /// <summary>
    /// Scales 0–1 channels to 0–255 before formatting; alpha is ignored.
    /// </summary>
    public static string HEXFromColor(Color color)
    {
        return HEXFromColor(new[] { (color.r * 255), (color.g * 255), (color.b * 255) });
    }

    /// <summary>
    /// Produces the nine-character tag that ParseFormatting recognises, such as "&lt;#ff8000&gt;".
    /// </summary>
    public static string HEXTagFromColor(Color color)
    {
        return hexColorTagPrefix + HEXFromColor(color) + hexColorTagSuffix;
    }
}

/// <summary>
/// A style run over character indices [from, to); color holds RGB in 0–255, scaleHorz is a
/// percentage, and tracking is in thousandths of the font size.
/// </summary>
[Serializable]
public class TextStyle
{
    public int from;
    public int to;
    public string font;
    public string trueFont;
    public float size;
    public float[] color;
    public float leading;
    public int tracking;
    public float baselineShift;
    public bool allCaps;
    public float scaleHorz = 100f;
    public float scaleVert = 100f;

    public TextStyle()
    {
    }

    /// <summary>
    /// The color array is duplicated so edits to the copy do not reach the source, and a null color
    /// becomes three zeros.
    /// </summary>
    public TextStyle(TextStyle style)
    {
        from = style.from;
        to = style.to;
        font = style.font;
        size = style.size;
        if (style.color != null)
        {
            color = new float[style.color.Length];
            for (int i = 0; i < color.Length; i++)
            {
                color[i] = style.color[i];
            }
        }
        else
        {
            color = new float[3];
        }
        leading = style.leading;
        tracking = style.tracking;
        baselineShift = style.baselineShift;
        allCaps = style.allCaps;
        scaleHorz = style.scaleHorz;
        scaleVert = style.scaleVert;
    }

    /// <summary>
    /// Uppercase hex of the first three channels truncated to int; "000000" when color is null or
    /// shorter than three entries.
    /// </summary>
    public string GetColorHex()
    {
        if (color != null && color.Length > 2)
        {
            return ((int)color[0]).ToString("X2") + ((int)color[1]).ToString("X2") + ((int)color[2]).ToString("X2");
        }
        return "000000";
    }
}
