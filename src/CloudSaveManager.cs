using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class CloudSaveManager : MonoBehaviour
{
    public static CloudSaveManager Instance;
    public SaveManager.SaveData CloudSaveData;

    private int timePlayed;

    public bool cloudSaveLoaded = false;

    public DateTime lastTimeSaved;
    private Texture2D texture;

    string timePlayed_key = "time_played";

    public byte[] ToBytes(SaveManager.SaveData data)
    {
        using (var stream = new MemoryStream())
        {
            BinaryFormatter binFormatter = new BinaryFormatter();
            binFormatter.Serialize(stream, data);
            return stream.ToArray();
        }
    }

    public SaveManager.SaveData FromBytes(byte[] data)
    {
        using (var stream = new MemoryStream())
        {
            BinaryFormatter binFormatter = new BinaryFormatter();
            stream.Write(data, 0, data.Length);
            stream.Seek(0, SeekOrigin.Begin);
            SaveManager.SaveData SaveData = (SaveManager.SaveData) binFormatter.Deserialize(stream);
            return SaveData;
        }
    }

    //load backup
    public void LoadBackup()
    {
    }
}
