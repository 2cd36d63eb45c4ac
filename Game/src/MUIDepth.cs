/*
 * Gives each depth category one evenly spaced depth value and defines the small depth steps for a
 * spacer and for a single element; `MUIDepthSpacer` is an empty component.
 */
using System.Collections.Generic;
using UnityEngine;

// Stores which depths are available on different canvases relative to their default depth offsets
public class MUIDepth
{
    public enum Depths
    {
        DialogDepth,
        LoadingScreenDepth,
        PopupDepth,
        ScreenDepth,
        NumDepths
    };

    const float spacerSizeRatio = 0.03f;
    public const float spacerDepth = spacerSizeRatio * 10f;
    const float singleElementSizeRatio = 0.0005f;
    public const float singleElementDepth = singleElementSizeRatio * 10f;

    static List<float> _depths;
    public static List<float> depths
    {
        get
        {
            if (_depths == null)
            {
                _depths = new List<float>();
                for (int i = 0; i < (int)Depths.NumDepths; i++)
                    _depths.Add((i + 0.5f) / (int)Depths.NumDepths * 1000f * 0.01f);
            }
            return _depths;
        }
    }
};

public class MUIDepthSpacer : MonoBehaviour { }
