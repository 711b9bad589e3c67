/*
 * Rebuilds a scrollable list of voucher rows from either the bin or the saved list in
 * LoadSaveGame.loadedData, chosen by listName. Each refresh returns every child of contentPanel to
 * its pool and clears the heading flags. It then adds, for each entry, at most one new heading for
 * its expiry range followed by its row. Row actions call back into the transfer and delete
 * methods, which change the data, save it and refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollList : MonoBehaviour
{
    //int listName >> 0 = Deleted, 1 = WhatEver
    public int listName;
    public List<SaveEntry> saveList;
    public Transform contentPanel;
    public SimpleObjectPool voucherObjectPool;
    public SimpleObjectPool dividerObjectPool;
    public LoadSaveGame LoadSaveGame;

    /// <summary>
    /// Set once in Start, so ranges are measured from the day the list started.
    /// </summary>
    DateTime todayDate;
    bool expiredFlag;
    bool thisWeekFlag;
    bool oneWeekLaterFlag;
    bool oneMonthLaterFlag;
    bool halfYearLaterFlag;
    bool longWayFlag;

    // Start is called before the first frame update
    void Start()
    {
        todayDate = DateTime.Today;
        // Overrides any Inspector value, so the list always opens on the saved list.
        listName = 1;
        ResetFlag();
        RefreshDisplay();
    }

    void ResetFlag()
    {
        expiredFlag = false;
        thisWeekFlag = false;
        oneWeekLaterFlag = false;
        oneMonthLaterFlag = false;
        halfYearLaterFlag = false;
        longWayFlag = false;
    }

    public void RefreshDisplay()
    {
        // Flags must be cleared before rebuilding, or headings shown last time would be skipped.
        ResetFlag();
        RemoveAllButtons();
        AddButtons();
    }

    void GetList()
    {
        switch (listName)
        {
            case 0:
                saveList = LoadSaveGame.loadedData.BinList;
                break;
            case 1:
                saveList = LoadSaveGame.loadedData.SavedList;
                break;
            // Any other value logs an error and keeps the previous saveList.
            default:
                Debug.LogError("List is not defined");
                break;
        }
    }

    private void AddButtons()
    {
        GetList();

        for (int i = 0; i < saveList.Count; i++)
        {
            SaveEntry entry = saveList[i];
            AddDivider(entry.ExpiryDate);
            CreateButton(entry);
        }
    }

    private void CreateButton(SaveEntry _saveEntry)
    {
        GameObject t_button = voucherObjectPool.GetObject();

        // SetParent appends the object as the last child, so rows and headings show in call order.
        // The scale is copied from the panel.
        t_button.transform.SetParent(contentPanel);
        t_button.transform.localScale = contentPanel.transform.localScale;

        VoucherButton t_voucherButton = t_button.GetComponent<VoucherButton>();
        t_voucherButton.SetUp(listName, _saveEntry, this);
    }

    void AddDivider(DateTime _expiryDate)
    {
        // For example, an expiry 10 days ahead gives Days 10, which fails the > 30 test and passes
        // >= 7, giving "What are you waiting for?". An expiry 3 days ago gives -3 and the expired
        // heading.
        TimeSpan difference = _expiryDate - todayDate;
        if (difference.Days > 365)
        {
            // Each heading is created only for the first entry in its range during a refresh.
            if (!longWayFlag)
            {
                longWayFlag = true;
                CreateDivider("Long way to go");
            }
        }
        else if (difference.Days > 180)
        {
            if (!halfYearLaterFlag)
            {
                halfYearLaterFlag = true;
                CreateDivider("Use them when have chance");
            }
        }
        else if (difference.Days > 30)
        {
            if (!oneMonthLaterFlag)
            {
                oneMonthLaterFlag = true;
                CreateDivider("Start planning to use them");
            }
        }
        else if (difference.Days >= 7)
        {
            if (!oneWeekLaterFlag)
            {
                oneWeekLaterFlag = true;
                CreateDivider("What are you waiting for?");
            }
        }
        else if (difference.Days >= 0)
        {
            if (!thisWeekFlag)
            {
                thisWeekFlag = true;
                CreateDivider("Use them now!");
            }
        }
        else if (difference.Days < 0)
        {
            if (!expiredFlag)
            {
                expiredFlag = true;
                if(listName == 0)
                {
                    CreateDivider("Oops.. Expired (auto-delete after 7 days)");
                }
                else
                {
                    CreateDivider("Oops.. Expired (auto-delete after 3 days)");
                }
            }
        }
    }

    void CreateDivider(string _myText)
    {
        GameObject t_divider = dividerObjectPool.GetObject();

        t_divider.transform.SetParent(contentPanel);
        t_divider.transform.localScale = contentPanel.transform.localScale;

        Divider t_dividerText = t_divider.GetComponent<Divider>();
        t_dividerText.SetUp(_myText, this);
    }

    public void TransferToBin(SaveEntry _saveEntry)
    {
        // Remove, insert, then save, so the change is written before the display is rebuilt from
        // the same data.
        LoadSaveGame.RemoveSaveEntry(_saveEntry);
        LoadSaveGame.InsertBinEntry(_saveEntry);
        LoadSaveGame.SaveGame();

        RefreshDisplay();
    }

    public void TransferToWallet(SaveEntry _saveEntry)
    {
        // deleteFile is false because the restored entry still points at its image.
        LoadSaveGame.RemoveBinEntry(_saveEntry, deleteFile: false);
        LoadSaveGame.InsertSaveEntry(_saveEntry);
        LoadSaveGame.SaveGame();

        RefreshDisplay();
    }

    public void DeleteFromBin(SaveEntry _saveEntry)
    {
        // Only this path passes deleteFile: true, and the entry is not reinserted anywhere.
        LoadSaveGame.RemoveBinEntry(_saveEntry, deleteFile: true);
        LoadSaveGame.SaveGame();

        RefreshDisplay();
    }

    private void RemoveAllButtons()
    {
        // Always takes child 0. The loop ends because ReturnObject either reparents the object
        // under the pool or destroys it, and each removes it from contentPanel.
        while (contentPanel.childCount > 0)
        {
            GameObject t_toRemove = contentPanel.GetChild(0).gameObject;
            PooledObject o_pooled = t_toRemove.GetComponent<PooledObject>();

            // Anything not owned by the voucher pool goes to the divider pool, which destroys
            // objects it does not own.
            if (o_pooled.pool == voucherObjectPool)
                voucherObjectPool.ReturnObject(t_toRemove);
            else
                dividerObjectPool.ReturnObject(t_toRemove);
        }
    }
}
