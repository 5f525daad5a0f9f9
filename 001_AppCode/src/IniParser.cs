/*
 * Reads an INI file once in the constructor into a case-insensitive dictionary keyed as
 * "section|name". GetSetting builds the same composite key and returns null when it is absent.
 * Settings before any [section] header fall under the empty section name, and a repeated key keeps
 * its last value.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class IniParser
{
    private Dictionary<string, string> keyPairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public IniParser(string iniPath)
    {
        string currentSection = "";
        foreach (string line in File.ReadAllLines(iniPath))
        {
            string strLine = line.Trim();
            if (strLine.Equals("") || strLine.StartsWith(";") || strLine.StartsWith("#"))
            {
                continue;
            }
            if (strLine.StartsWith("[") && strLine.EndsWith("]"))
            {
                currentSection = strLine.Substring(1, strLine.Length - 2).Trim();
                continue;
            }
            int index = strLine.IndexOf('=');
            // The test index > 0 skips lines without '=' or with an empty name. For example,
            // "Server = db1" under [Main] is stored as "Main|Server" with the value "db1".
            if (index > 0)
            {
                keyPairs[currentSection + "|" + strLine.Substring(0, index).Trim()] = strLine.Substring(index + 1).Trim();
            }
        }
    }
    public string GetSetting(string sectionName, string settingName)
    {
        string value;
        return keyPairs.TryGetValue(sectionName + "|" + settingName, out value) ? value : null;
    }
}
