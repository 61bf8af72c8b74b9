/*
 * Loads and stores profile, group and logo pictures, mostly from an S3 bucket reached with Cognito
 * credentials, and keeps copies under the app's persistent data path. Downloads build an S3 key
 * from the picture type and IDs. DownloadS3Image then reads the disk copy when hasImageCached
 * reports the ID as listed, or fetches the object and passes a sprite to a callback that sets an
 * Image. Uploads encode a texture as PNG, write it to a temporary file and put it in the bucket,
 * deleting the file once the request completes. The local player's own picture is kept in memory
 * to skip repeat downloads.
 */
using UnityEngine;
using UnityEngine.UI;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using CommonLib;

public class ImageHandler : MonoBehaviour {
	private static ImageHandler instance;

	/// <summary>
	/// Sprite of the local player's own picture. Uploads and some downloads set it; DeleteImage and
	/// ClearCache clear it.
	/// </summary>
	private Sprite myProfilePic;

	/// <summary>
	/// Cognito pool and region system names, read when the credentials or client are first needed.
	/// </summary>
	[SerializeField] private string identityPoolId;
	[SerializeField] private string cognitoIdentityRegion;
	[SerializeField] private string s3Region;
	[SerializeField] private string S3BucketName;

	private AmazonS3Client s3Client;
	private AWSCredentials credentials;

	public delegate void ImageDownloadCallback(Sprite sprite);
	public delegate void UploadImageCallback(int profilePicType, Texture2D newImage);

	private void Awake() {

		instance = this;
		// Global SDK settings are applied on wake; the credentials and S3 client are built lazily
		// on first use.
		initializeAWS();
	}

	private void OnDestroy() {

		instance = null;
	}

	public static ImageHandler Instance {
		get { return instance; }
	}

	private RegionEndpoint CognitoIdentityRegion { get { return RegionEndpoint.GetBySystemName(cognitoIdentityRegion); } }
	private RegionEndpoint S3Region { get { return RegionEndpoint.GetBySystemName(s3Region); } }

	private void initializeAWS() {

		UnityInitializer.AttachToGameObject(this.gameObject);
		AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;

		AWSConfigs.LoggingConfig.LogTo = LoggingOptions.UnityLogger;
		AWSConfigs.LoggingConfig.LogResponses = ResponseLoggingOption.Always;
		AWSConfigs.LoggingConfig.LogMetrics = true;
		AWSConfigs.CorrectForClockSkew = true;
	}

	/// <summary>
	/// Built once and then reused; the region string is resolved at that point.
	/// </summary>
	private AWSCredentials Credentials {
		get {
			if (credentials == null) {
				credentials = new CognitoAWSCredentials(identityPoolId, CognitoIdentityRegion);
			}
			return credentials;
		}
	}

	private IAmazonS3 S3Client {
		get {
			if (s3Client == null) {
				s3Client = new AmazonS3Client(Credentials, S3Region);
			}
			return s3Client;
		}
	}

