/*
 * Attribute holding a required extension string; it may appear several times on fields,
 * properties, classes, methods or constructors.
 */
using System;

[AttributeUsage(AttributeTargets.Field|AttributeTargets.Property|AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = true)]
public class RequireExtension : Attribute
{
	public string extension;
	
	public RequireExtension(string extensionIn)
	{
		this.extension = extensionIn;
	}
}
