/*
 * Offers a cloud backup on a device that has no local progress. Start returns early if either the
 * Gold key or the prestige_load key exists. Otherwise it opens the named saved game with automatic
 * conflict resolution, reads its bytes, turns them into SaveData and shows CloudSavePanel with the
 * time since the save was changed. LoadBackup replaces SaveManager's data with that copy, saves it
 * and reloads the active scene.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using EasyMobile;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CloudSaveManager : MonoBehaviour
{
    public static CloudSaveManager Instance;
    public SaveManager.SaveData CloudSaveData;

    private int timePlayed;

    public bool cloudSaveLoaded = false;

    public DateTime lastTimeSaved;
    private Texture2D texture;

    string timePlayed_key = "time_played";

    public const string SavedGameName = "forgecraft_save";

    private void Awake()
    {
        Instance = this;
    }

    //offer the backup on a device with no game
    private void Start()
    {
        if (SaveManager.HasKey("Gold") || SaveManager.HasKey("prestige_load"))
            return;

        GameServices.SavedGames.OpenWithAutomaticConflictResolution(SavedGameName, (savedGame, error) =>
        {
            // An open or read error skips the offer without any message.
            if (error != null)
                return;
            GameServices.SavedGames.ReadSavedGameData(savedGame, (game, data, readError) =>
            {
                // Empty data means the cloud has nothing to restore.
                if (readError != null || data.Length == 0)
                    return;
                CloudSaveData = FromBytes(data);
                // This needs a CloudSavePanel in the loaded scene.
                FindObjectOfType<CloudSavePanel>().ShowCloudSavePanel(CloudSaveData, DateTime.Now - game.ModificationDate);
            });
        });
    }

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
            // The binder from SaveManager decides which types the stored data maps to.
            binFormatter.Binder = new SaveManager.SaveDataBinder();
            stream.Write(data, 0, data.Length);
            // The stream is rewound after writing so that Deserialize reads from the first byte.
            stream.Seek(0, SeekOrigin.Begin);
            return (SaveManager.SaveData) binFormatter.Deserialize(stream);
        }
    }

    //load backup
    public void LoadBackup()
    {
        // The panel that calls this is shown only from the Start callback, after CloudSaveData has
        // been filled.
        SaveManager._saveData = CloudSaveData;
        SaveManager.Save();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
