using System;
using System.Collections.Generic;
using UnityEngine;
using CommonLib;


/// <summary>
/// Popup utils.
/// This class works as utility class for dealing with Popups
/// 1) setting popup
/// 2) closing popup
/// 3) checking popup close state
/// etc.
/// Its a singleton class.
/// </summary>
class PopupUtils
{
	/// <summary>
	/// Slide places for BasePopup.SlidePopup: MOVE_LEFT slides in from the right, MOVE_RIGHT from
	/// the left.
	/// </summary>
	public const int MOVE_LEFT = 2;
	public const int MOVE_RIGHT = 1;

	/// <summary>
	/// Singleton tracking open popups in the order they were opened; the last entry is treated as
	/// topmost.
	/// </summary>
	private static readonly PopupUtils instance;
	
	private PopupUtils()
	{
	}

	static PopupUtils()
	{
		instance = new PopupUtils();
	}

	//encapsulation for creating singleton instance always
	public static PopupUtils Instance 
	{
		get { 
			return instance;    
		} 
	}

	//all opened popups at any point are stored in this list
	private List<BasePopup> openedPopups = new List<BasePopup>();

	//function used to open a new popup
	public void SetNewPopup(BasePopup popup)
	{
		//if the list does not contain this popup
		if(!openedPopups.Contains(popup))
		{
			openedPopups.Add(popup);
			// Notifies every open popup, including the newly added one, since it is already in the
			// list.
			NewPopupAddedCallback(popup);
		}
	}

	public void OnAppResume()
	{
		for(int i=0; i < openedPopups.Count; i++)
		{	
			BasePopup popup = openedPopups[i];
			popup.OnAppResume ();
		}
	}
	
	//function to close all popups
	public void CloseAllPopups()
	{
		// Count is captured first because removeFromOutside may remove the entry from the list;
		// index 0 is then always the next popup.
		int popupCount = openedPopups.Count;
		for(int i = 0; i < popupCount; i++)
		{
			// Clearing the open-close point before removal; the list is cleared afterwards in case
			// a popup did not remove itself.
			openedPopups[0].OpenClosePoint = null;
			openedPopups[0].removeFromOutside(true);
		}
		//removing all items from the list
		openedPopups.Clear();
	}

	public bool CloseTopPopup(bool fromBackButton)
	{
		//if the list is not empty
		if(!HasClosedAllPopups)
		{
			//check for highest zIndex popup
			//close it, and remove it from list
			for(int i = (openedPopups.Count-1); i >= 0; i--)
			{
				BasePopup popup = openedPopups[i];

				// When not from the back button, the topmost popup closes regardless of its
				// back-button setting.
				if(!fromBackButton)
				{
					popup.removeFromOutside(false);
					return true;
				}

				//check if this popup can be closed by back button
				if(popup.CloseWithBackButton)
				{
					popup.removingFromBackKey();
					popup.removeFromOutside(false);
					return true;
				}
			}
		}
		// False means nothing was closed, letting the caller handle the back key itself.
		return false;
	}

	//removing popup entry from the list, it the popup has been closed
	public void RemovePopupEntry(BasePopup popup)
	{
		if(openedPopups.Contains(popup))
		{
			openedPopups.Remove(popup);
		}
	}
	
	//notifying all opened popups about the newly added popup
	public void NewPopupAddedCallback(BasePopup popup)
	{
		for(int i=0; i < openedPopups.Count; i++)
		{	
			BasePopup openedPopup = openedPopups[i];
			openedPopup.OnNewPopupAdded (popup);
		}
	}

	//getter method to check whether list does have any opened popup or not
	public bool HasClosedAllPopups
	{
		get
		{
			return openedPopups.Count <= 0;
		}
	}
}
