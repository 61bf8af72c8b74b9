/*
 * Lets the user either take a frame from the device camera or move an uploaded texture behind a
 * fixed frame and cut out the part inside it. The camera path runs OpenAsCameraView, then
 * OnCaptureClick copies the current frame. The upload path runs UploadImageForCrop; MouseDown,
 * MouseDrag and MouseUp then move the picture, and OnCropClick cuts it with cropImage.
 * captureCallback is stored by whichever opener ran last and receives the result. hidePopup stops
 * and destroys any camera texture.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup with two modes: a live camera view, or an uploaded image the user drags behind a fixed
/// crop frame. Both modes hand their result to captureCallback with UPLOADED_IMAGE as the type and
/// then close.
/// </summary>
public class ImageCropper : BasePopup {
    [SerializeField] private RectTransform actualImageTransform;
    [SerializeField] private RectTransform croppedImageTransform;
    [SerializeField] private RectTransform cropHolderTransform;
    [SerializeField] private Image actualImage;
    [SerializeField] private Image croppedImage;
    [SerializeField] private GameObject cropButton;
    [SerializeField] private GameObject captureButton;
    [SerializeField] private RawImage cameraImage;
    private Texture2D actualImageTexture;
    private bool mouseDown;
    /// <summary>
    /// Press positions recorded by MouseDown; each drag frame adds the total mouse offset since the
    /// press to the image position recorded here.
    /// </summary>
    private Vector2 mouseDownPosition;
    private Vector2 currentImagePosition;
    private WebCamTexture webCamTexture = null;
    private ImageHandler.UploadImageCallback captureCallback;

    public void OpenAsCameraView(ImageHandler.UploadImageCallback callback) {
        captureCallback = callback;
        cropButton.SetActive(false);
        captureButton.SetActive(true);
        cameraImage.gameObject.SetActive(true);
        actualImage.gameObject.SetActive(false);
        croppedImage.gameObject.SetActive(false);

        // The texture feeds both the RawImage and its material, and Play starts the stream that
        // OnCaptureClick reads.
        webCamTexture = new WebCamTexture();
        cameraImage.texture = webCamTexture;
        cameraImage.material.mainTexture = webCamTexture;
        webCamTexture.Play();
    }

    public void OnCaptureClick() {
        // Needs OpenAsCameraView to have run first. The snapshot has the camera's current size and
        // holds the frame shown at the moment of the click.
        Texture2D snap = new Texture2D(webCamTexture.width, webCamTexture.height);
        snap.SetPixels(webCamTexture.GetPixels());
        snap.Apply();
        captureCallback((int)CommonLib.PlayerInfo.ProfilePicType.UPLOADED_IMAGE, snap);
        hidePopup();
    }

    public void UploadImageForCrop(Texture2D uploadedImage, ImageHandler.UploadImageCallback callback) {
        captureCallback = callback;
        cropButton.SetActive(true);
        captureButton.SetActive(false);

        cameraImage.gameObject.SetActive(false);
        actualImage.gameObject.SetActive(true);
        croppedImage.gameObject.SetActive(true);

        // Both images start at the origin and share one sprite, so copying the position from one
        // to the other in MouseDrag keeps them aligned.
        croppedImageTransform.localPosition = new Vector3();
        actualImageTransform.localPosition = new Vector3();

        actualImageTexture = uploadedImage;

        var sprite = Sprite.Create(actualImageTexture, new Rect(0.0f, 0.0f, actualImageTexture.width, actualImageTexture.height), new Vector2(0.0f, 0.0f));

        actualImage.sprite = sprite;
        actualImage.SetNativeSize();
        
        croppedImage.sprite = sprite;
        croppedImage.SetNativeSize();
    }

    public void MouseDown() {
        mouseDown = true;
        mouseDownPosition = Input.mousePosition;
        currentImagePosition = actualImageTransform.localPosition;
    }

    public void MouseDrag() {
        if (mouseDown) {
            Vector2 pos = Input.mousePosition;
            Vector2 displacement = new Vector2(pos.x - mouseDownPosition.x, pos.y - mouseDownPosition.y);

            float newX = currentImagePosition.x + displacement.x;
            float newY = currentImagePosition.y + displacement.y;

            var xAdj = actualImageTransform.sizeDelta.x * 0.5f;
            var yAdj = actualImageTransform.sizeDelta.y * 0.5f;

            float leftSideOfImg = newX - xAdj;
            float rightSideOfImg = newX + xAdj;
            float topSideOfImg = newY + yAdj;
            float bottomSideOfImg = newY - yAdj;

            // Frame edges widened by 10 units on every side; the clamps below keep the image
            // covering this widened area.
            float leftSideOfCropHolder = cropHolderTransform.localPosition.x - (cropHolderTransform.sizeDelta.x * 0.5f + 10);
            float rightSideOfCropHolder = cropHolderTransform.localPosition.x + (cropHolderTransform.sizeDelta.x * 0.5f + 10);
            float topSideOfCropHolder = cropHolderTransform.localPosition.y + (cropHolderTransform.sizeDelta.y * 0.5f + 10);
            float bottomSideOfCropHolder = cropHolderTransform.localPosition.y - (cropHolderTransform.sizeDelta.y * 0.5f + 10);

            //check left
            if (leftSideOfImg > leftSideOfCropHolder) {
                // Example with the frame at 0 and 200 wide (bounds -110 and 110) and a 500 wide
                // image: x = 200 puts the left edge at -50 and is pulled back to 140, while x =
                // -200 leaves the right edge at 50 and becomes -140. On an image narrower than the
                // widened frame both tests hold, and the left one wins.
                newX = leftSideOfCropHolder + xAdj;
            } else if (rightSideOfImg < rightSideOfCropHolder) {
                newX = rightSideOfCropHolder - xAdj;
            }

            //check bottom
            if (topSideOfImg < topSideOfCropHolder) {
                // Same rule vertically with the top checked first, so on an image shorter than the
                // widened frame the top edge is the one kept aligned.
                newY = topSideOfCropHolder - yAdj;
            } else if (bottomSideOfImg > bottomSideOfCropHolder) {
                newY = bottomSideOfCropHolder + yAdj;
            }

            actualImageTransform.localPosition = new Vector3(newX, newY);

            croppedImageTransform.localPosition = actualImageTransform.localPosition;
        }
    }

    public void MouseUp() {
        mouseDown = false;
    }

    public void OnCropClick() {
        var croppedImageTexture = cropImage(actualImageTransform, actualImageTexture);
        actualImage.gameObject.SetActive(false);
        captureCallback((int)CommonLib.PlayerInfo.ProfilePicType.UPLOADED_IMAGE, croppedImageTexture);
        hidePopup();
    }

    private Texture2D cropImage(RectTransform imageTransform, Texture2D imageTexture) {
        var croppedWidth = (int)cropHolderTransform.sizeDelta.x;
        var croppedHeight = (int)cropHolderTransform.sizeDelta.y;

        // Pixel offset of the frame's lower-left corner in the texture, counting rows from the
        // bottom as GetPixels does and taking the frame to be centred at the origin. Example: a
        // 500 wide image at x = -140 with a 200 wide frame gives 150 + 140 = 290, keeping columns
        // 290 to 489.
        var croppedX = (int)((imageTransform.sizeDelta.x - croppedWidth) * 0.5f - imageTransform.localPosition.x);
        var croppedY = (int)((imageTransform.sizeDelta.y - croppedHeight) * 0.5f - imageTransform.localPosition.y);
        
        // Copying through a temporary render texture gives a new Texture2D whose pixels can be
        // read even when the source texture is not readable from script.
        RenderTexture rt = RenderTexture.GetTemporary(imageTexture.width, imageTexture.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);

        Graphics.Blit(imageTexture, rt);
        // ReadPixels reads from the active render texture, so the previous one is saved and
        // restored around it.
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = rt;
        Texture2D myImage = new Texture2D(imageTexture.width, imageTexture.height);
        myImage.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        myImage.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(rt);

        var newColors = myImage.GetPixels(croppedX, croppedY, croppedWidth, croppedHeight);
        Destroy(myImage);
        var croppedTexture = new Texture2D(croppedWidth, croppedHeight);
        croppedTexture.SetPixels(newColors);
        croppedTexture.Apply();
        cameraImage.gameObject.SetActive(false);
        actualImage.gameObject.SetActive(false);
        croppedImage.gameObject.SetActive(true);
        croppedImage.sprite = Sprite.Create(croppedTexture, new Rect(0.0f, 0.0f, croppedTexture.width, croppedTexture.height), new Vector2());
        croppedImage.SetNativeSize();

        return croppedTexture;
    }

    public override void hidePopup() {
        // The camera stream is stopped and its texture destroyed before the base close.
        if (webCamTexture != null) {
            webCamTexture.Stop();
            Destroy(webCamTexture);
        }
        base.hidePopup();
    }
}
