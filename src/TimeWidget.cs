/*
 * Displays the device's local time as a 12-hour clock with AM or PM, along with a localized
 * weekday and month name and the day number. While the widget is enabled a coroutine updates all
 * four fields at once and then every 10 seconds; disabling stops it, and enabling again starts a
 * fresh loop that refreshes right away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class TimeWidget : MonoBehaviour
{
    [SerializeField] private Localize _dayOfWeekName;
    [SerializeField] private Localize _monthName;
    [SerializeField] private TextMeshProUGUI _dayNumber;
    [SerializeField] private TextMeshProUGUI _hour;

    private string _am = " AM";
    private string _pm = " PM";
    
    /// <summary>
    /// A single WaitForSeconds is reused on every pass of the loop instead of being created on each
    /// one.
    /// </summary>
    private WaitForSeconds _refreshInterval = new WaitForSeconds(10);

    private void OnEnable()
    {
        StartCoroutine(RefreshTime());
    }
    
    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator RefreshTime()
    {
        while (true)
        {
            UpdateTime();
            yield return _refreshInterval;
        }
    }

    private void UpdateTime()
    {
        UpdateHour();
        UpdateDayOfWeek();
        UpdateDayOfMonth();
        UpdateMonthName();
    }

    private void UpdateHour()
    {
        int minutes = DateTime.Now.Minute;
        // Hours 0 and 12 both display as 12, e.g. 00:30 shows "12:30 AM" and 13:05 shows "01:05
        // PM".
        int hour = DateTime.Now.Hour % 12;
        if (hour == 0)
        {
            hour = 12;
        }
        _hour.text = $"{hour:00}:{minutes:00}";
        // Uses the 24-hour value, because the 12-hour one above can no longer tell morning from
        // afternoon.
        if (DateTime.Now.Hour >= 12)
        {
            _hour.text += _pm;
        }
        else
        {
            _hour.text += _am;
        }
    }

    private void UpdateDayOfWeek()
    {
        // Stores a translation key rather than text, so Localize shows the weekday in the current
        // language.
        string dayOfWeek = TranslationKeys.GetDayOfWeekName(DateTime.Now.DayOfWeek);
        _dayOfWeekName.Term = dayOfWeek;
    }

    private void UpdateDayOfMonth()
    {
        _dayNumber.text = DateTime.Now.Day.ToString();
    }

    private void UpdateMonthName()
    {
        string monthName = TranslationKeys.GetMonthName(DateTime.Now.Month);
        _monthName.Term = monthName;
    }
}
