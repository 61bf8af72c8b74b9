/*
 * Shows an editable single-player profile and saves edits back to the server. SetData copies a
 * SinglePlayerProfile into the input fields and keeps a reference to it. OnUpdate validates the
 * fields, createMyNewProfile writes them into that same profile object, and the result is sent as
 * an UpdateProfile message. Picture changes from the upload popup wait in uploadedPic, removedPic
 * and profilePicType until saving. hidePopup compares every field with the stored profile and asks
 * to save or discard if any differ. Subclasses can lock fields by overriding blockFields and the
 * blocker handlers, which show a toast.
 */
using CommonLib;
using Facebook.Unity;
using Firebase;
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class SinglePlayerProfilePopup : BasePopup
{
    [SerializeField] private Image profileImage;
    [SerializeField] private InputField firstName;
    [SerializeField] private InputField parentName;
    [SerializeField] private InputField language;
    [SerializeField] private InputField fideRating;
    [SerializeField] private InputField country;
    [SerializeField] private InputField email;
    [SerializeField] private InputField place;
    [SerializeField] private InputField mobile;
    [SerializeField] private InputField DOByear;
    [SerializeField] private InputField DOBmonth;
    [SerializeField] private InputField DOBday;
    [SerializeField] private Toggle maleButton;
    [SerializeField] private Toggle femaleButton;

    [SerializeField] private Text maleText;
    [SerializeField] private Text femaleText;

    /// <summary>
    /// Picked texture not yet uploaded; null when no new picture is pending.
    /// </summary>
    protected Texture2D uploadedPic;
    /// <summary>
    /// True when the picture was removed in the picker and the stored image should be deleted on
    /// save.
    /// </summary>
    protected bool removedPic;
    protected SinglePlayerProfile playerData;

    /// <summary>
    /// The description has no input field, so it is carried from SetData to the save unchanged.
    /// </summary>
    protected string descriptionText = string.Empty;
    /// <summary>
    /// Stays -1 until SetData copies the profile's image type.
    /// </summary>
    protected int profilePicType = -1;
    protected long fbID;

    #region Unity Functions

    protected override void Awake()
    {
        base.Awake();
        // Both gender toggles start off; SetData picks one if the profile has a gender.
        maleButton.isOn = false;
        femaleButton.isOn = false;
    }



    #endregion

    #region Public Functions

    public virtual void SetData(SinglePlayerProfile singlePlayerProfile)
    {
        // A reference, not a copy: saving writes edits into this same profile object.
        playerData = singlePlayerProfile;

        MyProfile myProfile = singlePlayerProfile.profile;

        firstName.text = myProfile.name;
        parentName.text = myProfile.parentName;
        language.text = myProfile.language;
        fideRating.text = myProfile.fideRating + "";
        country.text = myProfile.country;
        email.text = myProfile.email;
        place.text = myProfile.place;
        descriptionText = myProfile.description;

        mobile.text = myProfile.mobile;

        fbID = singlePlayerProfile.fbID;
        profilePicType = singlePlayerProfile.profile.profileImageType;

        // No gender leaves both toggles off and clickable, so validation forces a choice. A value
        // matching neither label text falls back to male.
        if (myProfile.gender == null || myProfile.gender.Length <= 0)
        {
            maleButton.interactable = true;
            femaleButton.interactable = true;
            maleButton.isOn = false;
            femaleButton.isOn = false;
        }
        else if (myProfile.gender.Equals(maleText.text))
            OnMaleSelected(true);
        else if (myProfile.gender.Equals(femaleText.text))
            OnFemalSelected(true);
        else
            OnMaleSelected(true);

        // The dob is expected as "year-month-day time". "2000-05-07 00:00:00.0" gives day "07",
        // the fifth entry of MONTH_LIST, and year "2000".
        if(myProfile.dob!=null && myProfile.dob.Length > 0)
        {
            string[] dobParts = myProfile.dob.Split(' ')[0].Split('-');
            DOBday.text = dobParts[2];
            DOBmonth.text = ValueConstants.MONTH_LIST[int.Parse(dobParts[1]) - 1];
            DOByear.text = dobParts[0];
        }
        else
        {
            DOBday.text = string.Empty;
            DOBmonth.text = string.Empty;
            DOByear.text = string.Empty;
        }

        ImageHandler.Instance.DownloadProfilePic(myProfile.playerId, myProfile.fbID, myProfile.profileImageType, profileImage, true, true);

        // Runs after all fields are filled, so an override sees the final values.
        blockFields(myProfile);
    }

    protected virtual void blockFields(MyProfile myProfile)
    {
    }

    public void OnUpdate()
    {
        AudioObject.Instance.PlayButtonClick();

        // Nothing is sent when validation fails; the error popup is already showing.
        if (validateInputs())
        {
            createMyNewProfile();

            UpdateProfile updateProfile = new UpdateProfile();
            // Sends the profile object that createMyNewProfile has just updated in place.
            updateProfile.profile = playerData.profile;
            MessageHandler.Instance.SendMessage(updateProfile);

            PopupLayer.Instance.ShowBusyCursor(1.0f);
        }
    }

    /// <summary>
    /// Applies the pending picture change, then copies every input back into playerData.profile.
    /// After this the stored profile equals the inputs, so hidePopup finds no changes.
    /// </summary>
    protected void createMyNewProfile()
    {
        if (uploadedPic != null)
        {
            ImageHandler.Instance.UploadImage(uploadedPic, playerData.profile.playerId);
        }
        else if (removedPic)
        {
            ImageHandler.Instance.DeleteImage(playerData.profile.playerId);
        }

        // Cleared so the same texture is not uploaded twice, and so hidePopup no longer counts it
        // (or the removal) as an unsaved change.
        uploadedPic = null;
        removedPic = false;

        // Clears the image cache when the player's own profile changes to the DEFAULT picture type
        // from a different one.
        if (playerData.profile.playerId == PlayerInfo.Instance.playerId &&
            profilePicType == (int)PlayerInfo.ProfilePicType.DEFAULT &&
            playerData.profile.profileImageType != profilePicType)
        {
            ImageHandler.Instance.ClearCache();
        }

        // Builds the dob in the same form SetData reads: month "May" at index 4 gives 5, padded to
        // "05", so year "2000" and day "07" give "2000-05-07 00:00:00.0".
        int dobMonth = ValueConstants.MONTH_LIST.IndexOf(DOBmonth.text) + 1;
        string dobDay = DOBday.text;
        string dobMonthStr = ((dobMonth < 10) ? "0" : string.Empty) + dobMonth;
        string dobYearStr = DOByear.text;

        string dobStr = dobYearStr + "-" + dobMonthStr + "-" + dobDay + " 00:00:00.0";

        playerData.fbID = fbID;
        playerData.profile.name = firstName.text;
        playerData.profile.parentName = parentName.text;
        playerData.profile.language = language.text;
        // An empty rating is saved as 0, the rating of a profile without one.
        playerData.profile.fideRating = fideRating.text.Length > 0 ? int.Parse(fideRating.text) : 0;
        playerData.profile.country = country.text;
        playerData.profile.email = email.text;
        playerData.profile.place = place.text;
        playerData.profile.description = descriptionText;
        playerData.profile.mobile = mobile.text;
        playerData.profile.dob = dobStr;
        // Gender is saved as the label text of the selected toggle, the same text SetData matches
        // against.
        playerData.profile.gender = maleButton.isOn ? maleText.text : femaleText.text;
        playerData.profile.profileImageType = profilePicType;
    }

    public void OnRemoveMember()
    {
        AudioObject.Instance.PlayButtonClick();

        // The placeholders are replaced with the member's name and the current institution's name.
        string message = "Remove '<0>' from '<1>'?";
        message = message.Replace("<0>", playerData.profile.name);
        message = message.Replace("<1>", GlobalData.Instance.CurrentInstitution.institutionName);

        ConfirmationPopup popup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(
                        PopupLayer.Instance.Layer2);
        popup.SetMessage("Are you sure?", message);
        // Confirming sends a delete request for this profile's player id; this popup itself stays
        // open.
        popup.SetCallback(() =>
        {
            DeleteUserRequest request = new DeleteUserRequest();
            request.userId = playerData.profile.playerId;
            MessageHandler.Instance.SendMessage(request);

            popup.hidePopup();

        }, popup.hidePopup);
        popup.showPopup();
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Checks run in a fixed order and only the first failure is reported. Name, then date of
    /// birth, then mobile, then email, then gender. Returns true only when no message was set.
    /// </summary>
    protected bool validateInputs()
    {
        string message = string.Empty;

        if (firstName.text.Length == 0)
        {
            message = "Please enter user's name";
        }
        else if (DOBday.text.Length == 0)
        {
            message = "Date of Birth cannot be left empty";
        }
        else
        {
            int year = int.Parse(DOByear.text);
            // Rejects birth years later than three years before the current year.
            if(year > System.DateTime.Now.Year - 3)
            {
                message = "Please enter a valid Date of Birth";
            }
            else
            {
                int month = ValueConstants.MONTH_LIST.IndexOf(DOBmonth.text) + 1;
                int day = int.Parse(DOBday.text);
                // Day 31 is rejected for February, April, June, September and November, and day 30
                // for February.
                if (day > 30 && (month == 2 || month == 4 || month == 6 || month == 9 || month == 11))
                {
                    message = "Please enter a valid Date of Birth";
                }
                else if (day > 29 && month == 2)
                {
                    message = "Please enter a valid Date of Birth";
                }
                else if (day > 28 && month == 2 && year % 400 != 0 && (year % 100 == 0 || year % 4 != 0))
                {
                    message = "Please enter a valid Date of Birth";
                }
                else
                {
                    // The validator returns either a normalized value or a message prefixed with
                    // "Error". The text after that prefix is shown as the message.
                    string mobileString = Utilities.ValidateLoginId(mobile.text);
                    if (mobileString.Contains("Error"))
                    {
                        message = mobileString.Substring("Error".Length);
                    }
                    else
                    {
                        // Accepted values are written back normalized, so the later comparison in
                        // hidePopup uses the same form that is saved.
                        mobile.text = mobileString;
                        string emailString = Utilities.ValidateLoginId(email.text);
                        if (emailString.Contains("Error"))
                        {
                            message = emailString.Substring("Error".Length);
                        }
                        else
                        {
                            email.text = emailString;
                            if (!maleButton.isOn && !femaleButton.isOn)
                            {
                                message = "Please select the gender";
                            }
                        }
                    }
                }
            }
        }
       

        if (message.Length > 0)
        {
            InformationPopup popup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer2);
            popup.SetMessage("Error", message, "Okay");
            popup.showPopup();
            return false;
        }

        return true;
    }


    /// <summary>
    /// Opens the picture source popup and handles the type and texture it returns. The type is
    /// stored at once, but uploading or deleting waits for the save.
    /// </summary>
    public void onProfileImageClicked()
    {
        UploadImagePopUp uploadImagePopUp = PrefabHandler.Instance.getSingleTonPrefabs<UploadImagePopUp>(PopupLayer.Instance.Layer2);
        uploadImagePopUp.SetData(this.profilePicType, playerData.fbID, (int profilePicType, Texture2D uploadedImage) =>
        {
            this.profilePicType = profilePicType;
            // DEFAULT reloads the picture for the stored Facebook id and drops any pending upload.
            if (profilePicType == (int)PlayerInfo.ProfilePicType.DEFAULT)
            {
                ImageHandler.Instance.DownloadProfilePic(playerData.profile.playerId, playerData.fbID, this.profilePicType, profileImage, true,false);
                uploadedPic = null;
            }
            else
            {
                uploadedPic = uploadedImage;
                // A null texture with a non-default type marks the picture as removed and shows
                // the placeholder sprite.
                removedPic = uploadedPic == null;
                if (uploadedPic == null)
                {
                    profileImage.sprite = CommonSprites.Instance.SingleProfilePicBig;
                    // The stored image is deleted when the edits are saved, not if they are
                    // discarded.
                }
                else
                {
                    // The sprite covers the whole texture with its pivot at the bottom-left.
                    profileImage.sprite = Sprite.Create(uploadedPic, new Rect(0.0f, 0.0f, uploadedPic.width, uploadedPic.height), new Vector2());
                }
            }
        });
        uploadImagePopUp.showPopup();
    }

    #endregion

    #region Properties

    /// <summary>
    /// These properties read through playerData, so they are only valid after SetData.
    /// </summary>
    public MyProfile NewProfile
    {
        get { return playerData.profile; }
    }

    public int UserType
    {
        get { return playerData.userType; }
    }

    public string StorePackageName
    {
        get { return playerData.storePackage.packageName; }
    }

    public long PlayerID
    {
        get { return playerData.profile.playerId; }
    }

    #endregion

    public void onDOBSelection()
    {
        DateSelectionPanel dobPanel = PrefabHandler.Instance.getNewPrefab<DateSelectionPanel>(
            PopupLayer.Instance.Layer2);
        string day = DOBday.text;
        string month = DOBmonth.text;
        string year = DOByear.text;
        // An empty year opens the picker at 2000.
        if (year == null || year.Length <= 0)
            year = "2000";
        dobPanel.SetData(day, month, year);
        // When the panel closes, its values are copied back into the three date fields.
        dobPanel.PopupCloseCallback = delegate
        {
            DOByear.text = dobPanel.getYear;
            DOBmonth.text = dobPanel.getMonth;
            DOBday.text = dobPanel.getDay;
        };
        dobPanel.showPopup();
    }

    public void OnNameBlocker()
    {
        showToast("Name");
    }

    public void OnDOBBlocker()
    {
        showToast("Date of Birth");
    }

    public virtual void OnEmailBlocker()
    {
        showToast("Email ID");
    }

    public virtual void OnMobileBlocker()
    {
        showToast("Mobile Number");
    }

    public void OnGenderBlocker()
    {
        showToast("Gender");
    }

    public void OnParentNameBlocker()
    {
        showToast("Parent Name");
    }

    public void OnCityBlocker()
    {
        showToast("City");
    }

    public void OnCountryBlocker()
    {
        showToast("Country");
    }

    /// <summary>
    /// For example, "You cannot change Email ID." shown for five seconds.
    /// </summary>
    protected void showToast(string fieldName)
    {
        Toast.Instance.ShowToast("You cannot change " + fieldName + ".", 5.0f);
    }

    public void OnMaleSelected(bool isOn)
    {
        // Events with isOn false are ignored, as are clicks on the toggle that is already selected
        // and so not interactable.
        if(isOn&&maleButton.interactable)
        {
            AudioObject.Instance.PlayButtonClick();
            genderSelected(maleButton);
        }
    }

    public void OnFemalSelected(bool isOn)
    {
        if (isOn && femaleButton.interactable)
        {
            AudioObject.Instance.PlayButtonClick();
            genderSelected(femaleButton);
        }
    }

    /// <summary>
    /// Makes the chosen toggle the only one on and locks it so it cannot be unticked by clicking.
    /// The other toggle stays clickable. The lock is applied before isOn becomes true, so the
    /// selection handlers ignore that change.
    /// </summary>
    private void genderSelected(Toggle selected)
    {
        maleButton.isOn = false;
        femaleButton.isOn = false;

        maleButton.interactable = true;
        femaleButton.interactable = true;
        selected.interactable = false;
        selected.isOn = true;
    }

    public override void hidePopup()
    {

        // Builds dob as createMyNewProfile does, or empty while no day is set as SetData leaves a
        // profile without one, so an untouched date compares equal to the stored one.
        int dobMonth = ValueConstants.MONTH_LIST.IndexOf(DOBmonth.text) + 1;
        string dobDay = DOBday.text;
        string dobMonthStr = ((dobMonth < 10) ? "0" : string.Empty) + dobMonth;
        string dobYearStr = DOByear.text;

        // An empty day builds an empty string, and a null stored dob is compared as empty.
        string dobStr = dobDay.Length > 0 ? dobYearStr + "-" + dobMonthStr + "-" + dobDay + " 00:00:00.0" : string.Empty;


        // Any differing field, a pending upload or removal or a changed image type prompts Save or
        // Discard.
        // Save runs OnUpdate, which does not close this popup itself.
        if (  uploadedPic != null || removedPic ||
            !firstName.text.Equals(playerData.profile.name)||
            !parentName.text.Equals(playerData.profile.parentName) ||
            !language.text.Equals(playerData.profile.language) ||
            (fideRating.text.Length > 0 ? int.Parse(fideRating.text) : 0) != playerData.profile.fideRating||
            !country.text.Equals(playerData.profile.country)||
            !email.text.Equals(playerData.profile.email)||
            !place.text.Equals(playerData.profile.place)||
            !mobile.text.Equals(playerData.profile.mobile) ||
            !dobStr.Equals(playerData.profile.dob ?? string.Empty)||
            profilePicType!=playerData.profile.profileImageType||
            !((maleButton.isOn? maleText.text: femaleButton.isOn? femaleText.text: string.Empty).Equals(playerData.profile.gender))
            )
        {
            ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2);
            confirmationPopup.SetMessage("Unsaved Changes", "There are unsaved changes.\nDo you want to save it?");
            confirmationPopup.SetYesNoButtonText("Save", "Discard");
            confirmationPopup.SetCallback(() => {
                // Saving runs the normal update path; if validation fails, the popup stays open
                // with the edits in place.
                confirmationPopup.hidePopup();
                OnUpdate();
            }, () => {
                confirmationPopup.hidePopup();
                // Discarding drops the pending upload or removal before closing.
                uploadedPic = null;
                removedPic = false;
               base.hidePopup();
            });
            confirmationPopup.showPopup();
        }
        else
            base.hidePopup();


    }
}
