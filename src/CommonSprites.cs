using UnityEngine;

public class CommonSprites : MonoBehaviour
{
    [SerializeField]
    private Sprite singleProfilePic;

    [SerializeField]
    private Sprite singleProfilePicBig;

    [SerializeField]
    private Sprite groupProfilePic;

    [SerializeField]
    private Sprite academyLogo;

    [SerializeField]
    private Font regularFont;

    [SerializeField]
    private Font mediumFont;

    [SerializeField]
    private Font boldFont;

    private static CommonSprites instance = null;

    public static CommonSprites Instance
    {
        get
        {
            return instance;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        DontDestroyOnLoad(this);
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public Sprite SingleProfilePic
    {
        get
        {
            return singleProfilePic;
        }
    }

    public Sprite SingleProfilePicBig
    {
        get
        {
            return singleProfilePicBig;
        }
    }


    public Sprite GroupProfilePic
    {
        get
        {
            return groupProfilePic;
        }
    }
    public void FetchAcademyLogo()
    {
        ImageHandler.Instance.DownloadAcademyLogo((sprite) =>
        {
            logoDownloaded = true;
            academyLogo = sprite;
            if (BaseController.Instance is LobbyController)
            {
                LobbyController.Instance.SetAcademyLogo();
            }
        }, true);
    }
    private bool logoDownloaded;
    public bool LogoDownloaded
    {
        get
        {
            return logoDownloaded;
        }
    }

    public Sprite AcademyLogo
    {
        get
        {
            return academyLogo;
        }
    }

    public Font RegularFont
    {
        get
        {
            return regularFont;
        }
    }
    public Font MediumFont
    {
        get
        {
            return mediumFont;
        }
    }
    public Font BoldFont
    {
        get
        {
            return boldFont;
        }
    }
}
