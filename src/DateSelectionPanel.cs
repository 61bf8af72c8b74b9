/*
 * Builds three snap scrollers for year, month and day, and records the item each one reports as
 * selected. Awake fills the year and day lists and wires the scrollers, so SetData, which moves
 * all three to given values, only works after Awake. The getYear, getMonth and getDay properties
 * return the last reported items and stay empty until a scroller reports one.
 */
using System.Collections.Generic;
using UnityEngine;

public class DateSelectionPanel : BasePopup
{
    [SerializeField]
    private RectTransform yearSelectionParent;
    [SerializeField]
    private RectTransform monthSelectionParent;
    [SerializeField]
    private RectTransform daySelectionParent;

    private SnapScroller yearScroller;
    private SnapScroller monthScroller;
    private SnapScroller dayScroller;

    private int startYear = 1900;
    private int endYear = 2019;
    private int firstDayOfMonth = 1;
    private int lastDayOfMonth = 31;

    private List<string> yearList = new List<string>();
    private List<string> dayList = new List<string>();

    private string selectedYear = string.Empty;
    private string selectedMonth = string.Empty;
    private string selectedDay = string.Empty;

    protected override void Awake()
    {
        base.Awake();

        // The end bound is exclusive, so the list runs from 1900 to 2018, which is 119 entries.
        for (int i = startYear; i < endYear; i++)
        {
            yearList.Add(i.ToString());
        }

        for (int i = firstDayOfMonth; i <= lastDayOfMonth; i++)
        {
            // Days below 10 get a leading zero, so 7 becomes "07" while 31 stays "31".
            dayList.Add((i < 10 ? "0" : string.Empty) + i.ToString());
        }

        yearScroller = PrefabHandler.Instance.getNewPrefab<SnapScroller>(yearSelectionParent, true);
        yearScroller.SetData(yearList, (selectedItem, selectedIndex) =>
         {
             selectedYear = selectedItem;
         }, null, 200);

        monthScroller = PrefabHandler.Instance.getNewPrefab<SnapScroller>(monthSelectionParent, true);
        monthScroller.SetData(ValueConstants.MONTH_LIST, (selectedItem, selectedIndex) =>
        {
            selectedMonth = selectedItem;
        }, null, 200);

        dayScroller = PrefabHandler.Instance.getNewPrefab<SnapScroller>(daySelectionParent, true);
        dayScroller.SetData(dayList, (selectedItem, selectedIndex) =>
        {
            selectedDay = selectedItem;
        }, null, 200);
    }

    public string getYear
    {
        get
        {
            return selectedYear;
        }
    }

    public string getMonth
    {
        get
        {
            return selectedMonth;
        }
    }

    public string getDay
    {
        get
        {
            return selectedDay;
        }
    }

    public void SetData(string selectedDay, string selectedMonth, string selectedYear)
    {
        dayScroller.SelectValue(selectedDay);
        monthScroller.SelectValue(selectedMonth);
        yearScroller.SelectValue(selectedYear);
    }

    public void OnOkayClick()
    {
        hidePopup();
    }
}
