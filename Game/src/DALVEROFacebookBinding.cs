/*
 * isSessionValid always returns false, and the id and name fields start empty; init, login and
 * logout change no state.
 */
using UnityEngine;

public class DALVEROFacebookBinding
{
	public static string facebookId = string.Empty;
	public static string facebookName = string.Empty;

	public DALVEROFacebookBinding()
	{
	}

	public static bool isSessionValid()
	{
		return false;
	}
	
	public static void init( string appId )
	{
		if ( string.IsNullOrEmpty( appId ) )
			return;
	}
	
	public static void login()
	{
	}
	
	public static void logout()
	{
	}
}
