/*
 * Loads one language's texts from a JSON resource into a string table and serves them through a
 * single instance created on first use. getInstance builds that instance, which loads the system
 * language and falls back to English. Parsing fills temporary values first and swaps them in only
 * when the whole file is accepted, so a failed load keeps the previous table and title.
 */
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
    public const SystemLanguage defaultLanguage = SystemLanguage.English;
    private const string filePath = "Languages/";

    private string title;

    private static Localization instance;

    private static Dictionary<string, int> ck;

    private Localization()
    {
        // instance is assigned before Load runs, and getInstance relies on this because it ignores
        // the result of new.
        instance = this;
        Load();
    }

    private Dictionary<string, string> strings = new Dictionary<string, string>();

    public Dictionary<string, string> Strings
    {
        get { return strings; }
    }

    public string Title
    {
        get { return title; }
    }

    private SystemLanguage currectLanguage = SystemLanguage.English;

    public SystemLanguage CurrectLanguage
    {
        get { return currectLanguage; }
    }

    public static Localization getInstance()
    {
        if (instance == null)
        {
            new Localization();
        }
        return instance;
    }

    public bool Load()
    {
        return Load(Application.systemLanguage);
    }

    /// <summary>
    /// Returns true only when the requested language loaded. On failure with a non-English
    /// language, English is tried, and the result is still false even if English succeeds, leaving
    /// CurrectLanguage as English. If both fail, the previous language and strings stay.
    /// </summary>
    public bool Load(SystemLanguage lang)
    {
        if (LoadLocalization(lang))
        {
            currectLanguage = lang;
            return true;
        }
        if (lang == defaultLanguage)
        {
            return false;
        }
        else
        {
            if (LoadLocalization(defaultLanguage))
                currectLanguage = defaultLanguage;
            return false;
        }
    }

    private bool LoadLocalization(SystemLanguage lang)
    {
        TextAsset file;
        if ((file = LoadTextAssert(lang)) == null)
        {
            Debug.LogError(lang.ToString().ToLower() + ".txt file not found");
            return false;
        }
        return JsonDecodeLocalization(file.text);
    }

    private TextAsset LoadTextAssert(SystemLanguage lang)
    {
        // Loads from a Resources folder at Languages/ plus the lowercased enum name, so
        // SystemLanguage.Russian gives Languages/russian.
        return (TextAsset)Resources.Load(filePath + lang.ToString().ToLower(), typeof(TextAsset));
    }

    private bool JsonDecodeLocalization(string str)
    {
        string title = "unknown";
        Dictionary<string, string> strings = new Dictionary<string, string>();
        // Expects a top-level object whose only keys are "title", holding a string, and "strings",
        // holding an object of string values.
        var json = new JSONObject(str);
        if (json.type == JSONObject.Type.OBJECT)
        {
            for (int i = 0, c = json.list.Count; i < c; i++)
            {
                string key = json.keys[i];
                var item = json.list[i];
                switch (key)
                {
                    case "title":
                        {
                            if (item.type == JSONObject.Type.STRING)
                            {
                                title = item.str;
                            }
                            else
                            {
                                // A non-string title rejects the whole file.
                                return false;
                            }
                            continue;
                        }
                    case "strings":
                        {
                            if (item.type == JSONObject.Type.OBJECT)
                            {
                                for (int j = 0, c2 = item.list.Count; j < c2; j++)
                                {
                                    string key2 = item.keys[j];
                                    var item2 = item.list[j];
                                    if (item2.type == JSONObject.Type.STRING)
                                    {
                                        // Inside strings, a repeated key keeps its first value and
                                        // a non-string value is skipped; both only log and do not
                                        // fail the file.
                                        if (strings.ContainsKey(key2))
                                        {
                                            // title here is whatever has been parsed so far, or
                                            // "unknown" if strings comes before title.
                                            Debug.LogError("Language '" + title + "' already has key '" + key2 + "'");
                                        }
                                        else
                                        {
                                            strings.Add(key2, item2.str);
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        Debug.LogError("Language '" + title + "' unexpected format for key '" + key2 + "'");
                                        continue;
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                Debug.LogError("Language '" + title + "' unexpected format for strings object");
                                return false;
                            }
                        }
                    default:
                        {
                            // Any other top-level key rejects the file.
                            Debug.LogError("Language '" + title + "' unexpected object format: " + key);
                            return false;
                        }
                }
            }
            this.title = title;
            // Clearing the old dictionary before replacing it means a reference taken earlier from
            // Strings ends up empty rather than still holding the old texts.
            this.strings.Clear();
            this.strings = strings;
            return true;
        }
        else
        {
            // Text that is not a JSON object returns false without touching the current table.
            return false;
        }
    }
}
