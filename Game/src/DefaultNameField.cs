/*
 * Data-free marker attribute, allowed only once on a field or property.
 */
using System;

[AttributeUsage(AttributeTargets.Field|AttributeTargets.Property, AllowMultiple = false)]
public class DefaultNameField : Attribute
{
	public DefaultNameField()
	{
	}
}
