/*
 * Marker attributes: LocalizeMe carries no data, and DefaultLocalizedString keeps the fallback
 * text given to its constructor.
 */
using System;

public class DefaultLocalizedString : Attribute
{
	public string defaultValue;
	
	public DefaultLocalizedString(string defaultValueIn)
	{
		this.defaultValue = defaultValueIn;
	}
}

public class LocalizeMe : Attribute
{
	public LocalizeMe()
	{
	}
}
