/*
 * Extends the single-player profile popup with buttons to add the shown player as a member or as a
 * coach. SetData picks which buttons show from the profile's userType. Both add handlers go
 * through addUser, which validates input and runs createMyNewProfile. For any type above
 * NormalUser it then asks for confirmation before continueUserAdd stores the type on playerData
 * and sends a CreateUserRequest.
 */
using Messages;
using UnityEngine;

public class AddMemberPopup : SinglePlayerProfilePopup
{
    [SerializeField]
    private GameObject emailBlocker;
    [SerializeField]
    private GameObject mobileBlocker;
    [SerializeField]
    private GameObject addMemberButton;
    [SerializeField]
    private GameObject addCoachButton;
    [SerializeField]
    private GameObject addCoachOnlyButton;

    public override void SetData(SinglePlayerProfile singlePlayerProfile)
    {
        base.SetData(singlePlayerProfile);
        // Any userType above NormalUser counts as coach, and such a profile sees only the
        // coach-only button.
        bool isCoach = singlePlayerProfile.userType > (int)MessageDataConstants.UserType.NormalUser;
        addMemberButton.SetActive(!isCoach);
        addCoachButton.SetActive(!isCoach);
        addCoachOnlyButton.SetActive(isCoach);
    }

    public void OnAddMember()
    {
        addUser((int)MessageDataConstants.UserType.NormalUser);
    }

    public void OnAddCoach()
    {
        int userType = playerData.userType;
        // A type already above NormalUser is kept as it is, while NormalUser or lower is raised to
        // Coach.
        if (userType <= (int)MessageDataConstants.UserType.NormalUser)
        {
            userType = (int)MessageDataConstants.UserType.Coach;
        }
        addUser(userType);
    }

    private void addUser(int userType)
    {
        AudioObject.Instance.PlayButtonClick();
        if (validateInputs())
        {
            createMyNewProfile();
            if (userType > (int)MessageDataConstants.UserType.NormalUser)
            {
                string question = "Do you want to add '<0>' as a Coach?";
                question = question.Replace("<0>", playerData.profile.name);
                ConfirmationPopup confirmationPopup = PrefabHandler.Instance.getSingleTonPrefabs<ConfirmationPopup>(PopupLayer.Instance.Layer2, true);
                confirmationPopup.SetMessage("Are you sure?", question);
                // Confirming sends the request and then closes the dialog; cancelling only closes
                // it, so nothing is sent.
                confirmationPopup.SetCallback(() =>
                {
                    continueUserAdd(userType);
                    confirmationPopup.hidePopup();
                }, confirmationPopup.hidePopup);
                confirmationPopup.showPopup();
                return;
            }
            continueUserAdd(userType);
        }
    }

    private void continueUserAdd(int userType)
    {
        // The type is written onto playerData before playerData is attached to the request, so the
        // request carries the chosen type.
        playerData.userType = userType;
        CreateUserRequest createUserRequest = new CreateUserRequest();
        createUserRequest.playerProfile = playerData;
        MessageHandler.Instance.SendMessage(createUserRequest);
        PopupLayer.Instance.ShowBusyCursor();
    }

    protected override void blockFields(MyProfile myProfile)
    {
        // Each blocker shows only when its field holds text; a null or empty value leaves it
        // hidden.
        emailBlocker.SetActive(myProfile.email != null && myProfile.email.Length > 0);
        mobileBlocker.SetActive(myProfile.mobile != null && myProfile.mobile.Length > 0);
    }
}
