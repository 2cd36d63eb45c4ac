/*
 * Stores automated build settings per platform as serializable data. A shared base class carries a
 * display name, a build name and upload server details, and subclasses exist for iOS, Android and
 * web player. AutobuildData groups an array of each under a project name. The Android and web
 * player classes add no fields, so they carry only the base settings.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

/// <summary>
/// FilePath: Assets/Resources/AutobuildSettings.asset
/// </summary>
 
[Serializable]
public class AutobuildSettings
{
    public string displayName;
    public string buildName;
    public FTPData ftp;
}

/// <summary>
/// Adds the iOS signing and provisioning values to the base settings; its string FTP is a separate
/// field from the inherited ftp object.
/// </summary>
[Serializable]
public class iOSAutobuildSettings : AutobuildSettings
{
    public string codeSign;
    public string file;
    public string bundleId;
    public string profileDescription;
    public string profileName;
    public string FTP;
}

[Serializable]
public class AndroidAutobuildSettings : AutobuildSettings
{
    
}

[Serializable]
public class WebPlayerAutobuildSettings : AutobuildSettings
{
    
}

/// <summary>
/// Upload destination details that every platform's settings reach through the base class's ftp
/// field.
/// </summary>
[Serializable]
public class FTPData
{
    public string server;
    public string username;
    public string password;
    public string game_directory;
    public string game_title;
    public string game_url;
}

[Serializable]
public class AutobuildData
{
    public string projectName;
    public AndroidAutobuildSettings[] androidSettings;
    public iOSAutobuildSettings[] iOSSettings;
    public WebPlayerAutobuildSettings[] webPlayerSettings;

    public string OnSave()
    {
        return string.Empty;
    }

    private string ReadAllText(string file)
    {
        StringBuilder sb = new StringBuilder();
        string line;
        using (StreamReader sr = new StreamReader(file))
        {
            while ((line = sr.ReadLine()) != null)
            {
                sb.AppendLine(line);
            }
        }

        return sb.ToString();
    }
}