	public string UploadImage(Texture2D picToUpload, long id, bool isGroup = false) {

		string fileName = getFileName (id, isGroup);
		string localFileName = saveTemporaryFileLocally(picToUpload.EncodeToPNG(), fileName);

		// Opens the temporary file written just above; the completion callback removes that file.
		FileStream fileToUpload = new FileStream(localFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
		var putObjectRequest = new PutObjectRequest
		{
			BucketName = S3BucketName,
			Key = fileName,
			InputStream = fileToUpload,
			CannedACL = S3CannedACL.Private
		};
		// Runs asynchronously: the method returns the key before the upload finishes, and the
		// callback deletes the temporary file whether or not the upload succeeded.
		S3Client.PutObjectAsync(putObjectRequest, (responseObj) =>
		{
			if (responseObj.Exception == null)
			{
				Debug.Log(string.Format("\nobject {0} posted to bucket {1}", responseObj.Request.Key, responseObj.Request.BucketName));
			}
			else
			{
				Debug.Log("Exception while posting the result object");
				// On failure Response may be null, so the exception is what is logged.
				Debug.Log(string.Format("\n receieved error {0}", responseObj.Exception.Message));
			}
			deleteFile(fileName);
		}, null);

		// The in-memory copy of the player's picture is replaced at once, before the upload result
		// is known.
		if (id == PlayerInfo.Instance.playerId) {
			myProfilePic = Sprite.Create (picToUpload, new Rect (0, 0, picToUpload.width, picToUpload.height), new Vector2 (0, 0));
		}

		return fileName;
	}

	private void deleteFile(string fileName) {

		string localPath = Application.persistentDataPath + Path.DirectorySeparatorChar + fileName;
		if (File.Exists(localPath)) {
			File.Delete(localPath);
		}
	}

	public void DownloadProfilePic(long playerID, long fbID, int profilePicType, Image destination, bool isBigProfile = true, 
		bool storeMyImage = true) {

		// A stored own picture skips every download unless storeMyImage is false.
		if (storeMyImage && playerID == PlayerInfo.Instance.playerId && myProfilePic != null) {
			destination.sprite = myProfilePic;
			return;
		}
		// The placeholder shows until a callback replaces it, and stays if nothing is found.
		destination.sprite = isBigProfile ? CommonSprites.Instance.SingleProfilePicBig : CommonSprites.Instance.SingleProfilePic;
		string imageURL = string.Empty;

		switch ((PlayerInfo.ProfilePicType) profilePicType) {
		case PlayerInfo.ProfilePicType.UPLOADED_IMAGE :
			// The player's own picture is looked for first under Uploaded, asking for a null
			// callback on a miss, then under Validated. Neither lookup reads or saves a disk copy.
			if (playerID == PlayerInfo.Instance.playerId) {
				imageURL = "ProfilePics/Uploaded/" + playerID + ".png";
				DownloadS3Image (imageURL, (uploadedSprite) => {
					if (uploadedSprite == null) {
						imageURL = "ProfilePics/Validated/" + playerID + ".png";
						DownloadS3Image(imageURL, (validatedSprite) => {
							if (storeMyImage) {
								myProfilePic = validatedSprite;
							}
							destination.sprite = validatedSprite;
						}, false, false, false);
					} else {
						if (storeMyImage) {
							myProfilePic = uploadedSprite;
						}
						destination.sprite = uploadedSprite;
					}
				}, false, false, true);
			} else {
				// Other players' pictures use only the Validated key and are saved to disk, so
				// later calls can read the stored copy.
				imageURL = "ProfilePics/Validated/" + playerID + ".png";
				DownloadS3Image (imageURL, (sprite) => {
					destination.sprite = sprite;
				}, true, hasImageCached("ProfilePicCacheList", playerID));
			}
			break;
		case PlayerInfo.ProfilePicType.DEFAULT :
			// Only IDs above 1000 are fetched; otherwise the placeholder stays.
			if (fbID > 1000) {
				// The requested size is taken from the Image's rect.
				int width = (int)destination.rectTransform.sizeDelta.x;
				int height = (int)destination.rectTransform.sizeDelta.y;
				imageURL = "https://graph.facebook.com/" + fbID + "/picture?height=" + width + "&width=" + height;
				StartCoroutine (downloadImage (imageURL, (sprite) => {
					if (playerID == PlayerInfo.Instance.playerId && storeMyImage) {
						myProfilePic = sprite;
					}
					destination.sprite = sprite;
				}));
			}
			break;
		default :
			// Any other type number names an avatar file; type 3 gives "Avatars/3.png". The cache
			// list is still keyed by the player ID.
			imageURL = "Avatars/" + profilePicType + ".png";
			DownloadS3Image (imageURL, (sprite) => {
				if (playerID == PlayerInfo.Instance.playerId && storeMyImage) {
					myProfilePic = sprite;
				}
				destination.sprite = sprite;
			}, true, hasImageCached("ProfilePicCacheList", playerID));
			break;
		}
	}

	public void DownloadAcademyLogo(ImageDownloadCallback callback, bool saveLocally) {

		int institutionID = GlobalData.Instance.CurrentInstitutionID;
		// ID 1 is requested as 0.png.
		if (institutionID == 1) {
			institutionID = 0;
		}
		DownloadAcademyLogo(institutionID, callback, saveLocally);
	}

	public void DownloadAcademyLogo(int institutionID, ImageDownloadCallback callback, bool saveLocally) {

		string imageURL = "AcademyLogo/" + institutionID + ".png";
		DownloadS3Image(imageURL, callback, saveLocally, hasImageCached("AcademyLogoCacheList", institutionID));
	}

	public void DownloadGroupPics(long groupID, Image destination) {

		string fileName = "GroupImages/" + groupID + ".png";
		DownloadS3Image (fileName, (sprite) => {
			destination.sprite = sprite;
		}, true, hasImageCached("GroupPicCacheList", groupID));
	}

	public void DeleteImage(long id, bool isGroup = false) {

		string fileName = getFileName (id, isGroup);

		// Removes a single key, the same one UploadImage builds, through the multi-object delete
		// request.
		var objectsToDelete = new List<KeyVersion>();
		objectsToDelete.Add(new KeyVersion { Key = fileName });

		DeleteObjectsRequest multiObjectDeleteRequest = new DeleteObjectsRequest
		{
			BucketName = S3BucketName,
			Objects = objectsToDelete
		};

		// Only the outcome is logged. The player's stored picture below is cleared without waiting
		// for this result.
		S3Client.DeleteObjectsAsync (multiObjectDeleteRequest, (responseObj) => {
			string debugMessage = string.Empty;
			if (responseObj.Exception == null)
			{
				debugMessage += "Got Response \n \n";
				debugMessage += string.Format("deleted objects \n");
				responseObj.Response.DeletedObjects.ForEach((deletedObject) =>
				{
					debugMessage += deletedObject.Key;
				});

			}
			else
			{
				debugMessage += "Got Exception \n";
			}
			Debug.Log(debugMessage);
		}, null);

		if (id == PlayerInfo.Instance.playerId) {
			myProfilePic = null;
		}
	}

	/// <summary>
	/// With hasCached the disk copy is used and S3 is not contacted; if that file is missing, the
	/// image is fetched as if it were not cached, and the callback gets null only when
	/// sendNullCallback is true.
	/// </summary>
	private void DownloadS3Image(string imageURL, ImageDownloadCallback callback, bool saveLocally, bool hasCached, 
		bool sendNullCallback = false) {

		if (hasCached) {
			Texture2D localTexture = getFileFromLocal (imageURL);
			if (localTexture != null) {
				Sprite localSprite = Sprite.Create (localTexture, new Rect (0, 0, localTexture.width, localTexture.height), new Vector2 (0, 0));
				callback (localSprite);
			} else {
				// Retries with hasCached false, so the image comes from S3. The ID stays on the
				// cache list, so later calls try the disk first again.
				DownloadS3Image (imageURL, callback, saveLocally, false, sendNullCallback);
			}
		} else {
			S3Client.GetObjectAsync(S3BucketName, imageURL, (responseObj) =>
			{
				byte[] data = null;
				var response = responseObj.Response;
				if (response != null) {
					Stream responseStream = response.ResponseStream;
					if (response.ResponseStream != null) {
						// Copies the response stream into memory in 16 KB chunks, because
						// LoadImage needs the whole byte array.
						byte[] buffer = new byte[16384];
						using (MemoryStream ms = new MemoryStream()) {
							int read;
							while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0) {
								ms.Write(buffer, 0, read);
							}
							data = ms.ToArray();
						}
						// LoadImage resizes the 2x2 texture to the size of the decoded image.
						Texture2D texture = new Texture2D(2, 2);
						texture.LoadImage(data);
						Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
						if (callback != null) {
							callback(sprite);
						}
						// The callback gets its sprite before the bytes are written to disk.
						if (saveLocally) {
							saveFileLocally(data, imageURL);
						}
					}
				} else {
					// A missing response is reported only when asked for, so most callers simply
					// keep their placeholder.
					if (sendNullCallback && callback != null) {
						callback (null);
					}
				}
			},null);
		}
	}

