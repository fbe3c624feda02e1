/*
 * Serializable record of a setting entry: an id, a prefab path, and three text fields that default
 * to empty strings.
 */
using System;

[Serializable]
public class SettingElement
{
    public string sid;
    public string prefabPath;
    public string title = string.Empty;
    public string content = string.Empty;
    public string args = string.Empty;

    public SettingElement()
    {
    }
}
