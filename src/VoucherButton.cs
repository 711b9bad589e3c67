/*
 * Sets up one pooled row for a SaveEntry: it shows the expiry date, loads the entry's JPG from
 * persistentDataPath as the thumbnail, and wires the delete button according to the list.
 * Confirmation popups then call back into ScrollList, which moves or deletes the entry, saves and
 * rebuilds every row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;

public class VoucherButton : MonoBehaviour
{
    public Text expiryDate;
    public Image voucherImage;
    public Button deleteButton;
    public Button restoreButton;
    /// <summary>
    /// Captured in SetUp and used by all three popup actions.
    /// </summary>
    SaveEntry entry;
    ScrollList scrollList;
    /// <summary>
    /// The sprite this row currently shows, kept so that a reused row can free it.
    /// </summary>
    Sprite loadedSprite;

    public void SetUp(int _listName, SaveEntry _saveEntry, ScrollList _scrollList)
    {
        entry = _saveEntry;
        // Two-digit day, abbreviated month name and two-digit year; the month name follows the
        // current culture.
        expiryDate.text = "Exp: " + _saveEntry.ExpiryDate.ToString("dd-MMM-yy");
        StartCoroutine(LoadImage(_saveEntry.FilePath + ".jpg"));
        scrollList = _scrollList;

        // Rows come from a pool and are set up again on reuse, so old listeners are cleared;
        // otherwise one click would fire both alerts.
        deleteButton.onClick.RemoveAllListeners();
        if (_listName == 0) //if this is from DeletedList
        {
            deleteButton.onClick.AddListener(ShowDeleteAlert);
            restoreButton.gameObject.SetActive(true);
        }
        else //if this is from mainList
        {
            deleteButton.onClick.AddListener(ShowTransferAlert);
            restoreButton.gameObject.SetActive(false);
        }
    }

    IEnumerator LoadImage(string fileName)
    {
        // The read and decode are synchronous and come before any yield, so the image is in place
        // by the time StartCoroutine returns.
        byte[] byteArray = File.ReadAllBytes(Application.persistentDataPath + "/" + fileName);
        Texture2D texture = new Texture2D(8, 8); //This width and height will be automatically replaced by the size of the image that will be Loaded!
        texture.LoadImage(byteArray);

        // No pixels-per-unit argument is given, so Unity's default of 100 applies, and the pivot
        // is bottom-left.
        Sprite s = Sprite.Create(
        texture,
        new Rect(0, 0, texture.width, texture.height),
        new Vector2(0.0f, 0.0f));

        // Frees the texture and sprite that this pooled button showed before.
        if (loadedSprite != null)
        {
            Destroy(loadedSprite.texture);
            Destroy(loadedSprite);
        }
        loadedSprite = s;
        voucherImage.sprite = s;
        voucherImage.preserveAspect = true;

        yield return null;
    }

    /// <summary>
    /// Public, unlike the other two alerts, which are reached only through the listener SetUp adds
    /// to deleteButton.
    /// </summary>
    public void ShowRestoreAlert()
    { 
        MNPopup myPopup = new MNPopup("Move back to Wallet", "Do you want to move the voucher to your wallet?");
        myPopup.AddAction("Move to Wallet", () => { OnRestore(); });
        myPopup.AddAction("Cancel", (delegate ()
        {
            Debug.Log("action 2 action callback");
        }));
        myPopup.AddDismissListener(delegate ()
        {
            Debug.Log("dismiss listener");
        });
        myPopup.Show();
    }

    void ShowTransferAlert()
    {
        MNPopup myPopup = new MNPopup("Move to Bin", "Do you want to move the voucher to bin?");
        myPopup.AddAction("Move to Bin", () => { OnTransfer(); });
        // Cancel and dismiss only log, and nothing changes.
        myPopup.AddAction("Cancel", (delegate ()
        {
            Debug.Log("action 2 action callback");
        }));
        myPopup.AddDismissListener(delegate ()
        {
            Debug.Log("dismiss listener");
        });
        myPopup.Show();
    }

    void ShowDeleteAlert()
    {
        MNPopup myPopup = new MNPopup("Deleting", "Are you sure (delete cannot be undo)?");
        myPopup.AddAction("Delete", () => { OnDelete(); });
        myPopup.AddAction("Cancel", (delegate ()
        {
            Debug.Log("action 2 action callback");
        }));
        myPopup.AddDismissListener(delegate ()
        {
            Debug.Log("dismiss listener");
        });
        myPopup.Show();
    }

    void OnRestore()
    {
        scrollList.TransferToWallet(entry);
    }

    void OnTransfer()
    {
        scrollList.TransferToBin(entry);
    }

    void OnDelete()
    {
        scrollList.DeleteFromBin(entry);
    }
}
