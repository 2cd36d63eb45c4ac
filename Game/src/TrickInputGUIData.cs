/*
 * Holds references to trick-input UI pieces, including radial images, on-screen arrows, effects
 * and combo-marker text, for other code to drive. It has no logic of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class TrickInputGUIData : MonoBehaviour
{
    //texture elements
    public MUIImage innerRadial, innerRadial_alt, outerRadial, outerRadial_alt, outerRadial_altStatic;

    //screen overlay items
    public GameObject screen_arrow_up, screen_arrow_down, screen_arrow_left, screen_arrow_right, screen_fx, screen_fx_long, screen_combomarker;

    //text elements
    public BitmapTextRenderer text_combomarker;
}
