/*
 * Keeps every pref in one in-memory dictionary from key to a boxed int, float or string. The
 * constructor fills it from the JSON file at path if that file exists, and the getters and setters
 * touch only the dictionary. Nothing reaches disk until Save rewrites the whole file. A key holds
 * a single value, so setting it with another type replaces the old one.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's save: typed int, float and string prefs in a JSON file. A missing key, or a key of
/// another type, reads as the default.
/// </summary>
public class JSONPlayerPrefs
{
    /// <summary>
    /// Each type keeps its own key and value lists, so a value comes back with its type after a
    /// reload.
    /// </summary>
    [System.Serializable]
    private class SaveData
    {
        public List<string> intKeys = new List<string>();
        public List<int> intValues = new List<int>();
        public List<string> floatKeys = new List<string>();
        public List<float> floatValues = new List<float>();
        public List<string> stringKeys = new List<string>();
        public List<string> stringValues = new List<string>();
    }

    private readonly string path;
    /// <summary>
    /// The boxed value's type decides both which getter returns it and which list Save writes it
    /// to.
    /// </summary>
    private readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

    public JSONPlayerPrefs(string path)
    {
        this.path = path;

        if (File.Exists(path))
        {
            SaveData data = JsonUtility.FromJson<SaveData>(File.ReadAllText(path));
            // Lists are read int, then float, then string, so a key listed under two types ends up
            // with the later one.
            for (int i = 0; i < data.intKeys.Count; i++) prefs[data.intKeys[i]] = data.intValues[i];
            for (int i = 0; i < data.floatKeys.Count; i++) prefs[data.floatKeys[i]] = data.floatValues[i];
            for (int i = 0; i < data.stringKeys.Count; i++) prefs[data.stringKeys[i]] = data.stringValues[i];
        }
    }

    public bool HasKey(string key)
    {
        return prefs.ContainsKey(key);
    }

    public void DeleteKey(string key)
    {
        prefs.Remove(key);
    }

    public void DeleteAll()
    {
        prefs.Clear();
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        // The stored type must match exactly: after SetInt("x", 3), GetFloat("x", 1f) gives 1f.
        return prefs.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
    }

    public float GetFloat(string key, float defaultValue = 0f)
    {
        return prefs.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
    }

    public string GetString(string key, string defaultValue = "")
    {
        return prefs.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
    }

    public void SetInt(string key, int value)
    {
        prefs[key] = value;
    }

    public void SetFloat(string key, float value)
    {
        prefs[key] = value;
    }

    public void SetString(string key, string value)
    {
        prefs[key] = value;
    }

    public void Save()
    {
        SaveData data = new SaveData();
        foreach (KeyValuePair<string, object> pref in prefs)
        {
            if (pref.Value is int i) { data.intKeys.Add(pref.Key); data.intValues.Add(i); }
            else if (pref.Value is float f) { data.floatKeys.Add(pref.Key); data.floatValues.Add(f); }
            else { data.stringKeys.Add(pref.Key); data.stringValues.Add((string)pref.Value); }
        }

        // Makes the folder first, so the first Save into a new save folder works.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        // The file is rewritten whole, so keys deleted since loading disappear from it.
        File.WriteAllText(path, JsonUtility.ToJson(data, true));
    }
}
