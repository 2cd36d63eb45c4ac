/*
 * Supplies mobile carrier details as strings: the carrier name, its ISO country code and its
 * carrier code.
 */
using UnityEngine;

namespace SwrveUnity.Device {
    /// <summary>
    /// Implement to override Swrve's default implementations.
    /// </summary>
    public interface ICarrierInfo {
        string GetName ();

        string GetIsoCountryCode ();

        string GetCarrierCode ();
    }
}
