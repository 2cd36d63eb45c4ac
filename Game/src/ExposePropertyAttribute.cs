/*
 * Marker attribute for properties only; it carries no data.
 */
using System;

[System.AttributeUsage(System.AttributeTargets.Property)]

public class ExposePropertyAttribute : System.Attribute
{
    public ExposePropertyAttribute()
    {
    }
}
