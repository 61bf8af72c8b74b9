/*
 * Shows a header over a snap-scrolling list and remembers the last item the scroller reports. When
 * Okay is pressed it gives that item and its index to the caller's callback, then hides.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RangeSelectionPopup : BasePopup
{
	[SerializeField]
	private Transform					rangePanel;
	[SerializeField]
	private Text 						rangeHeader;

	private SnapScroller				rangeScroller;
	/// <summary>
	/// Until the scroller reports a selection, Okay passes an empty string and index 0.
	/// </summary>
	private string						currentSelectedItem = string.Empty;
	private int							currentSelectedIndex;
	private SnapScroller.SnapScrollerCallback callbackWithData;

	public void SetData(string header, string currentSelection, List<string> dataList, SnapScroller.SnapScrollerCallback callback)
	{
		// A new scroller is created on each SetData call. Its callback only records the choice;
		// nothing reaches the caller until OnOkayClick.
		rangeScroller					= PrefabHandler.Instance.getNewPrefab<SnapScroller>(rangePanel);
		rangeScroller.SetData(dataList, (selectedItem, selectedIndex) =>
			{
				currentSelectedItem		= selectedItem;
				currentSelectedIndex	= selectedIndex;
			});
		rangeScroller.SelectValue(currentSelection);
		// The panel is sized to the widest entry the scroller reports.
		ViewUtils.SetWidth(rangePanel, rangeScroller.MaxWidth);
		rangeHeader.text				= header;
		this.callbackWithData			= callback;
	}

	public void OnOkayClick()
	{
		AudioObject.Instance.PlayButtonClick();
		if(callbackWithData != null)
		{
			callbackWithData(currentSelectedItem, currentSelectedIndex);
		}
		hidePopup();
	}
}
