/*
 * Stores values in PlayerPrefs in plain form, together with an MD5 check string, so reads can tell
 * when a stored value was changed outside these methods. Each setter writes the value, then
 * SaveEncryption hashes it with the bundle identifier, the device UDID, a type tag, privateKey and
 * one of the keys chosen at random. It saves that hash and the chosen key's index under names
 * derived from the key. Getters read the value back and rebuild the hash, returning the supplied
 * default when the hash differs or is missing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Text;

public class EncryptedPlayerPrefs 
{
	public static string privateKey = "PRIVATE_KEY_PLACEHOLDER";
	public static string[] keys = { "KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4", "KEY_PLACEHOLDER_5" };
	
	#region MD5 Encryption
    /// <summary>
    /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, so byte 10 becomes
    /// 0a and the 16 bytes give 32 characters.
    /// </summary>
    public static string Md5(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
 
        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);
 
        // Convert the hash bytes to a string (base 16)
        string hashString = "";
 
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
 
        return hashString.PadLeft(32, '0');
    }
	#endregion
	
	
	public static void SaveEncryption(string key, string type, string value)
	{
		// Create a check string to store to PlayerPrefs.
		// In this way, you can check the PlayerPrefs if it is changed.
		
		// Generate MD5 result string.
		int keyIndex = UnityEngine.Random.Range(0, keys.Length);
		// The key index is stored so CheckEncryption can rebuild the same input; hash and index
		// are saved under the key plus _encryption_check and _used_key.
		string keyString = keys[keyIndex];
		string checkString = Md5(MasterObject.build.bundleIdentifier + " " + DeviceInfo.GetDeviceUDID() + "_" +
		                         type + "_" + privateKey + "_" + keyString + "_" + value);
		PlayerPrefs.SetString(key + "_encryption_check", checkString);
		PlayerPrefs.SetInt(key + "_used_key", keyIndex);
	}
	
	public static bool CheckEncryption(string key, string type, string value)
	{
		// A missing index reads as 0, so the first key is used, and the HasKey test below then
		// returns false because no check string exists.
		int keyIndex = PlayerPrefs.GetInt(key + "_used_key");
		if(keyIndex < 0 || keyIndex >= keys.Length)
			return false;
		string keyString = keys[keyIndex];
		string checkString = Md5(MasterObject.build.bundleIdentifier + " " + DeviceInfo.GetDeviceUDID() + "_" +
		                         type + "_" + privateKey + "_" + keyString + "_" + value);
		if(!PlayerPrefs.HasKey(key + "_encryption_check"))
			return false;
		string compareString = PlayerPrefs.GetString(key + "_encryption_check");
		return compareString == checkString;
	}
	
	public static void SetInt(string key, int value)
	{
	    PlayerPrefs.SetInt(key, value);
		SaveEncryption(key, "int", value.ToString());
	}

	public static void SetFloat(string key, float value)
	{
	    PlayerPrefs.SetFloat(key, value);
		// The check covers the value floored at three decimal places, so 1.2345 is hashed as 1234;
		// GetFloat reduces the stored float in the same way.
		SaveEncryption(key, "float", (Mathf.Floor(value * 1000)).ToString());
	}
	
	public static void SetString(string key, string value)
	{
	    PlayerPrefs.SetString(key, value);
		SaveEncryption(key, "string", value);
	}
	
	public static void SetBool(string key, bool value)
	{
	    PlayerPrefs.SetInt(key, value? 1 : 0);
		// The check text is True or False, matching GetBool; the value is stored as 1 or 0, and
		// any stored int other than 1 reads as false.
		SaveEncryption(key, "bool", value.ToString());
	}
	
	public static void SetDictionary(string key, Hashtable value)
	{
		// The exact JSON text is hashed, so GetDictionary checks the stored string itself rather
		// than the parsed table.
		string valueString = MiniJSON.jsonEncode(value);
	    PlayerPrefs.SetString(key, valueString);
		SaveEncryption(key, "Hashtable", valueString);
	}

	public static int GetInt(string key)
	{
		// The single-argument getters fall back to 0, 0, an empty string, false and null.
		return GetInt (key, 0);
	}
	
	public static float GetFloat(string key)
	{
		return GetFloat (key, 0);
	}
	
	public static string GetString(string key)
	{
		return GetString(key, string.Empty);
	}
	
	public static bool GetBool(string key)
	{
		return GetBool(key, false);
	}
	
	public static Hashtable GetDictionary(string key)
	{
		return GetDictionary(key, null);
	}
	
	public static int GetInt(string key, int defaultValue)
	{
		// An unset key reads as 0 and has no check string, so the default is returned.
		int returnValue = PlayerPrefs.GetInt(key);
		if(!CheckEncryption(key, "int", returnValue.ToString()))
			return defaultValue;
		return returnValue;
	}
	
	public static float GetFloat(string key, float defaultValue)
	{
		float returnValue = PlayerPrefs.GetFloat(key);
		if(!CheckEncryption(key, "float", Mathf.Floor(returnValue * 1000).ToString()))
			return defaultValue;
		return returnValue;
	}
	
	public static string GetString(string key, string defaultValue)
	{
		string returnValue = PlayerPrefs.GetString(key);
		if(!CheckEncryption(key, "string", returnValue))
			return defaultValue;
		return returnValue;
	}
	
	public static bool GetBool(string key, bool defaultValue)
	{
		bool returnValue = PlayerPrefs.GetInt (key) == 1;
		if(!CheckEncryption(key, "bool", returnValue.ToString()))
			return defaultValue;
		return returnValue;
	}
	
	public static Hashtable GetDictionary(string key, Hashtable defaultValue)
	{
		string valueString = PlayerPrefs.GetString(key);
		Hashtable returnHT = MiniJsonExtensions.hashtableFromJson(valueString);
		// When parsing yields null, the default is returned before any hash check.
		if(returnHT == null)
			return defaultValue;
		if(!CheckEncryption(key, "Hashtable", valueString))
			return defaultValue;
		return returnHT;
	}
	
	public static bool HasKey(string key)
	{
		// Reports only whether the raw value exists; its check string is not verified.
		return PlayerPrefs.HasKey(key);
	}
}
