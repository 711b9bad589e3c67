/*
 * Serializable save data: wallet and bin lists of entries, each an expiry date plus an image file
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Save
{
    public List<SaveEntry> SavedList = new List<SaveEntry>();
    public List<SaveEntry> BinList = new List<SaveEntry>();
}


[Serializable]
public class SaveEntry
{
    public DateTime ExpiryDate;
    public string FilePath;
}
