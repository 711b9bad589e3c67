/*
 * Lets the user pick a PNG from the gallery as the on-screen background, then saves a full-screen
 * JPG capture under persistentDataPath and records it with an expiry date through LoadSaveGame
 * before loading the menu scene. Start opens the picker, and savePanel appears once that request
 * returns. SaveVoucher hides the panel so the end-of-frame capture leaves it out.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class PhoneGallery : MonoBehaviour
{
    /// <summary>
    /// Static, so the flag is shared by every PhoneGallery and outlives scene loads.
    /// </summary>
    static bool freezed = false;
    private bool camPlaying = false;
    public GameObject savePanel;
    public LoadSaveGame LoadSaveGame;

    bool camAvailable;
    WebCamTexture backCam;
    public Image background;
    public AspectRatioFitter fit;

    // Start is called before the first frame update
    void Start()
    {
        PickImage(512);
    }

    public void SaveVoucher()
    {
        // Builds the expiry date from DateSelector's values; the DateTime constructor throws if
        // they do not form a valid date.
        DateTime currentDate = new DateTime(DateSelector.ExpiryYear, DateSelector.ExpiryMonth, DateSelector.ExpiryDay);
        string fileName = GenerateFileName(currentDate);

        savePanel.SetActive(false);
        StartCoroutine(SavePhoto(fileName));

        // FilePath holds the name without extension, and readers append ".jpg" themselves.
        SaveEntry entry = new SaveEntry { ExpiryDate = currentDate, FilePath = fileName };
        LoadSaveGame.InsertSaveEntry(entry);
        LoadSaveGame.SaveGame();

        SceneManager.LoadScene("menu");
    }

    public void ToggleFreezed()
    {
        freezed = !freezed;

        if (freezed)
            Debug.Log("camera freezed");
        else
            Debug.Log("camera unfreezed");
    }

    string GenerateFileName(DateTime _Date)
    {
        bool fileExists;

        string t_filename;
        do
        {
            // The int overload excludes the upper bound, so the suffix runs from 1000 to 9998.
            int t_random = UnityEngine.Random.Range(1000, 9999);
            // Year, month and day are joined without padding and then followed by the suffix. The
            // loop retries with a new suffix until no JPG of that name exists.
            t_filename = _Date.Year.ToString() + _Date.Month.ToString() + _Date.Day.ToString() + t_random;
            fileExists = File.Exists(Application.persistentDataPath + "/" + t_filename + ".jpg");
        } while (fileExists);

        return t_filename;
    }

    IEnumerator SavePhoto(string fileName)
    {
        Debug.Log("Saving photo of voucher");
        // Waits until rendering finishes so that ReadPixels copies the completed frame from the
        // screen.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        Texture2D photo = new Texture2D(width, height, TextureFormat.RGB24, false);
        photo.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        photo.Apply();

        byte[] bytes = photo.EncodeToJPG();
        File.WriteAllBytes(Application.persistentDataPath + "/" + fileName + ".jpg", bytes);

        Destroy(photo);
    }

    private void PickImage(int maxSize)
    {
        NativeGallery.Permission permission = NativeGallery.GetImageFromGallery((path) =>
        {
            Debug.Log("Image path: " + path);
            // The callback only builds a sprite when a path came back.
            if (path != null)
            {
                // Create Texture from selected image
                Texture2D texture = NativeGallery.LoadImageAtPath(path, maxSize);
                if (texture == null)
                {
                    Debug.Log("Couldn't load texture from " + path);
                    return;
                }

                // Create Sprite from Texture2D
                Sprite sprite = Sprite.Create(
                    texture,
                    new Rect(0.0f, 0.0f, texture.width, texture.height),
                    new Vector2(0.0f, 0.0f),
                    1.0f);

                // The sprite uses a bottom-left pivot and one pixel per unit, and preserveAspect
                // keeps the picked image's proportions.
                background.sprite = sprite;
                background.preserveAspect = true;
            }
        }, "Select a PNG image", "image/png", maxSize);

        Debug.Log("Permission result: " + permission);
        // Runs after the picker call returns, whatever the permission result.
        savePanel.SetActive(true);
    }
}
