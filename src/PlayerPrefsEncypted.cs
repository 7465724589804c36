/*
 * Lazily created singleton holding progress, currency, item counts, purchase flags and per-index
 * block counts. All of it is stored as one 'j'-separated string through SecurePlayerPrefs under a
 * single key, using a password joined from four constants. Creating the instance loads the data
 * and totals the blocks. Callers change the public fields and then call Save.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPrefsEncypted {
    private const string KEY = "PLAYER_PREFS_ENCRYPTED_KEY";
    private const string PASS1 = "PASS1_PLACEHOLDER";
    private const string PASS2 = "PASS2_PLACEHOLDER";
    private const string PASS3 = "PASS3_PLACEHOLDER"; 
    private const string PASS4 = "PASS4_PLACEHOLDER";
    /// <summary>
    /// Every stored field is an integer or t/f, so the separator cannot occur inside a field.
    /// </summary>
    private const char separator = 'j';

    /// <summary>
    /// Static, and keyed by block index with a count as the value. Load clears and refills it.
    /// </summary>
    public static Dictionary<int, int> blocks = new Dictionary<int, int>();

    public int maxLevel = 1;            // Максимальный уровень, доступный игроку
    public int wallet = 100;            // Текущее состояние кошелька
    public int craneCopter;             // Крановый вертолет
    public int freezingTool;            // Инструментом замораживания
    public bool removeAds;              // Реклама удалена
    public bool doubleCash;             // Удвоение CASH за уровни
    private int blocksCounter;          // Текущее количество заготовок

    private static string pass;
    private static PlayerPrefsEncypted instance;

    private PlayerPrefsEncypted() {
        // Assigned before Load so that getInstance returns this object.
        instance = this;
        Load();
        CountBlocks();
    }

    public static PlayerPrefsEncypted getInstance() {
        if (instance == null) {
            new PlayerPrefsEncypted();
        }
        return instance;
    }

    private void Load() {
        // The password is built here, so Save depends on the constructor having run Load.
        pass = PASS1 + "-" + PASS2 + "-" + PASS3 + "-" + PASS4;

        if (SecurePlayerPrefs.HasKey(KEY)) {
            string sValue = string.Empty;
            try {
                sValue = SecurePlayerPrefs.GetString(KEY, string.Empty, pass);
            } catch {
                // An unreadable value keeps the field defaults, such as maxLevel 1 and wallet 100.
                return;
            }
            if (sValue.Length == 0) {
                return;
            }
            string[] data = sValue.Split(separator);
            int length = data.Length;

            if (length < 6) {
                return;
            }
            try {
                maxLevel = int.Parse(data[0]);
                wallet = int.Parse(data[1]);
                craneCopter = int.Parse(data[2]);
                freezingTool = int.Parse(data[3]);
                removeAds = data[4] == "t";
                doubleCash = data[5] == "t";
                blocks.Clear();

                // Index/count pairs follow the six fixed fields. For example, "3j250j0j1jtjfj5j2"
                // gives maxLevel 3, wallet 250, removeAds true, doubleCash false and blocks {5:2}.
                // A parse error, an odd trailing field or a repeated index is swallowed by the
                // catch, and fields parsed before it keep their new values.
                for (int i = 6; i < length; i += 2) {
                    blocks.Add(int.Parse(data[i]), int.Parse(data[i + 1]));
                }
            } catch {
            }
        }
    }

    public void Save() {
        // The field order must match Load's indexes.
        string sValue = maxLevel.ToString() + separator 
            + wallet.ToString() + separator 
            + craneCopter.ToString() + separator 
            + freezingTool.ToString() + separator 
            + (removeAds ? "t" : "f") + separator
            + (doubleCash ? "t" : "f");
        foreach (KeyValuePair<int, int> pair in blocks) {
            sValue += separator + pair.Key.ToString() + separator + pair.Value.ToString();
        }

        SecurePlayerPrefs.SetString(KEY, sValue, pass);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Rebuilds the total from the dictionary, so it is correct after Load.
    /// </summary>
    public int CountBlocks() {
        blocksCounter = 0;
        foreach (KeyValuePair<int, int> pair in blocks) {
            blocksCounter += pair.Value;
        }
        return blocksCounter;
    }

    public int AddBlock(int index) {
        if (blocks.ContainsKey(index)) {
            blocks[index]++;
        } else {
            blocks.Add(index, 1);
        }
        // Both methods return the running total, but neither one saves.
        blocksCounter++;
        return blocksCounter;
    }

    public int RemoveBlock(int index) {
        if (blocks.ContainsKey(index)) {
            if (blocks[index] > 1) {
                blocks[index]--;
            } else {
                // The entry is removed when its count reaches zero. An unknown index leaves the
                // total unchanged.
                blocks.Remove(index);
            }
            blocksCounter--;
        }
        return blocksCounter;
    }
}
