/*
 * Keeps the BoxCollider sized to the MUIImage's width and height times per-axis scale factors. It
 * checks every frame and writes only when the size changes. The collider is hidden in the
 * inspector while this drives it, and shown again on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(MUIImage))]
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class MUISpriteBounds : MonoBehaviour
{
    [HideInInspector]
    public MUIImage muiimage = null;
    [HideInInspector]
    public BoxCollider boxCollider = null;

    /// <summary>
    /// Example: 0.8 on a 10-wide image gives an 8-wide collider.
    /// </summary>
    public float colliderScaleX = 1.0f;
    public float colliderScaleY = 1.0f;

    /// <summary>
    /// Starting at zero means the first Update writes the size unless the image is zero-sized.
    /// </summary>
    Vector3 oldSize = Vector3.zero;

    public void Start()
    {
        if (muiimage == null)
        {
            muiimage = (MUIImage)GetComponent(typeof(MUIImage));
            if (muiimage == null)
            {
                GeneratedPlugin.DebugLogError("There should be a MUIImage!");
            }
        }

        if (boxCollider == null)
        {
            boxCollider = (BoxCollider)GetComponent(typeof(BoxCollider));
            if (boxCollider == null)
            {
                GeneratedPlugin.DebugLogError("There should be a BoxCollider!");
            }
        }
        boxCollider.hideFlags = HideFlags.HideInInspector;
        boxCollider.enabled = true;
    }

    public void Update()
    {        
        Vector3 newSize = new Vector3(muiimage.width * colliderScaleX, muiimage.height * colliderScaleY, 0.0f);
        if (newSize != oldSize)
        {
            boxCollider.size = newSize;
            oldSize = newSize;
        }
    }

    public void OnDestroy()
    {
        if (boxCollider != null)
        {
            boxCollider.hideFlags = HideFlags.None;
        }
    }
}
