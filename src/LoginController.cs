/*
 * Sets up the login scene by clearing the stored player and building the login, registration and
 * forgot-password views on layer1. ViewUtils.SlidePanels switches between these views, starting on
 * the login view. A multiple-login notice passed in the scene data is shown as a popup. On entry
 * the image cache is cleared and the SQLite connection is closed.
 */
using CommonLib;
using CommonLib.NativeCalls;
using Firebase.Messaging;
using Messages;
using System.Collections.Generic;
using TransitionUI;
using UINavigation;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginController : BaseController
{
    [SerializeField]
    private GameObject texture;

    private LoginView loginView;
    private RegistrationView registrationView;
    private ForgotPasswordView forgotPasswordView;
    private List<Transform> panelList = new List<Transform>();


    public static LoginController Instance
    {
        // Casts the shared controller, so it throws InvalidCastException if the active controller
        // is not a LoginController.
        get { return (LoginController)BaseController.instance; }
    }

    public override void onSceneLoad(Dictionary<string, object> loadData)
    {
        base.onSceneLoad(loadData);
        if (GlobalData.Instance.IsLandscape)
        {
            texture.SetActive(false);
        }
        PlayerInfo.Instance.ClearData();
        loginView = PrefabHandler.Instance.getNewPrefab<LoginView>(layer1.transform);
        registrationView = PrefabHandler.Instance.getNewPrefab<RegistrationView>(layer1.transform);
        forgotPasswordView = PrefabHandler.Instance.getNewPrefab<ForgotPasswordView>(layer1.transform);
        // Every view that SlidePanels switches between must be in panelList, and each target
        // passed to it is one of these transforms.
        panelList.Add(forgotPasswordView.transform);
        panelList.Add(loginView.transform);
        panelList.Add(registrationView.transform);
        // The last argument is false for the starting view, the same value the tournament bottom
        // bar passes for a preselection.
        ViewUtils.SlidePanels(panelList, loginView.transform, false);

        // show multiple login popup
        if (sceneLoadData != null && sceneLoadData.ContainsKey(NameConstants.MULTIPLE_LOGIN))
        {
            MultipleLogin multipleLogin = (MultipleLogin)sceneLoadData[NameConstants.MULTIPLE_LOGIN];
            InformationPopup informationPopup = PrefabHandler.Instance.getSingleTonPrefabs<InformationPopup>(PopupLayer.Instance.Layer1);
            informationPopup.SetMessage(multipleLogin.header, multipleLogin.message, "Okay");
            informationPopup.SetCallback(informationPopup.hidePopup);
            informationPopup.showPopup(0);
        }
        ImageHandler.Instance.ClearCache();
        SQLiteConnection.Instance.CloseConnection();
    }

    public void InitiateUpdateProcess()
    {
    }

    public void ShowLoginView()
    {
        ViewUtils.SlidePanels(panelList, loginView.transform);
    }

    public void ShowRegistrationView()
    {
        ViewUtils.SlidePanels(panelList, registrationView.transform);
    }

    public void ShowForgotPasswordView()
    {
        ViewUtils.SlidePanels(panelList, forgotPasswordView.transform);
    }

    public override void OnBackButtonClicked()
    {
        // Back from registration or password recovery returns to the login view. Only from the
        // login view does back fall through to the base controller.
        if(registrationView.gameObject.activeSelf || forgotPasswordView.gameObject.activeSelf)
        {
            ShowLoginView();
        }
        else
        {
            base.OnBackButtonClicked();
        }
    }
}
