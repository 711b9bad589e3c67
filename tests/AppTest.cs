// Runs the app from the start in a temporary data folder, the way a user runs it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class AppTest : IDisposable
{
    protected readonly string dir = Directory.CreateTempSubdirectory().FullName;
    int photos;

    protected AppTest()
    {
        Application.quitRequested = false;
        MNPopup.current = null;
        NativeGallery.picker = null;
        LocalNotification.pending.Clear();
        Screen.orientation = ScreenOrientation.AutoRotation;
        WebCamTexture.devices = new[] { new WebCamDevice { name = "Back camera" } };
        Application.persistentDataPath = dir;
        LoadSaveGame.loadedData = new Save();
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    // Saves vouchers expiring in that many days from today, each with a photo, before the launch.
    protected void Seed(int[] wallet, int[] bin = null)
    {
        foreach (int days in wallet) LoadSaveGame.loadedData.SavedList.Add(Entry(days));
        foreach (int days in bin ?? new int[0]) LoadSaveGame.loadedData.BinList.Add(Entry(days));
        LoadSaveGame.sortAscending = true;
        new GameObject("Seed").AddComponent<LoadSaveGame>().SaveGame();
    }

    SaveEntry Entry(int days)
    {
        string name = "photo" + photos++;
        File.WriteAllBytes(Photo(name), new Texture2D(4, 4).EncodeToJPG());
        return new SaveEntry { ExpiryDate = DateTime.Today.AddDays(days), FilePath = name };
    }

    protected string Photo(string name) => Path.Combine(dir, name + ".jpg");

    // Starts the app and runs the frame that opens the menu.
    protected void Launch()
    {
        Program.Start(dir);
        Program.Run("frame");
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    protected static string Exp(int days) => "Exp: " + DateTime.Today.AddDays(days).ToString("dd-MMM-yy");

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static string[] Texts(string under = "Content") =>
        SceneManager.ActiveObjects().Where(g => IsUnder(g.transform.parent, under))
            .Select(g => g.GetComponent<Text>()?.text).Where(t => t != null).ToArray();

    static bool IsUnder(Transform t, string name) => t != null && (t.name == name || IsUnder(t.parent, name));

    // The due time of a pending reminder, to the minute.
    protected static DateTime Due(int id)
    {
        DateTime due = LocalNotification.pending[id].due.AddSeconds(30);
        return due.AddTicks(-(due.Ticks % TimeSpan.TicksPerMinute));
    }

    protected static bool IsOn(string toggle) => Find(toggle).GetComponent<Toggle>().isOn;
}
