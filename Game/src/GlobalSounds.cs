/*
 * Static readonly string constants, grouped by game area, that give the rest of the game one
 * spelling for each sound name. The class has no instance state or methods, so deriving from
 * MonoBehaviour adds nothing to how the constants are read. Several constants share a value, and
 * those names resolve to the same string.
 */
using UnityEngine;

//
// This class holds the names of sounds to be played in the game.
//

public class GlobalSounds : MonoBehaviour
{
    /// <summary>
    /// These are static readonly fields rather than const, so other assemblies read the current
    /// value at run time instead of baking it in when they compile.
    /// </summary>
    public static readonly string BREAK_TILE_BODY = "break_tile_body";
    public static readonly string PULSE = "pulse";
    public static readonly string PULSE_OUT_OF_RANGE = "pulse_out_of_range";
    public static readonly string PULSE_BREAK = "pulse_break";
    public static readonly string PULSE_HIT = "pulse_hit";
    public static readonly string PULSE_PUSH = "pulse_push";
    public static readonly string RESPAWN = "respawn";
    public static readonly string SHAPE_COMPLETE = "shape_complete";
    public static readonly string FORMATION_ACTIVATED = "formation_activated";

    /// <summary>
    /// The identifier and the value differ here: TILE_SNAP holds "tile_attach", so anyone searching
    /// by sound name must search for that string.
    /// </summary>
    public static readonly string TILE_SNAP = "tile_attach";
    public static readonly string TILE_SELECT = "tile_select";
    public static readonly string TILE_DESELECT = "tile_select";
    public static readonly string TILE_ROTATE = "tile_rotate";
    public static readonly string PATTERN_DROP = "pattern_drop";
    public static readonly string PLACEMENT_FAILURE = "placement_failure";

    public static readonly string SHAPE_VANISH = "shape_vanish";

    public static readonly string UI_SELECT = "ui_select";
    public static readonly string UI_CANCEL = "ui_cancel";
    public static readonly string UI_TRAY_SLIDE = "ui_tray_slide";

    public static readonly string PRYBAR_BREAK = "prybar_break";
    /// <summary>
    /// TRASHCAN has the same value as SHAPE_VANISH, so both names refer to one sound until one of
    /// the strings is changed.
    /// </summary>
    public static readonly string TRASHCAN = "shape_vanish";
    public static readonly string GENERIC_BUTTON = "ui_button_generic";
    /// <summary>
    /// SFX_SLIDER_CLICK shares its value with BOUNCE in the external group.
    /// </summary>
    public static readonly string SFX_SLIDER_CLICK = "bounce";
    public static readonly string MUSIC_SLIDER_CLICK = "music_slider";

    // external
    public static readonly string MINING_FAIL = "mining_fail";
    public static readonly string BOUNCE = "bounce";
    public static readonly string OUT_OF_SUBSTANCE = "out_of_substance";

    // kiln
    public static readonly string KILN_STOKE = "kiln_stoke";
    public static readonly string KILN_FIRELOOP = "kiln_fire_loop";
    public static readonly string KILN_COOK_START = "kiln_cook_start";
    public static readonly string KILN_COOK_DONE = "kiln_cook_done";
    /// <summary>
    /// KILN_COLLECT and FORGE_COLLECT are worded differently from their values, which end in
    /// "_substance_collect".
    /// </summary>
    public static readonly string KILN_COLLECT = "kiln_substance_collect";

    // forge
    public static readonly string FORGE_STOKE = "forge_stoke";
    public static readonly string FORGE_FIRELOOP = "forge_fire_loop";
    public static readonly string FORGE_COOK_START = "forge_cook_start";
    public static readonly string FORGE_COOK_DONE = "forge_cook_done";
    public static readonly string FORGE_COLLECT = "forge_substance_collect"; 
    
}
