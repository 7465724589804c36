/*
 * Keeps per-level records in a dictionary loaded in Start from a JSON file under
 * persistentDataPath. SetRecord rewrites the whole file. The JSON is stored as a BinaryWriter
 * length-prefixed string, so it must be read back with BinaryReader. Start must run before
 * GetRecord or SetRecord, because it creates the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

public class RecordTable : MonoBehaviour {
    private Dictionary<int, int> recordsDictionary;
    private string path;
    private string fileName;

	// Use this for initialization
	void Start () {
        path = Application.persistentDataPath + "/Records";
        fileName = path + "/Records.json";

        // Load records from file
        string sValue = null;
        // Only IOException is caught here; any other exception propagates out of Start.
        try {
            if (File.Exists(fileName)) {
                using (FileStream fileStream = File.Open(fileName, FileMode.Open)) {
                    using (BinaryReader binaryReader = new BinaryReader(fileStream, Encoding.Default)) {
                        sValue = binaryReader.ReadString();
                    }
                }
            }
        }
        catch (IOException e) {
            Debug.LogError(string.Format("Open records file error: {0}", e.Message));
        }

        recordsDictionary = new Dictionary<int, int>();
        if (sValue != null) {
            JSONObject records = new JSONObject(sValue);
            if (records.type == JSONObject.Type.ARRAY) {
                foreach (JSONObject record in records.list) {
                    // Entries are read by position rather than by name. For example,
                    // {"Id":3,"Value":120} becomes 3→120. Entries that don't match are skipped,
                    // and a repeated id makes Add throw.
                    if (record.type == JSONObject.Type.OBJECT
                        && record.list.Count == 2
                        && record.list[0].type == JSONObject.Type.NUMBER
                        && record.list[1].type == JSONObject.Type.NUMBER) {
                        int id = (int)record.list[0].n;
                        int value = (int)record.list[1].n;
                        recordsDictionary.Add(id, value);
                    }
                }
            }
        }
	}

    public int GetRecord(int levelIndex) {
        if (recordsDictionary.ContainsKey(levelIndex)) {
            return recordsDictionary[levelIndex];
        } else {
            // Levels with no record report 0.
            return 0;
        }
    }

    public void SetRecord(int levelIndex, int value) {
        JSONObject records = new JSONObject(JSONObject.Type.ARRAY);
        // The dictionary is updated before writing, so the new value stays in memory even if the
        // save fails.
        recordsDictionary[levelIndex] = value;

        foreach (int key in recordsDictionary.Keys) {
            JSONObject record = new JSONObject(JSONObject.Type.OBJECT);
            record.AddField("Id", key);
            record.AddField("Value", recordsDictionary[key]);
            records.Add(record);
        }

        string sValue = records.Print();

        // Check\Create records directory
        try {
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
        }
        catch (Exception e) {
            // A failure is only logged, and the file write is still attempted afterwards.
            Debug.LogError(string.Format("Create records directory error: {0}", e.Message));
        }


        // Save records file 
        try {
            // OpenOrCreate doesn't truncate, so older bytes can follow a shorter string. The
            // length prefix makes the reader ignore them.
            using (FileStream fileStream = File.Open(fileName, FileMode.OpenOrCreate)) {
                using (BinaryWriter binaryWriter = new BinaryWriter(fileStream, Encoding.Default)) {
                    binaryWriter.Write(sValue);
                }
            }
        }
        catch (IOException e) {
            Debug.LogError(string.Format("Save records file error: {0}", e.Message));
        }
    }
}