	private System.Collections.IEnumerator downloadImage(string imageURL, ImageDownloadCallback callback) {

		WWW www = new WWW (imageURL);
		yield return www;

		bool isImgDownloaded = true;
		// An 8x8 texture is treated as no image, so the callback is skipped and the placeholder
		// stays.
		if (www.error != null) {
			isImgDownloaded = false;
		} else if (www.texture.width == 8 && www.texture.height == 8) {
			isImgDownloaded = false;
		}
		if (callback != null && isImgDownloaded) {
			Texture2D texture = www.texture;
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
			callback(sprite);
		}
	}

	private Texture2D getFileFromLocal(string imagePath) {

		// Only the last two path parts form the disk path: "ProfilePics/Validated/5.png" reads
		// persistentDataPath/Validated/5.png. saveFileLocally uses the same mapping, so the two
		// must change together.
		string[] parts = imagePath.Split('/');
		string localPath = parts[parts.Length - 2] + "/" + parts[parts.Length - 1];
		localPath = Application.persistentDataPath + Path.DirectorySeparatorChar + localPath;

		if (File.Exists(localPath)) {
			byte[] localFileBytes = File.ReadAllBytes(localPath);
			Texture2D localTexture = new Texture2D(2, 2);
			localTexture.LoadImage (localFileBytes);
			return localTexture;
		}

		return null;
	}

