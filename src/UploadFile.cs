using System;
using System.Collections;
using System.IO;
using Device;
using MivoNor.Utils;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Profile picture upload. A camera or gallery picture is cropped square, cached as the user's
/// picture, shown on profileTexture and uploaded. The upload service answers with the stored
/// picture's uri (StagingUploadResult), which becomes the user's profilePicURL and is passed on
/// through fileUploaded.
/// </summary>
public class UploadFile : MonoBehaviour
{
    public static UploadFile instance = null;

    public UITexture profileTexture;

    public event Action<string> fileUploaded;

    /// <summary>
    /// Where pictures are posted; the scene sets it.
    /// </summary>
    public string uploadURL = "https://upload.example/profile-picture";
    public int pictureSize = 256;

    void Awake()
    {
        // The first instance survives scene loads; any later instance destroys its own object.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    /// <summary>
    /// The user's cached picture file, the same one DownloadAndCacheImages loads for that user.
    /// </summary>
    public string localName(string userId)
    {
        FileOperationsManager fileOperationsManager = FileOperationsManager.CreateFileOperationsManager();
        return fileOperationsManager.SetFilePath(userId, fileOperationsManager.ProfileImagesPath);
    }

    public void CameraSelect(string localPath)
    {
        DevicePicker.TakePicture(picture => PictureSelected(picture, localPath));
    }

    public void GallerySelect(string localPath)
    {
        DevicePicker.PickFromGallery(picture => PictureSelected(picture, localPath));
    }

    /// <summary>
    /// No picture means the player closed the picker, and nothing changes.
    /// </summary>
    void PictureSelected(byte[] picture, string localPath)
    {
        if (picture == null)
            return;

        Texture2D image = new Texture2D(2, 2);
        image.LoadImage(picture);
        Texture2D croppedImage = TextureTools.ResampleAndCrop(image, pictureSize, pictureSize);
        Destroy(image);

        File.WriteAllBytes(localPath, croppedImage.EncodeToPNG());
        profileTexture.mainTexture = croppedImage;
        UploadScreenShot(croppedImage);
    }

    /// <summary>
    /// Callers pass the shown texture cast to Texture2D; null (not a Texture2D) sends nothing.
    /// </summary>
    public void UploadScreenShot(Texture2D texture)
    {
        if (texture == null)
            return;

        StartCoroutine(Upload(texture.EncodeToPNG()));
    }

    IEnumerator Upload(byte[] picture)
    {
        UserModel currentUser = MonoSingleton<UserRegistrationManager>.Instance.currentUser;
        MonoSingleton<LoadingManager>.Instance.ShowLoading(true, "Please wait...");

        WWWForm form = new WWWForm();
        form.AddField("userId", currentUser.userId);
        form.AddBinaryData("image", picture, currentUser.userId + ".png");
        WWW www = new WWW(uploadURL, form.data, form.headers);
        yield return www;

        MonoSingleton<LoadingManager>.Instance.ShowLoading(false, "Please wait...");
        if (www.error == null)
        {
            StagingUploadResult uploadResult = JsonConvert.DeserializeObject<StagingUploadResult>(www.text);
            // The new URL is saved on the server with the rest of the user's data.
            currentUser.scriptData.profilePicURL = uploadResult.uri;
            UserProfileManager.GetUserProfileManager().UpdatePreferencesOnGS(currentUser);
            if (fileUploaded != null)
            {
                fileUploaded(uploadResult.uri);
            }
        }
        else
        {
            Debug.Log("Picture upload failed: " + www.error);
            MonoSingleton<PopupManager>.Instance.ShowPopup(true, PopupManager.PopupType.Ok, ErrorMessages.InternetAlert, "Yes", "No", "OK");
        }
    }
}
