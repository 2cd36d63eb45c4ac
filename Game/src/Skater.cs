/*
 * Exposes four transform references on the skater rig and has no behaviour of its own.
 */
using UnityEngine;

public class Skater : MonoBehaviour
{
    public Transform
        root,
        skaterDeck,
        bailNode,
        chest;
}