	private string saveFileLocally(byte[] fileData, string imagePath) {

		string[] parts = imagePath.Split('/');
		// Creates the folder named by the second-to-last part before writing.
		string folderPath = Application.persistentDataPath + Path.DirectorySeparatorChar + parts[parts.Length - 2];
		string localPath = folderPath + "/" + parts[parts.Length - 1];

		Directory.CreateDirectory (folderPath);
		File.WriteAllBytes(localPath, fileData);

		return localPath;
	}

	private string saveTemporaryFileLocally(byte[] fileData, string fileName) {

		// Unlike saveFileLocally, this keeps the full key, so "ProfilePics/Uploaded/5.png" lands
		// under persistentDataPath at the same path deleteFile removes.
		fileName = Application.persistentDataPath + Path.DirectorySeparatorChar + fileName;

		// Cuts the folder at the last forward slash, which comes from the key itself.
		string filePath = fileName.Substring (0, fileName.LastIndexOf ("/", StringComparison.Ordinal));

		Directory.CreateDirectory (filePath);
		File.WriteAllBytes(fileName, fileData);

		return fileName;
	}

	private string getFileName(long id, bool isGroup) {
		// Upload and delete share these keys, one for group pictures and one for the player's
		// uploaded picture.
		return (isGroup ? "GroupImages/" : "ProfilePics/Uploaded/") + id + ".png";
	}

	/// <summary>
	/// Checks and records in one step. With a stored list "12,40", ID 40 returns true, while ID 7
	/// stores "12,40,7" and returns false. The next call for 7 then returns true, even if its image
	/// was never saved to disk.
	/// </summary>
	private bool hasImageCached(string cacheListKey, long id) {

		string cachedIds = LocalStorageUtils.getStringValue (cacheListKey);
		string[] ids = cachedIds.Split (',');
		int length = ids.Length;
		for (int index = 0; index < length; index++) {
			if (ids [index].Equals ("" + id)) {
				return true;
			}
		}

		if(length > 0) {
			cachedIds += ",";
		} else {
			cachedIds = string.Empty;
		}
		cachedIds += id;
		LocalStorageUtils.storeLocally (cacheListKey, cachedIds);
		return false;
	}

	/// <summary>
	/// Drops only the in-memory picture; files on disk and the cache lists remain.
	/// </summary>
	public void ClearCache() {
		myProfilePic = null;
	}
}
