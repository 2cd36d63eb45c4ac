/*
 * Marker attribute, repeatable on fields, properties, classes, methods and constructors; carries
 * no data.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Field|AttributeTargets.Property|AttributeTargets.Class|AttributeTargets.Method|AttributeTargets.Constructor, AllowMultiple=true)]
public class LockedInEditor : System.Attribute
{
	public LockedInEditor()
	{
	}
}
