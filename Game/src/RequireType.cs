/*
 * Inspector attribute that names a type a field must refer to. GetRequiredTypes collects the types
 * from every RequireType on a field and returns an empty list when there are none.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class RequireType : PropertyAttribute
{
	public Type type;
	
	public RequireType(Type t)
	{
		this.type = t;
	}
	
	public static List<Type> GetRequiredTypes(FieldInfo field)
	{
		List<Type> requiredTypes = new List<Type>();
        System.Attribute[] attributes = System.Attribute.GetCustomAttributes(field, true);
        for (int i = 0; i < attributes.Length; ++i)
		{
			if (attributes[i] is RequireType)
			{
				RequireType requireType = (RequireType)attributes[i];
				requiredTypes.Add(requireType.type);
			}
		}
		return requiredTypes;
	}
}
