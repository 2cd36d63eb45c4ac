using UnityEngine;

// -- Asset to hold textures for a button. This way multiple buttons can change styles quickly just by switching their MUISimpleButtonStyle asset file. --
public class MUISimpleButtonStyle : ScriptableObject {
    public MUITextureAsset Normal, Hover, Active, Disabled, ToggledOnNormal, ToggledOnHover, ToggledOnActive, ToggledOnDisabled;
}
