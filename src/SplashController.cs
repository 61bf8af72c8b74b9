/*
 * After a half-second delay, starts the app's login route according to the restored login type.
 * When loadHardcode is set, it starts a one-versus-one game from hardcoded data instead.
 */
using CommonLib;
using DG.Tweening;
using Messages;
using TransitionUI;
using UINavigation;
using UnityEngine;

public class SplashController : BaseController
{
    private bool loadHardcode;

    protected override void Start()
    {
        base.Start();
        Scene0Controller.Instance.CallAfterDelay(0.5f, () => 
        {
            if(loadHardcode)
            {
                hardcodeLoad();
                return;
            }
            HardcodedData.CreateAvailableGameTypesResponse();
            PlayerInfo.LoginType loginType = PlayerInfo.Instance.loginType;
            // None opens the login scene, Custom resumes the stored login, and FB starts Facebook
            // login with profile and email permissions.
            switch(loginType)
            {
                case PlayerInfo.LoginType.None:
                    Scene0Controller.SwitchScene((int)SceneNames.LoginScene);
                    break;
                case PlayerInfo.LoginType.Custom:
                    LoginHandler.Instance.StartLogin();
                    break;
                case PlayerInfo.LoginType.FB:
                    FBConnect.Instance.LoginWithFB("public_profile,email");
                    break;
            }
        });
    }

    void hardcodeLoad()
    {
        HardcodedData.SetMe();
        HardcodedData.setABFeature();
        HardcodedData.StartGame(MessageDataConstants.GameType.OneVsOne, 1);
        // In hardcoded play the message delimiter becomes a newline.
        MessageUtils.Delimiter = "\n";
    }
}
