/*
 * Shows one selectable row for either a chat group or a single player, with a picture, a name in
 * normal and selected styles, and an optional checkbox that changes the layout. Each SetData
 * overload stores the item and a callback, resets the row with clearAll and then fills the text
 * and picture. OnRowClick marks the row selected and passes the row itself to the callback, which
 * can read ChatGroup or Player. The selection state lives in whether selectedBG is active, which
 * IsSelected reports.
 */
using Messages;
using CommonLib;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GroupSelectionRow : MonoBehaviour
{
    [SerializeField] GameObject selectedBG;
    [SerializeField] GameObject academyIcon;
    [SerializeField] GameObject globalIcon;

    [SerializeField] Image displayPic;
    [SerializeField] Text groupName;
    [SerializeField] Text selectedGroupName;
    [SerializeField] RectTransform displayPicHolder;

    [SerializeField] GameObject computerIcon;
    [SerializeField] GameObject profilePicMasker;

    [SerializeField] GameObject checkbox;
    [SerializeField] GameObject rightMark;

    bool isSelected = false;

    Messages.ChatGroup chatGroup;
    Messages.BasePlayer playerInfo;
    CommonUtils.GenericCallbackWithData selectCallback;

    /// <summary>
    /// Group names containing "Level" get the computer icon instead of a picture. Single-user
    /// groups load the first member's picture, and all other groups use the shared group sprite.
    /// </summary>
    public void SetData(ChatGroup chatGroup, CommonUtils.GenericCallbackWithData selectionCallback, bool showCheckbox = false)
    {
        this.chatGroup = chatGroup;
        // A row reused from a player must not still answer with that player.
        this.playerInfo = null;
        this.selectCallback = selectionCallback;
        clearAll();
        handleCheckbox(showCheckbox);
        academyIcon.SetActive(false);
        globalIcon.SetActive(false);

        groupName.text = chatGroup.groupName;
        selectedGroupName.text = chatGroup.groupName;

        computerIcon.SetActive(false);
        profilePicMasker.SetActive(false);
        if (this.chatGroup.groupName.Contains("Level"))
        {
            computerIcon.SetActive(true);
        }else
        {
            profilePicMasker.SetActive(true);
            if(this.chatGroup.isSingleUser)
            {
                // Returning here leaves the picture empty, because clearAll has already cleared
                // the sprite.
                if (chatGroup.membersList == null) return;

                Messages.PlayerChat member = chatGroup.membersList[0];
                ImageHandler.Instance.DownloadProfilePic(member.playerId, member.fbId, member.profilePicType, displayPic, false, true);
            }else
            {
                displayPic.sprite = CommonSprites.Instance.GroupProfilePic;
            }
        }
    }

    /// <summary>
    /// Player overload: the name fills both labels, and the picture is always requested from
    /// ImageHandler.
    /// </summary>
    public void SetData(BasePlayer basePlayer, CommonUtils.GenericCallbackWithData selectionCallback, bool showCheckbox = false)
    {
        this.playerInfo = basePlayer;
        this.selectCallback = selectionCallback;
        clearAll();
        handleCheckbox(showCheckbox);
        academyIcon.SetActive(false);
        globalIcon.SetActive(false);
        computerIcon.SetActive(false);

        groupName.text = playerInfo.name;
        selectedGroupName.text = playerInfo.name;


        ImageHandler.Instance.DownloadProfilePic(basePlayer.playerId, basePlayer.fbId,  basePlayer.profilePicType, displayPic, false, true);
    }

    /// <summary>
    /// Both layouts set every position and width, so a reused row never keeps the other layout.
    /// With a checkbox, the picture moves from -235 to -150 and the names move from 45 to 90 while
    /// narrowing from 450 to 370.
    /// </summary>
    private void handleCheckbox(bool showCheckbox)
    {
        if(showCheckbox)
        {
            checkbox.SetActive(true);
            ViewUtils.SetXPos(displayPicHolder, -150);
            ViewUtils.SetXPos(groupName.transform, 90);
            ViewUtils.SetWidth(groupName.transform, 370);
            ViewUtils.SetXPos(selectedGroupName.transform, 90);
            ViewUtils.SetWidth(selectedGroupName.transform, 370);
        }else
        {
            checkbox.SetActive(false);
            ViewUtils.SetXPos(displayPicHolder, -235);
            ViewUtils.SetXPos(groupName.transform, 45);
            ViewUtils.SetWidth(groupName.transform, 450);
            ViewUtils.SetXPos(selectedGroupName.transform, 45);
            ViewUtils.SetWidth(selectedGroupName.transform, 450);
        }
    }

    /// <summary>
    /// Selects before invoking the callback, so the callback already sees IsSelected as true when
    /// it receives this row.
    /// </summary>
    public void OnRowClick()
    {
        AudioObject.Instance.PlayButtonClick();
        SelectGroup();
        if (selectCallback != null)
        {
            selectCallback.Invoke(this);
        }
    }

    public void SelectGroup()
    {
        selectedBG.SetActive(true);
        rightMark.SetActive(true);
        groupName.gameObject.SetActive(false);
        selectedGroupName.gameObject.SetActive(true);
    }

    public void UnselectGroup()
    {
        selectedBG.SetActive(false);
        rightMark.SetActive(false);
        groupName.gameObject.SetActive(true);
        selectedGroupName.gameObject.SetActive(false);
    }
    public ChatGroup ChatGroup
    {
        get {
            return chatGroup;
        }
    }
        
    public BasePlayer Player
    {
        get
        {
            return playerInfo;
        }
    }

    public bool IsSelected
    {
        get
        {
            // Reads selectedBG instead of a field, so it follows SelectGroup, UnselectGroup and
            // clearAll.
            return selectedBG.activeSelf;
        }
    }

    /// <summary>
    /// Starts from full scale so the 0.3 second shrink always runs from 1; the row is deactivated
    /// only when the tween completes.
    /// </summary>
    public void ShrinkMe()
    {
        transform.localScale = Vector3.one;
        transform.DOScale(0f, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    // --------------------
    // FUNCTION: showMe
    // --------------------
    public void ShowMe()
    {
        // Activates first, since a tween on an inactive object would not be seen, then grows from
        // zero over 0.3 seconds.
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.3f);
    }

    /// <summary>
    /// Returns the row to the unselected style with empty names and no picture; the SetData
    /// overloads fill these in afterwards.
    /// </summary>
    private void clearAll()
    {
        selectedBG.SetActive(false);
        rightMark.SetActive(false);
        groupName.gameObject.SetActive(true);
        selectedGroupName.gameObject.SetActive(false);

        academyIcon.SetActive(false);
        globalIcon.SetActive(false);

        displayPic.sprite = null;

        groupName.text = string.Empty;
        selectedGroupName.text = string.Empty;
        isSelected = false;
    }
}
