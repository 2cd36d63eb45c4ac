/*
 * Packs textures into one rectangle by recursively splitting its free space into a binary tree.
 * Each leaf node is empty or holds exactly one texture. Inserting into a leaf splits it into a
 * slot sized to the texture plus padding and a slot for the remaining space, then places the
 * texture in the first slot. MUIAtlasCreationParams is a serializable set of size, padding and
 * compression settings.
 */
using UnityEngine;

public class MUIAtlasTextureNode
{
    public Rect rect;
    public MUIAtlasTextureNode[] children;
    public Texture texture;
    /// <summary>
    /// Margin in pixels reserved on each side of a packed texture.
    /// </summary>
    public int defaultPadding = 6;
    /// <summary>
    /// Area the node owns including its margins; `rect` is the usable area inside it, and the two
    /// are equal until a split moves `rect` inward.
    /// </summary>
    private Rect rectWithPadding;
    private int paddedWidth;
    private int paddedHeight;

    /// <summary>
    /// Used only for split children, whose rectangles are assigned right after construction.
    /// </summary>
    private MUIAtlasTextureNode(int padding)
    {
        this.defaultPadding = padding;
    }

    public MUIAtlasTextureNode(int padding, Rect rect)
    {
        this.defaultPadding = padding;
        this.rect = rect;
        rectWithPadding = rect;
    }

    public MUIAtlasTextureNode Insert(Texture texture)
    {
        // Aspect of this node's own rect, so each recursive call through this overload weighs
        // splits by its own shape.
        float aspect = rect.width / rect.height;
        return Insert(texture, aspect);
    }

    MUIAtlasTextureNode Insert(Texture texture, float aspect)
    {
        if (children != null)
        {
            MUIAtlasTextureNode result = children[0].Insert(texture);
            if (result != null)
                return result;
            return children[1].Insert(texture);
        }
        else
        {
            if (this.texture != null)
                return null;

            // A node whose rect still equals its padded rect has no margin taken out yet, so the
            // texture must also leave room for `defaultPadding`.
            if (rect == rectWithPadding)
            {
                if (texture.width > rect.width - defaultPadding || texture.height > rect.height - defaultPadding)
                    return null;
            }
            else
            {
                if (texture.width > rect.width || texture.height > rect.height)
                    return null;
            }

            // Exact fit: the leaf takes the texture and is never split again.
            if (texture.width == rect.width && texture.height == rect.height)
            {
                this.texture = texture;
                return this;
            }

            children = new MUIAtlasTextureNode[2];
            children[0] = new MUIAtlasTextureNode(defaultPadding);
            children[1] = new MUIAtlasTextureNode(defaultPadding);

            float dw = rect.width - texture.width;
            // Scaling the height leftover by the aspect lets the wider leftover decide the cut.
            // Example: rect 100x50 (aspect 2), texture 40x30 gives dw = 60, dh = 40, so a column
            // 40 + 2·padding wide is cut off. Inside that column dw = 0, so the next cut is a row,
            // which yields an exact 40x30 leaf.
            float dh = (rect.height - texture.height) * aspect;

            if (dw > dh)
            {
                children[0].rectWithPadding = new Rect(rectWithPadding.xMin, rectWithPadding.yMin,
                    texture.width + defaultPadding * 2, rectWithPadding.height);
                children[0].rect = new Rect(rectWithPadding.xMin + defaultPadding, rectWithPadding.yMin,
                    texture.width, rect.height);
                children[1].rectWithPadding = new Rect(rectWithPadding.xMin + texture.width + defaultPadding * 2, rectWithPadding.yMin,
                    rectWithPadding.width - texture.width - 2 * defaultPadding, rectWithPadding.height);
                children[1].rect = children[1].rectWithPadding;
            }
            else
            {
                children[0].rectWithPadding = new Rect(rectWithPadding.xMin, rectWithPadding.yMin,
                    rectWithPadding.width, texture.height + defaultPadding * 2);
                children[0].rect = new Rect(rectWithPadding.xMin, rectWithPadding.yMin + defaultPadding,
                    rect.width, texture.height);
                children[1].rectWithPadding = new Rect(rectWithPadding.xMin, rectWithPadding.yMin + texture.height + defaultPadding * 2,
                    rectWithPadding.width, rectWithPadding.height - texture.height - defaultPadding * 2);
                children[1].rect = children[1].rectWithPadding;
            }

            // The first child is sized to the texture, so it takes the texture now or after one
            // more split.
            return children[0].Insert(texture);
        }
    }
}

[System.Serializable]
public class MUIAtlasCreationParams
{
    public int maxAtlasWidth = 2048;
    public int maxAtlasHeight = 2048;
    public bool reduceSizeIfPossible = true;
    public int padding = 3;
    public bool noCompression = false;
    public bool opaqueBlockCompression = false;
    public bool skipAlphaZeroOptimization = false;
};
