/*
 * A button that shows one texture per button mode on its sibling MUIImage, taking the textures
 * from a MUISimpleButtonStyle asset. UpdateButtonMode reads the style field named by
 * GetButtonModeName and pushes it, with the anchorFrom pivot, to the image. It grays the image
 * when disabled if MUISystem enables that. The pivot offset is derived from the image size.
 */
using UnityEngine;

[RequireComponent(typeof(MUIImage))]
[RequireComponent(typeof(MUISpriteBounds))]
public class MUISimpleButton : MUIButton {
    public MUISimpleButtonStyle simpleButtonStyle;

    public MUIImage muiimage = null;

    /// <summary>
    /// Looks up the MUIImage once and caches it. anchorFrom is copied on every call so the image
    /// pivot follows the button's.
    /// </summary>
    void RefreshMUIImage() {
        if (muiimage == null) {
            muiimage = (MUIImage)GetComponent(typeof(MUIImage));
            if (muiimage == null) {
                GeneratedPlugin.DebugLogError("There should be a MUIImage!");
            }
        }
        muiimage.anchorFrom = anchorFrom;
    }

    void SetSoundEvents() {
    }

    public override void Start() {
        base.Start();
        RefreshMUIImage();
        SetSoundEvents();
    }

    protected override void UpdateButtonMode() {
        RefreshMUIImage(); // no harm in calling it all the time

        if (simpleButtonStyle != null) {
            string interiorName = GetButtonModeName();
            // Reflection means each mode name must exactly match a public field of
            // MUISimpleButtonStyle. Otherwise GetField returns null and the GetValue call throws.
            MUITextureAsset textureAsset = (MUITextureAsset)typeof(MUISimpleButtonStyle).GetField(interiorName).GetValue(simpleButtonStyle);

            if (muiimage != null) {
                muiimage.anchorFrom = anchorFrom;
                muiimage.SetImageTexture(textureAsset);
                if (MUISystem.instance.grayButtonsOnDisable)
                    muiimage.SetGray(isInDisabledState);
            }
        }
    }

    /// <summary>
    /// Returns the shift from the chosen pivot to the image centre, half the image size per axis;
    /// for example, a 4x2 image with UpperLeft gives (2, -1). Without a cached image, it falls back
    /// to the base result.
    /// </summary>
    public override Vector2 GetAnchorFromOffset() {
        if (muiimage == null)
            return base.GetAnchorFromOffset();

        switch (anchorFrom) {
            case TextAnchor.UpperLeft:
                return new Vector2(muiimage.width * 0.5f, -muiimage.height * 0.5f);
            case TextAnchor.UpperCenter:
                return new Vector2(0, -muiimage.height * 0.5f);
            case TextAnchor.UpperRight:
                return new Vector2(-muiimage.width * 0.5f, -muiimage.height * 0.5f);
            case TextAnchor.MiddleLeft:
                return new Vector2(muiimage.width * 0.5f, 0f);
            case TextAnchor.MiddleCenter:
                return Vector2.zero;
            case TextAnchor.MiddleRight:
                return new Vector2(-muiimage.width * 0.5f, 0f);
            case TextAnchor.LowerLeft:
                return new Vector2(muiimage.width * 0.5f, muiimage.height * 0.5f);
            case TextAnchor.LowerCenter:
                return new Vector2(0f, muiimage.height * 0.5f);
            case TextAnchor.LowerRight:
                return new Vector2(-muiimage.width * 0.5f, muiimage.height * 0.5f);
        }

        return base.GetAnchorFromOffset();
    }
}
