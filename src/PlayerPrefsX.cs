using UnityEngine;


public class PlayerPrefsX
{
    /// <summary>
    /// Set the value of the preference identified by key. Keys will be shown in the registry under HKCU/Software/[company name]/[product name]/key on Windows and as a file on I(Phone/Pad)
    /// </summary>
    public static void SetBool(string name, bool booleanValue)
    {
        PlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
    }
    

    /// <summary>
    /// Returns the value corresponding to key in the preference file if it exists.
    /// </summary>
    public static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name) == 1 ? true : false;
    }
    /// <summary>
    /// Returns the value corresponding to key in the preference file if it exists
    /// If it doesn't, it will return the default value the user set.
    /// </summary>
    public static bool GetBool(string name, bool defaultValue)
    {
        return PlayerPrefs.HasKey(name) ? GetBool(name) : defaultValue;
    }
}
