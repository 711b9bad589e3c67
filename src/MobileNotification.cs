/*
 * Turns the expiry dates of saved vouchers into local reminder notifications. Start loads three
 * settings from PlayerPrefs: days in advance, interval in days and hour of day. AddNotifications
 * then builds a list of delays from now through CalculateSchedule and CreateReminder, and sends
 * one notification per delay with IDs numbered from 1. It reads LoadSaveGame.loadedData, so that
 * must already be loaded. The Set methods only store new values; AddNotifications must run again
 * for them to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MobileNotification : MonoBehaviour
{
    /// <summary>
    /// Days before expiry at which reminders begin; defaults to 7.
    /// </summary>
    public int notifyAdvance;
    public int notifyInterval; 
    /// <summary>
    /// Hour added to midnight at which reminders fire; the default 9 means 09:00.
    /// </summary>
    public int notifyTime;

    private DateTime todayDate;
    /// <summary>
    /// Delays of 365 days or more are not sent.
    /// </summary>
    private TimeSpan notifyLimit;
    /// <summary>
    /// Holds delays measured from the moment of calculation, not absolute times.
    /// </summary>
    private List<TimeSpan> schedule = new List<TimeSpan>();

    void Start()
    {
        todayDate = DateTime.Today;
        notifyLimit = TimeSpan.FromDays(365);
        notifyAdvance = LoadPrefs("advance",7);
        notifyInterval = LoadPrefs("interval",1);
        notifyTime = LoadPrefs("time",9);

        AddNotifications();
    }

    public void SetToggleValue(){
        // The toggle objects must be named with the setting value appended, such as
        // "advanceToggle7", and must be active, since GameObject.Find only finds active objects.
        string advanceName = "advanceToggle" + notifyAdvance;
        string intervalName = "intervalToggle" + notifyInterval;
        string timeName = "timeToggle" + notifyTime;
        GameObject advanceToggleValue = GameObject.Find(advanceName);
        GameObject intervalToggleValue = GameObject.Find(intervalName);
        GameObject timeToggleValue = GameObject.Find(timeName);

        advanceToggleValue.GetComponent<Toggle>().isOn = true;
        intervalToggleValue.GetComponent<Toggle>().isOn = true;
        timeToggleValue.GetComponent<Toggle>().isOn = true;

    }
    
    public void AddNotifications()
    {
        schedule.Clear();
        CalculateSchedule();
        //Refresh current Notifications schedule

        Debug.Log("----- Add notifications...");
        for (int i = 0; i < schedule.Count; i++)
        {
            // Clears anything pending under this ID before reusing it.
            LocalNotification.CancelNotification(i + 1);

            // A result above 0 means the delay is under notifyLimit; a skipped delay still uses up
            // its ID.
            if (TimeSpan.Compare(notifyLimit, schedule[i]) > 0)
            {
                //Add notification to schedule if time is shorter than limit
                Debug.Log("Added for " + schedule[i] + " later");
                LocalNotification.SendNotification(i + 1,
                (long)schedule[i].TotalMilliseconds,
                "Reminder", "You have a voucher expiring! Use it now!",
                new Color32(0xff, 0x44, 0x44, 255), true, true, true, string.Empty, null, "default", new LocalNotification.Action[0]);
            }
        }
        // Cancels the IDs past this schedule that a longer one sent before, in this run or an earlier one.
        for (int i = schedule.Count + 1; i <= PlayerPrefs.GetInt("notifyCount"); i++)
        {
            LocalNotification.CancelNotification(i);
        }
        PlayerPrefs.SetInt("notifyCount", schedule.Count);
        PlayerPrefs.Save();

    }

    private void CalculateSchedule(){
        Debug.Log("----- Calculating schedule..");
        List<DateTime> dateList = new List<DateTime>();

        for (int i = 0; i < LoadSaveGame.loadedData.SavedList.Count; i++)
        {
            dateList.Add(LoadSaveGame.loadedData.SavedList[i].ExpiryDate);
        }

        // Vouchers that expire on the same day share one set of reminders.
        dateList = dateList.Distinct().ToList();
        //Eliminates duplicates

        for (int i = 0; i < dateList.Count; i++)
        {
            DateTime startDate;
            DateTime end = dateList[i];
            startDate = end.AddDays(-notifyAdvance);
            // Moves the start up to today, so a voucher already inside the advance window still
            // gets reminders from today on.
            if (DateTime.Compare(startDate, todayDate) < 0)
            {
                startDate = todayDate;
            }
            Debug.Log("Scheduling for: " + end);
            CreateReminder(startDate, end);
            //Start scheduling reminder, from start date to end date, based on advance, skip every Xdays
        }
        schedule = schedule.Distinct().ToList();
    }

    private void CreateReminder(DateTime _startDate, DateTime _endDate)
    {
        // Pushing the end one day later makes the loop include the expiry day itself at
        // notifyTime. For expiry on the 10th, with advance 7, interval 1, time 9 and today the
        // 1st: reminders run from the 3rd through the 10th at 09:00, 8 in all.
        DateTime tempEnd = _endDate.AddDays(1);
        DateTime tempDate = _startDate + TimeSpan.FromHours(notifyTime);
        TimeSpan timeToNotify = TimeSpan.Zero;

        print("  tempDate "+tempDate);
        print("  tempEnd "+tempEnd);
        
        while (DateTime.Compare(tempDate, tempEnd) <= 0)
        {
            print("     tempDate "+tempDate);
            print("     DateTime.Now "+DateTime.Now);
  
            // Slots already past are dropped, such as today's 09:00 slot when it is already noon.
            if (DateTime.Compare(tempDate, DateTime.Now) > 0)
            {
                timeToNotify = tempDate - DateTime.Now;
                schedule.Add(timeToNotify);
                //Schedule notification
            }
            tempDate = tempDate.AddDays(notifyInterval);
            //Skip to next day based on interval
        }
    }

    /// <summary>
    /// On the first read it stores the default, so later reads find a saved value.
    /// </summary>
    private int LoadPrefs(string key, int defaultValue){
        int value;
        if (!PlayerPrefs.HasKey(key))
        {
            value = defaultValue;
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }
        else
        {
            value = PlayerPrefs.GetInt(key);
        }
        return value;
    }

    private void PrintList(){
        foreach (TimeSpan item in schedule)
        {
            Debug.Log(item);
        }
    }

    public void SetAdvance(int value){
        notifyAdvance = value;
        PlayerPrefs.SetInt("advance", value);
        PlayerPrefs.Save();
    }

    public void SetInterval(int value){
        notifyInterval = value;
        PlayerPrefs.SetInt("interval", value);
        PlayerPrefs.Save();
    }

    public void SetTime(int value){
        notifyTime = value;
        PlayerPrefs.SetInt("time", value);
        PlayerPrefs.Save();
    }

}
