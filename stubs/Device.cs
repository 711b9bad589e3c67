// Stand-ins for the phone's native plug-ins: MNPopup (native popups), LocalNotification (scheduled
// local notifications) and NativeGallery (the gallery picker). The phone is not rebuilt: a popup is
// printed and waits for the host to press an action, notifications are kept in a list, and the
// picker waits for the host to answer with a file path.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using UnityEngine;

public class MNPopup
{
    // The popup on screen, if any.
    public static MNPopup current;
    readonly string title, message;
    readonly List<(string title, Action action)> actions = new List<(string, Action)>();
    Action dismissed;

    public MNPopup(string title, string message)
    {
        this.title = title;
        this.message = message;
    }

    public void AddAction(string title, Action action) { actions.Add((title, action)); }

    public void AddDismissListener(Action listener) { dismissed = listener; }

    public void Show()
    {
        current = this;
        Debug.Log("[" + title + "] " + message + " (" + string.Join(" / ", actions.ConvertAll(a => a.title)) + ")");
    }

    // For the host: presses the action with that title.
    public static void Choose(string title)
    {
        MNPopup popup = current;
        Action action = popup?.actions.Find(a => a.title == title).action;
        if (action == null)
        {
            Debug.Log("No popup action: " + title);
            return;
        }
        current = null;
        action();
    }

    public static void Dismiss()
    {
        MNPopup popup = current;
        current = null;
        popup?.dismissed?.Invoke();
    }
}

public static class LocalNotification
{
    public class Action { }

    // For the host: the pending notifications by id.
    public static readonly SortedDictionary<int, (DateTime due, string title, string message)> pending = new();

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 color, bool sound,
        bool vibrate, bool lights, string largeIcon, string data, string channel, Action[] actions)
    {
        pending[id] = (DateTime.Now.AddMilliseconds(delayMs), title, message);
    }

    public static void CancelNotification(int id) { pending.Remove(id); }
}

public static class NativeGallery
{
    public enum Permission { Denied, Granted, ShouldAsk }
    public delegate void MediaPickCallback(string path);

    // For the host: the open picker, answered through Answer.
    public static MediaPickCallback picker;

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title, string mime, int maxSize)
    {
        Debug.Log(title);
        picker = callback;
        return Permission.Granted;
    }

    // A null path cancels the picker.
    public static void Answer(string path)
    {
        MediaPickCallback callback = picker;
        picker = null;
        callback?.Invoke(path);
    }

    public static Texture2D LoadImageAtPath(string path, int maxSize)
    {
        var texture = new Texture2D(2, 2);
        if (!File.Exists(path) || !texture.LoadImage(File.ReadAllBytes(path))) return null;
        float scale = Math.Min(1f, (float)maxSize / Math.Max(texture.width, texture.height));
        if (scale < 1)
        {
            var size = new SKImageInfo(Math.Max(1, (int)(texture.width * scale)), Math.Max(1, (int)(texture.height * scale)));
            texture.Set(texture.bitmap.Resize(size, SKSamplingOptions.Default));
        }
        return texture;
    }
}
