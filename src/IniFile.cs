/*
 * Holds key=value settings in an in-memory list and moves them between that list and text files.
 * The static loaders build an instance from a path under the config directory, the fixed SD card
 * directory, an absolute path or the app's streaming assets. They split each line at its first '='
 * and set IsFileExist only when the source was actually read. Typed getters and setters convert
 * through Get and Set, and Save and Clear use the path a loader recorded, so an instance must come
 * from a loader before either is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class IniFile
{
    private const string m_strSDCardPath = "/sdcard/913DWar/";
    private string m_path;
    public bool IsFileExist;
    /// <summary>
    /// Kept in file order; lookups scan it linearly and return the first matching key, so a
    /// duplicate key read from a file hides its later copies.
    /// </summary>
    private List<IniKV> m_kvList = new List<IniKV>();

    public IniFile()
    {
    }

    public string Get(string key)
    {
        for (int i = 0; i < m_kvList.Count; i++)
        {
            if (m_kvList[i].key == key)
            {
                return m_kvList[i].value;
            }
        }

        return null;
    }

    public string Get(string key, string def)
    {
        for (int i = 0; i < m_kvList.Count; i++)
        {
            if (m_kvList[i].key == key)
            {
                return m_kvList[i].value;
            }
        }

        return def;
    }

    public int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    /// <summary>
    /// Null or empty values fall back to def; anything else goes to Convert.ToInt32, so text such
    /// as "12a" throws FormatException instead of returning def.
    /// </summary>
    public int GetInt(string key, int def)
    {
        if (Get(key) == null || Get(key) == string.Empty)
        {
            return def;
        }
        return Convert.ToInt32(Get(key));
    }

    public bool GetBool(string key)
    {
        return GetBool(key, false);
    }

    /// <summary>
    /// Only a missing key returns def; an empty value still reaches Convert.ToBoolean, which
    /// accepts just "True" or "False" (case-insensitive, surrounding whitespace ignored) and throws
    /// FormatException otherwise.
    /// </summary>
    public bool GetBool(string key, bool def)
    {
        if (Get(key) == null)
        {
            return def;
        }
        return Convert.ToBoolean(Get(key));
    }

    /// <summary>
    /// A null value is stored as an empty string. Every entry with this key is updated, since the
    /// loop does not stop at the first match; only when none exists is a new pair appended at the
    /// end.
    /// </summary>
    public void Set(string key, string value)
    {
        if (value == null)
        {
            value = string.Empty;
        }
        bool hasKey = false;
        for (int i = 0; i < m_kvList.Count; i++)
        {
            if (m_kvList[i].key == key)
            {
                m_kvList[i].value = value;
                hasKey = true;
            }
        }
        if (!hasKey)
        {
            IniKV kv = new IniKV(key, value);
            m_kvList.Add(kv);
        }
    }

    public void Set(string key, double value)
    {
        Set(key, Convert.ToString(value));
    }

    public void Set(string key, int value)
    {
        Set(key, Convert.ToString(value));
    }

    public void Set(string key, bool value)
    {
        Set(key, Convert.ToString(value));
    }

    /// <summary>
    /// Overwrites the whole file with one "key=value" line per entry in list order, creating the
    /// directory first; the pairs (a,1) and (b,x) become "a=1" and "b=x".
    /// </summary>
    public void Save()
    {
        FileInfo fi = new FileInfo(m_path);
        if (!fi.Directory.Exists)
        {
            fi.Directory.Create();
        }
        StreamWriter sw = new StreamWriter(m_path);
        for (int i = 0; i < m_kvList.Count; i++)
        {
            sw.WriteLine("{0}={1}", m_kvList[i].key, m_kvList[i].value);
        }
        sw.Close();
    }

    /// <summary>
    /// Truncation empties the file on disk and the list in memory together; when no file was loaded
    /// nothing changes and only a log line is written.
    /// </summary>
    public void Clear()
    {
        if (IsFileExist)
        {
            FileStream stream = new FileStream(m_path, FileMode.Truncate, FileAccess.ReadWrite);
            stream.Close();
            m_kvList.Clear();
        }
        else
        {
            Debug.Log("Error,File doesn't exist!");
        }
    }

    public static IniFile Load(string relativePath)
    {
        string fullPath = string.Format("{0}/{1}", GetCfgDirPath(), relativePath);
        return LoadByFullPath(fullPath);
    }

    public static IniFile LoadSDCfg(string fileName)
    {
        string fullPath = string.Format("{0}/{1}", GetSDCardDirPath(), fileName);
        return LoadByFullPath(fullPath);
    }

    /// <summary>
    /// Reads through WWW with a URL from GetAppDirPath, because streaming assets on Android sit
    /// inside the package and are reachable only as a jar:file URL, not through File APIs.
    /// </summary>
    public static IniFile LoadSysCfg(string fileName)
    {
        string fullPath = string.Empty;
        fullPath = string.Format("{0}/{1}", GetAppDirPath(), fileName);

        IniFile inif = new IniFile();
        inif.m_path = fullPath;
        WWW w = new WWW(fullPath);
        while (!w.isDone)
        {

        }
        if (w.error != null)
        {
            Debug.Log("www.error " + w.error);
            return inif;
        }

        inif.IsFileExist = true;

        string data = w.text;

        string[] lines = data.Split(new char[] { '\n' });
        foreach (string line in lines)
        {
            // Only the first '=' separates key from value, so " name = a=b " yields key "name" and
            // value "a=b"; lines without '=' are skipped.
            int index = line.IndexOf('=');
            if (index != -1)
            {
                string key = line.Substring(0, index);
                string value = line.Substring(index + 1);
                try
                {
                    key = key.Trim();
                    value = value.Trim();
                    IniKV kv = new IniKV(key, value);
                    inif.m_kvList.Add(kv);
                }
                catch (ArgumentException ex)
                {
                    Debug.LogWarning("inifile key : " + key + " ex : " + ex);
                }
            }
        }

        return inif;
    }

    /// <summary>
    /// A missing directory or file gives an empty instance with IsFileExist false instead of an
    /// exception, while m_path is still set so Save can create the file later.
    /// </summary>
    public static IniFile LoadByFullPath(string fullPath)
    {
        IniFile inif = new IniFile();
        inif.m_path = fullPath;
        FileInfo fi = null;
        try
        {
            fi = new FileInfo(fullPath);
        }
        catch (Exception ex)
        {
            Debug.Log("Load" + ex.ToString());
        }
        if (!fi.Directory.Exists)
        {
            return inif;
        }
        if (!fi.Exists)
        {
            return inif;
        }

        inif.IsFileExist = true;

        StreamReader sr = File.OpenText(fullPath);
        while (!sr.EndOfStream)
        {
            string line = sr.ReadLine();
            int index = line.IndexOf('=');
            if (index != -1)
            {
                string key = line.Substring(0, index);
                string value = line.Substring(index + 1);
                try
                {
                    key = key.Trim();
                    value = value.Trim();
                    IniKV kv = new IniKV(key, value);
                    inif.m_kvList.Add(kv);
                }
                catch (ArgumentException ex)
                {
                    Debug.LogWarning("inifile key : " + key + " ex : " + ex);
                }
            }
        }
        sr.Close();

        return inif;
    }

    public static string GetCfgDirPath()
    {
        string appDir = Application.dataPath;

        // In the editor dataPath ends in "/Assets", so removing it leaves the project folder;
        // Android, iOS and WP8 players use persistentDataPath instead.
        appDir = appDir.Replace("/Assets", string.Empty);

        if (Application.platform == RuntimePlatform.Android)
        {
            appDir = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            appDir = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.WP8Player)
        {
            appDir = Application.persistentDataPath;
        }
        return appDir;
    }

    public static string GetAppDirPath()
    {
        string appDir = "file://" + Application.dataPath + "/StreamingAssets";
        if (Application.platform == RuntimePlatform.Android)
        {
            appDir = "jar:file://" + Application.dataPath + "!/assets";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            appDir = "file://" + Application.dataPath + "/Raw";
        }

        return appDir;
    }

    public static string GetSDCardDirPath()
    {
        return m_strSDCardPath;
    }

    private class IniKV
    {
        public IniKV()
        {

        }
        public IniKV(string k, string v)
        {
            key = k;
            value = v;
        }
        public string key;
        public string value;
    }
}
