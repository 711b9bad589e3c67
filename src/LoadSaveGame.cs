/*
 * Keeps all voucher data in the static loadedData, a Save holding an active SavedList and a
 * BinList. Start loads it from gamesave.dat in persistentDataPath, and SaveGame writes the whole
 * object back. Callers change entries in memory and must call SaveGame to keep the changes;
 * SaveGame first sorts both lists by expiry date in the direction set by sortAscending. Each
 * entry's photo lies beside the save as FilePath plus ".jpg". RemoveBinEntry, when asked, and
 * AutoDelete also delete that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class LoadSaveGame : MonoBehaviour
{
    public static Save loadedData;
    /// <summary>
    /// Reset to true on every Start, so a descending order lasts only until this component starts
    /// again.
    /// </summary>
    public static bool sortAscending;
    private DateTime todayDate;

    void Start()
    {
        todayDate = DateTime.Today;
        LoadGame();
        sortAscending = true;
    }

	public void InsertSaveEntry(SaveEntry _entryToAdd){
        loadedData.SavedList.Add(_entryToAdd);
    }

    public void RemoveSaveEntry(SaveEntry _entryToRemove)
    {
        for (int i = loadedData.SavedList.Count - 1; i >= 0; i--)
        {
            // Matches by reference, so only the exact object passed is removed, not an equal copy;
            // looping backward keeps the indexes valid during RemoveAt.
            if (loadedData.SavedList[i] == _entryToRemove)
            {
                loadedData.SavedList.RemoveAt(i);
            }
        }
    }

    public void InsertBinEntry(SaveEntry _entryToAdd){
        loadedData.BinList.Add(_entryToAdd);
    }

    public void RemoveBinEntry(SaveEntry _entryToRemove, bool deleteFile)
    {
        for (int i = loadedData.BinList.Count - 1; i >= 0; i--)
        {
            if (loadedData.BinList[i] == _entryToRemove)
            {
                if (deleteFile)
                {
                    // Without deleteFile, the entry leaves the bin but its photo stays on disk.
                    File.Delete(Application.persistentDataPath + "/" + _entryToRemove.FilePath +".jpg");    
                }
                loadedData.BinList.RemoveAt(i);
            }
        }
    }

    public void SaveGame()
    {
        //Sort before saving
        loadedData.SavedList = SortSavedList(loadedData.SavedList);
        loadedData.BinList = SortSavedList(loadedData.BinList);

        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any earlier save completely.
        FileStream file = File.Create(Application.persistentDataPath + "/gamesave.dat");
        bf.Serialize(file, loadedData);
        file.Close();
        print(loadedData.SavedList.Count);
        Debug.Log("Game Saved");
    }

    public void LoadGame()
    {
        if (File.Exists(Application.persistentDataPath + "/gamesave.dat"))
        {
            Debug.Log("Load from previous save state");
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/gamesave.dat", FileMode.Open);
            // Replaces loadedData, so unsaved in-memory changes are lost.
            loadedData = (Save)bf.Deserialize(file);
            file.Close();
        }
        else
        {
            Debug.Log("No previous save state exists");
            loadedData = new Save();
        }

    }

    private List<SaveEntry> SortSavedList(List<SaveEntry> listToSort){
        if(sortAscending){
            // List.Sort works in place, so the returned list is the same instance that was passed
            // in.
            listToSort.Sort((x,y) => DateTime.Compare(x.ExpiryDate, y.ExpiryDate));
        }else{
            listToSort.Sort((x,y) => DateTime.Compare(y.ExpiryDate, x.ExpiryDate));
        }
        return listToSort;
    }

    public void AutoDelete(int saveDaysLimit, int binDaysLimit)
    {
        Debug.Log("Running auto delete..");
        for (int i = loadedData.SavedList.Count - 1; i >= 0; i--)
        {
            TimeSpan _Diff = loadedData.SavedList[i].ExpiryDate - todayDate;
            // Expiry dates and todayDate are both at midnight, so _Diff.Days counts whole days and
            // turns negative once the date has passed. With saveDaysLimit 3, a voucher that
            // expired 4 days ago gives -4 < -3 and is removed; one that expired 3 days ago stays.
            if (_Diff.Days < -saveDaysLimit)
            {
                File.Delete(Application.persistentDataPath + "/" + loadedData.SavedList[i].FilePath + ".jpg");
                loadedData.SavedList.RemoveAt(i);
            }
        }
        for (int i = loadedData.BinList.Count - 1; i >= 0; i--)
        {
            // Bin entries are judged by their expiry date too, not by when they were binned.
            TimeSpan _Diff = loadedData.BinList[i].ExpiryDate - todayDate;
            if (_Diff.Days < -binDaysLimit)
            {
                File.Delete(Application.persistentDataPath + "/" + loadedData.BinList[i].FilePath + ".jpg");
                loadedData.BinList.RemoveAt(i);
            }
        }
    }
}
