/*
 * Shows a player slot that either loops a three-picture searching animation or shows a player's
 * name and profile picture. ClearPlayer restarts the loop. SetPlayer stops it unless killSearch is
 * false, which lets a name show while the search keeps running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Messages;

public class SearchPlayerProfile : MonoBehaviour
{
	[SerializeField]
	private Image					profilePic;
	[SerializeField]
	private Text					playerName;

	[SerializeField]
	private GameObject				searchHolder;
	[SerializeField]
	private Image					searchPic1;
	[SerializeField]
	private Image					searchPic2;
	[SerializeField]
	private Image					searchPic3;

	private Sequence				picScroller;

	private void Awake()
	{
		ClearPlayer();
	}

	public void ClearPlayer(bool clearName = true)
	{
		if(clearName)
		{
			playerName.text							= string.Empty;
		}
		searchHolder.SetActive(true);
		float pictureHeight							= searchPic1.transform.GetComponent<RectTransform>().sizeDelta.y;
		// The pictures are stacked a picture height apart: pic2 at 0, pic1 one height up, pic3 two
		// heights up.
		ViewUtils.SetYPos(searchPic1.transform, pictureHeight);
		ViewUtils.SetYPos(searchPic2.transform, 0f);
		ViewUtils.SetYPos(searchPic3.transform, pictureHeight * 2f);

		// With 0.3 s in total, each third is 0.1 s, pic2's down leg takes 0.2 s and resetTime is
		// 0.0001 s.
		float totalTime		    					= 0.3f;
		float portionTime							= totalTime / 3f;
		float portionDownTime	    				= portionTime * 2f;
		float resetTime		    					= portionTime * 0.001f;
		// Any earlier sequence is killed first, so only one loop moves the pictures.
		if(picScroller != null)
		{
			picScroller.Kill(false);
		}
		picScroller									= DOTween.Sequence();
		// Each picture travels three heights per loop at the same speed. pic1 goes from h to -2h
		// and pic3 from 2h to -h. pic2 goes from 0 to -h, jumps to 2h almost at once, then returns
		// to 0, so it wraps from bottom to top.
		picScroller.Append(searchPic1.transform.DOLocalMoveY(-pictureHeight * 2f,  (totalTime + resetTime)).SetEase(Ease.Linear));
		picScroller.Join(searchPic3.transform.DOLocalMoveY(-pictureHeight , (totalTime + resetTime)).SetEase(Ease.Linear));
		picScroller.Join(searchPic2.transform.DOLocalMoveY(-pictureHeight , portionTime).SetEase(Ease.Linear));
		picScroller.Join(searchPic2.transform.DOLocalMoveY(pictureHeight * 2f, resetTime).SetDelay(portionTime));
		picScroller.Join(searchPic2.transform.DOLocalMoveY(0f, portionDownTime).SetEase(Ease.Linear).SetDelay(portionTime + resetTime));
		picScroller.SetLoops(-1);
	}

	public void SetPlayer(BasePlayer playerData, bool killSearch = true)
	{
		if(killSearch)
		{
			// Kill(false) stops the loop where it is without completing it.
			picScroller.Kill(false);
			picScroller								= null;
			searchHolder.SetActive(false);
		}
		playerName.text								= playerData.name;
		ImageHandler.Instance.DownloadProfilePic(playerData.playerId, playerData.fbId, playerData.profilePicType, profilePic, false, true);
	}

}
