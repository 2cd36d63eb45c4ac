using UnityEngine;

/*
================
MonoBehaviourExtension
Extension methods for MonoBehaviours (MapEntry names the namespace).
================
*/
namespace MonoBehaviourExtension
{
	public static class MonoBehaviourExtensions
	{
	}
}
