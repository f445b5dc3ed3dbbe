/*
 * Keeps every saved value in one static SaveData object made of string, float and int tables plus
 * lists of power-ups and missions. Getters and setters work on that object only. Save turns it
 * into BinaryFormatter bytes, Base64-encodes them and stores them under the PlayerPrefs key save.
 * Load, run from Awake, reverses this through SaveDataBinder or starts an empty SaveData.
 * _saveData is null until Load runs, so the static accessors need this component awake first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Two parallel lists stand in for a dictionary: keys[i] pairs with values[i], lookups are
    /// linear searches, and each method keeps both lists the same length.
    /// </summary>
    [System.Serializable]
    public class MyDictionary<Key, Value>
    {
        [SerializeField]
        public List<Key> keys = new List<Key>();
        [SerializeField]
        public List<Value> values = new List<Value>();

        public void Add(Key key, Value value)
        {
            // A duplicate key is ignored rather than overwritten, and ChangeValue is the way to
            // replace a value.
            if (keys.Contains(key))
            {
                return;
            }
            keys.Add(key);
            values.Add(value);
        }

        public void Remove(Key key)
        {
            if (!keys.Contains(key))
            {
                return;
            }
            int keyIndex = keys.IndexOf(key);
            keys.RemoveAt(keyIndex);
            values.RemoveAt(keyIndex);
        }

        public Value GetValue(Key key)
        {
            if (!keys.Contains(key))
            {
                // A missing key returns the type's default, 0 or null, which looks the same as a
                // stored default.
                return default(Value);
            }
            int keyIndex = keys.IndexOf(key);
            return values[keyIndex];
        }

        public void ChangeValue(Key key, Value value)
        {
            // Missing keys are skipped silently, which is why SaveManager's setters check
            // ContainsKey first.
            if (!keys.Contains(key))
            {
                return;
            }
            int keyIndex = keys.IndexOf(key);
            values[keyIndex] = value;
        }

        public void Clear()
        {
            keys.Clear();
            values.Clear();
        }

        public bool ContainsKey(Key key)
        {
            return keys.Contains(key);
        }

        public int Count()
        {
            return keys.Count;
        }
    }

    public static SaveData _saveData;

    public static byte[] ToBytes(SaveData data)
    {
        using (var stream = new MemoryStream())
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, data);
            return stream.ToArray();
        }
    }

    public static SaveData FromBytes(byte[] data)
    {
        using (var stream = new MemoryStream())
        {
            var formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            // Write leaves the position at the end, so the stream is rewound before Deserialize
            // reads it.
            stream.Write(data, 0, data.Length);
            stream.Seek(0, SeekOrigin.Begin);
            return (SaveData)formatter.Deserialize(stream);
        }
    }

    /// <summary>
    /// Lets a save be read back only as the types that SaveData holds.
    /// </summary>
    public class SaveDataBinder : SerializationBinder
    {
        static readonly Type[] saveTypes = { typeof(SaveData), typeof(MyDictionary<string, string>), typeof(MyDictionary<string, float>),
            typeof(MyDictionary<string, int>), typeof(List<string>), typeof(List<float>), typeof(List<int>), typeof(List<PowerUp>),
            typeof(List<Mission>), typeof(PowerUp), typeof(Mission), typeof(ForgeCraftEnumerations.PowerUpType), typeof(ForgeCraftEnumerations.MissionType) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // A name that doesn't resolve gives null, which is not in the list, so it is rejected
            // as well.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(saveTypes, type) < 0)
            {
                throw new SerializationException("Not a type of the save: " + typeName);
            }
            return type;
        }
    }

    [System.Serializable]
    public class SaveData
    {
        public MyDictionary<string, string> Strings = new MyDictionary<string, string>();
        public MyDictionary<string, float> Floats = new MyDictionary<string, float>();
        public MyDictionary<string, int> Ints = new MyDictionary<string, int>();
        public List<PowerUp> PowerUps = new List<PowerUp>();
        public List<Mission> Missions = new List<Mission>();
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Load();
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("save"))
        {
            // A malformed string throws here from Base64 decoding or deserialization, and
            // _saveData keeps its previous value.
            _saveData = FromBytes(System.Convert.FromBase64String(PlayerPrefs.GetString("save")));
        }
        else
        {
            _saveData = new SaveData();
        }
    }

    /// <summary>
    /// Only the three tables are cleared before saving, and the PowerUps and Missions lists are
    /// kept.
    /// </summary>
    public static void DeleteAll()
    {
        _saveData.Strings.Clear();
        _saveData.Floats.Clear();
        _saveData.Ints.Clear();
        Save();
    }

    /// <summary>
    /// The key is removed from every table that holds it, since one name may exist under several
    /// types, and nothing is stored until Save runs.
    /// </summary>
    public static void DeleteKey(string key)
    {
        if (_saveData.Strings.ContainsKey(key))
        {
            _saveData.Strings.Remove(key);
        }
        if (_saveData.Floats.ContainsKey(key))
        {
            _saveData.Floats.Remove(key);
        }
        if (_saveData.Ints.ContainsKey(key))
        {
            _saveData.Ints.Remove(key);
        }
    }

    public static float GetFloat(string key, float value = 0)
    {
        if (_saveData.Floats.ContainsKey(key))
        {
            return _saveData.Floats.GetValue(key);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// The value argument is returned when the key is absent, e.g. GetInt("RegularGiftTimer") gives
    /// 0 unless that key was set.
    /// </summary>
    public static int GetInt(string key, int value = 0)
    {
        if (_saveData.Ints.ContainsKey(key))
        {
            return _saveData.Ints.GetValue(key);
        }
        else
        {
            return value;
        }
    }

    public static string GetString(string key, string value = null)
    {
        if (_saveData.Strings.ContainsKey(key))
        {
            return _saveData.Strings.GetValue(key);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// Returns true if the key exists in any of the three tables, whatever its type.
    /// </summary>
    public static bool HasKey(string key)
    {
        if (_saveData.Strings.ContainsKey(key))
        {
            return true;
        }
        else if (_saveData.Floats.ContainsKey(key))
        {
            return true;
        }
        else if (_saveData.Ints.ContainsKey(key))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void Save()
    {
        // This is the only write to PlayerPrefs, and PlayerPrefs.Save flushes it to storage.
        PlayerPrefs.SetString("save", System.Convert.ToBase64String(ToBytes(_saveData)));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Setters change memory only, so a new value survives a restart only after Save.
    /// </summary>
    public static void SetFloat(string key, float value)
    {
        if (_saveData.Floats.ContainsKey(key))
        {
            _saveData.Floats.ChangeValue(key, value);
        }
        else
        {
            _saveData.Floats.Add(key, value);
        }
    }

    public static void SetInt(string key, int value)
    {
        if (_saveData.Ints.ContainsKey(key))
        {
            _saveData.Ints.ChangeValue(key, value);
        }
        else
        {
            _saveData.Ints.Add(key, value);
        }
    }

    public static void SetString(string key, string value)
    {
        if (_saveData.Strings.ContainsKey(key))
        {
            _saveData.Strings.ChangeValue(key, value);
        }
        else
        {
            _saveData.Strings.Add(key, value);
        }
    }

}
