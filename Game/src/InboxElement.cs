/*
 * Base type for inbox messages whose virtual hooks do nothing, log a click, or return empty body
 * text until overridden.
 */
using UnityEngine;

public class InboxElement 
{
    public virtual void Initialize(System.Collections.Hashtable message_hash)
    {
    }

    public virtual void InitializeFromString(string message_string)
    {
    }

	public virtual void ClickCallback(int message_index)
	{
        GeneratedPlugin.DebugLog("You dun clicked me!");
	}

	public virtual string GetBodyText()
	{
		return System.String.Empty;
	}

    internal byte[] messageData; 
}
