/*
 * Lets the user choose where a new profile picture comes from: camera, a gallery file, the
 * Facebook picture, or deleting the current one. SetData receives the callback and decides whether
 * the Facebook button is shown. showPopup then sizes the popup from the visible buttons, so
 * SetData must run first. Each choice reports a picture type and a texture, or null, through the
 * callback and closes this popup; gallery files go through the cropper, which gets the same
 * callback.
 */
using System.IO;
using CommonLib;
using SFB;
using UnityEngine;
using UnityEngine.UI;

public class UploadImagePopUp : BasePopup
{
    [SerializeField] private GameObject takePictureButton;
    [SerializeField] private GameObject fbPicButton;

    private const int POPUP_HEIGHT = 70;
    private const int INCREMENT = 90;

    private Texture2D loadedImage;
    private ImageHandler.UploadImageCallback uploadCallback;
    private int profilePicType;

    private static UploadImagePopUp instance = null;


    public override void showPopup(float autoCloseInSeconds = 0.0f)
    {
        // Two buttons are always counted; camera and Facebook each add one when visible.
        int buttonCount = 2;
        if (GlobalData.Instance.HasCamera)
        {
            takePictureButton.SetActive(true);
            buttonCount++;
        }
        else
        {
            takePictureButton.SetActive(false);
        }

        if (fbPicButton.activeSelf)
        {
            buttonCount++;
        }

        // With camera and Facebook both visible: 70 + 4 × 90 = 430.
        popupSize.y = POPUP_HEIGHT + buttonCount * INCREMENT;

        updateView();
        base.showPopup(autoCloseInSeconds);
    }

    public void SetData(int profilePicType, long fbID, ImageHandler.UploadImageCallback callback)
    {
        // The Facebook button needs an fbID above 1000 and a current type other than DEFAULT.
        fbPicButton.SetActive(fbID > 1000 && profilePicType != (int)PlayerInfo.ProfilePicType.DEFAULT);
        this.profilePicType = profilePicType;
        uploadCallback = callback;
    }

    public void onCameraUploadClicked()
    {
        // The camera receives the caller's callback directly, so the captured picture bypasses
        // this popup.
        BaseController.Instance.OpenCameraForImageCapture(uploadCallback);
        hidePopup();
    }

    public void UseFacebookPic()
    {
        if (uploadCallback != null)
        {
            // DEFAULT with no texture means "use the Facebook picture".
            uploadCallback((int)PlayerInfo.ProfilePicType.DEFAULT, null);
        }

        hidePopup();
    }

    public void onGalleryUploadClicked()
    {
        var extensions = new[] {
            new ExtensionFilter("Image Files", "png", "jpg", "jpeg" ),
        };
        // The picker allows multiple selection, but only the first path is used.
        var paths = StandaloneFileBrowser.OpenFilePanel("Select your photo", "", extensions, true);
        if (paths.Length > 0)
        {
            string path = paths[0];
            if (File.Exists(path))
            {
                byte[] fileData = File.ReadAllBytes(path);
                // The 2×2 size is replaced when the file data loads into the texture.
                loadedImage = new Texture2D(2, 2);

                // A file that doesn't decode goes no further.
                if (loadedImage.LoadImage(fileData))
                {
                    ImageCropper cropPopup = PrefabHandler.Instance.getSingleTonPrefabs<ImageCropper>(PopupLayer.Instance.Layer2);
                    // The cropper gets the caller's callback, so the cropped result goes straight
                    // to the profile popup.
                    cropPopup.UploadImageForCrop(loadedImage, uploadCallback);
                    cropPopup.showPopup();
                    hidePopup();
                }
            }
        }
    }

    public void onDeleteImageClicked()
    {
        if (uploadCallback != null)
        {
            // UPLOADED_IMAGE with no texture means the picture is removed.
            uploadCallback((int)PlayerInfo.ProfilePicType.UPLOADED_IMAGE, null);
        }
        hidePopup();
    }
}
