/*
 * Shows a live back-camera feed on a RawImage, lets the user freeze it, and saves the voucher.
 * SaveVoucher builds the expiry date from DateSelector's statics and picks an unused file name. It
 * then hides the save panel and starts a coroutine that captures the screen to a JPG. Finally it
 * records a SaveEntry through LoadSaveGame, saves, and loads the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhoneCamera : MonoBehaviour
{
	public GameObject savePanel;
	public LoadSaveGame LoadSaveGame;
    /// <summary>
    /// Static, so it survives scene reloads; that is why Start resets it first.
    /// </summary>
    private static bool freezed = false;
    private bool camAvailable;
    private bool camPlaying;
    private WebCamTexture backCam;
    public RawImage background;
    public AspectRatioFitter fit;
    void Start()
    {
        freezed = false;
        WebCamDevice[] devices = WebCamTexture.devices;

        if (devices.Length == 0)
        {
            Debug.Log("No camera detected");
            camAvailable = false;
            return;
        }

        for (int i = 0; i < devices.Length; i++)
        {

            // In the editor, the first device is used whichever way it faces.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                backCam = new WebCamTexture(devices[i].name, Screen.width, Screen.height);
                Debug.Log("Dev Env (Desktop camera): " + devices[i].name);
                break;
            }

            if (!devices[i].isFrontFacing)
            {
                backCam = new WebCamTexture(devices[i].name, Screen.width, Screen.height);
                Debug.Log("Back camera found: " + devices[i].name);
                break;
            }
        }

        // Only front cameras were found; camAvailable stays false, so Update does nothing.
        if (backCam == null)
        {
            Debug.Log("This device does not have back camera");
            return;
        }
        backCam.Play();
        camPlaying = true;
        background.texture = backCam;
        camAvailable = true;
    }

    private void Update()
    {
        if (!camAvailable)
        {
            return;
        }

        // Pause and Play are issued only when freezed changes, tracked through camPlaying; the
        // aspect ratio updates only in frames with no change.
        if (freezed && camPlaying)
        {
            backCam.Pause();
            camPlaying = false;
        }
        else if (!freezed && !camPlaying)
        {
            camPlaying = true;
            backCam.Play();
        }
        else
        {
            // Height over width, for example 720 / 1280 = 0.5625.
            float ratio = (float)backCam.height / backCam.width;
            fit.aspectRatio = ratio;
        }
    }

    void OnDestroy()
    {
        if (backCam != null)
        {
            backCam.Stop();
        }
    }

    public void SaveVoucher()
    {
        // The day comes from DateSelector, which keeps it within the selected month.
        DateTime _Date = new DateTime(DateSelector.ExpiryYear, DateSelector.ExpiryMonth, DateSelector.ExpiryDay); //YYYY,MM,DD ;
        string _fileName = GenerateFileName(_Date);
        // Hidden first so it is not drawn in the frame that the coroutine captures.
        savePanel.SetActive(false);
        StartCoroutine(SavePhoto(_fileName));   //Save background texture
        SaveEntry voucher = new SaveEntry
        {
            ExpiryDate = _Date,
            FilePath = _fileName
        };

        LoadSaveGame.InsertSaveEntry(voucher);
        LoadSaveGame.SaveGame();

        SceneManager.LoadScene("menu");

    }

	public void ToggleFreezed(){
		freezed = !freezed; 
		if(freezed){
			Debug.Log("camera freezed");
		}else{
			Debug.Log("camera unfreezed");
		}
	}

    private string GenerateFileName(DateTime _Date){
        bool isFilePresent;
        string filename;
        do
        {
            // Range(int, int) excludes the maximum, so the suffix runs from 1000 to 9998.
            int randomInt = UnityEngine.Random.Range(1000, 9999);
            // Month and day are not zero-padded: 5 Jan 2025 with 4321 gives "2025154321". The loop
            // repeats until no JPG of that name exists.
            filename = _Date.Year.ToString() + _Date.Month.ToString() + _Date.Day.ToString() + randomInt;

            isFilePresent = File.Exists(Application.persistentDataPath + "/" + filename + ".jpg");
        } while (isFilePresent);
        //Generate random filename prefixed with date.
        return filename;
    }
    IEnumerator SavePhoto(string fileName)
    {
        Debug.Log("Saving photo of voucher");
        // ReadPixels reads the current render target, so waiting for the end of the frame captures
        // the finished screen, camera image included.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D photo = new Texture2D(width, height, TextureFormat.RGB24, false);
        photo.ReadPixels(new Rect(0, 0, width, height), 0, 0, false); 
        photo.Apply();

        // Encode texture into JPG
        byte[] bytes = photo.EncodeToJPG();
        File.WriteAllBytes(Application.persistentDataPath + "/" + fileName + ".jpg", bytes);
        // Frees the temporary texture once the JPG is written.
        Destroy(photo);

    }
}
