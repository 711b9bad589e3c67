/*
 * One spinner for a day, month or year, chosen by dateFormat 1, 2 or 3. All instances share the
 * static ExpiryDay, ExpiryMonth and ExpiryYear, which PhoneCamera reads to build the expiry date.
 * Every frame, Update rebuilds the allowed values with GetData, clamps the index, shows the value
 * and writes it to the matching static. The day range comes from the static month and year, so
 * changing the month in one instance reshapes the day list in another on the next frame. The up
 * and down buttons only move the index, wrapping at both ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DateSelector : MonoBehaviour
{
	/// <summary>
	/// Seeded to today in Start, then overwritten every frame by the instance whose dateFormat
	/// matches.
	/// </summary>
	public static int ExpiryDay;
	public static int ExpiryMonth;
	public static int ExpiryYear;
	public int dateFormat;

    private Text text;
    private List<int> data = new List<int>();
    private DateTime currentDateTime;
    private int index;
    private int lowerLimit;
    private int upperLimit;

    /// <summary>
    /// The selected number, data[index]; for example, index 0 with dateFormat 3 is the current
    /// year.
    /// </summary>
    public int value { 
        get { return data[index]; }
    }
    void Start()
    {
        text = transform.Find("Text").GetComponent<Text>();
        transform.Find("DownButton").GetComponent<Button>().onClick.AddListener(OnDownClick);
        transform.Find("UpButton").GetComponent<Button>().onClick.AddListener(OnUpClick);

        currentDateTime = DateTime.Now;
        ExpiryDay = DateTime.Now.Day;
        ExpiryMonth = DateTime.Now.Month;
        ExpiryYear = DateTime.Now.Year;

        switch (dateFormat)
        {
            case 1:
                // Lists are zero-based over 1..N, so today's day 15 sits at index 14.
                index = DateTime.Now.Day -1;
                break;
            case 2:
                index = DateTime.Now.Month -1;
                break;
            case 3:
                // The year list starts at the current year, so index 0 selects this year.
                index = 0;
                break;
            default:
                Debug.Log("Date format not specified");
                index = 0;
                break;
        }
        GetData();
    }

    void Update()
    {
        GetData();
        // Keeps the day valid when the month shrinks: index 30 (the 31st) in February 2024 gives
        // upperLimit 29, so index becomes 28, the 29th.
        if (index > upperLimit - 1)
        {
            index = upperLimit - 1;
        }
        if (dateFormat == 2)
        {
            text.text = ConvertMonth(index);
        }
        else
        {
            text.text = value.ToString();
        }
        UpdateStaticValue(dateFormat, value);
    }

    private void UpdateStaticValue(int format, int value)
    {
        switch (format)
        {
            case 1:
                ExpiryDay = value;
                break;
            case 2:
                ExpiryMonth = value;
                break;
            case 3:
                ExpiryYear = value;
                break;
            default:
                Debug.Log("Date format not specified");
                break;
        }
    }

    private string ConvertMonth(int monthIndex)
    {
        string[] MonthName = {    "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep",
        "Oct", "Nov", "Dec" };

        return MonthName[monthIndex];
    }

    private void GetData()
    {
        data.Clear();
        switch (dateFormat)
        {
            case 1:
                lowerLimit = 1;
                // Uses the statics written by the month and year selectors, so February of a leap
                // year gives 29.
                upperLimit = DateTime.DaysInMonth(ExpiryYear, ExpiryMonth);
                break;
            case 2:
                lowerLimit = 1;
                upperLimit = 12;
                break;
            case 3:
                lowerLimit = currentDateTime.Year;
                // Eleven years can be picked: the current year through the current year plus 10.
                upperLimit = currentDateTime.Year + 10;
                break;
            default:
                Debug.Log("Date format not specified");
                return;
        }
        for (int i = lowerLimit; i <= upperLimit; i++){
            data.Add(i);
        }
    }

    private void OnDownClick()
    {
        // Wraps from the first value to the last; the up button wraps the other way.
        if (index == 0)
        {
            index = data.Count - 1;
        }
        else
        {
            index--;
        }
    }

    private void OnUpClick()
    {
        if (index + 1 >= data.Count)
        {
            index = 0;
        }
        else
        {
            index++;
        }
    }
}
