using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine; 
using SwrveUnity.Helpers;

#if UNITY_EDITOR || !UNITY_WP8
#endif

namespace SwrveUnity.REST
{
    /// <summary>
    /// Interacting with the REST server should be done through a class that 
    /// implements IRESTClient.
    /// </summary>
	public interface IRESTClient {

        IEnumerator Get(String url, Action<RESTResponse> listener);

        IEnumerator Post(String url, byte[] encodedData, Dictionary<string, string> headers, Action<RESTResponse> listener);
    }
}
