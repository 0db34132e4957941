using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Profile pictures, cached as one file per user id in FileOperationsManager's profile image
/// folder (emptied at logout). A picture not cached yet shows the default texture while it
/// downloads; ImageDownloaded then gives the user id, and the screens load it again.
/// </summary>
public class DownloadAndCacheImages : MonoBehaviour
{
    public static DownloadAndCacheImages instance = null;

    public event Action<string> ImageDownloaded;

    private FileOperationsManager m_fileOperationsManager;
    /// <summary>
    /// Downloads in progress; ImageData equals the save path (the user id) it was made with.
    /// </summary>
    private List<ImageData> m_downloads = new List<ImageData>();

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

        m_fileOperationsManager = FileOperationsManager.CreateFileOperationsManager();
    }

    /// <summary>
    /// The default texture is given defaultName, the name screens check before destroying a shown
    /// texture, so only downloaded ones get destroyed.
    /// </summary>
    public void LoadImageFromFile(UITexture texture, Texture defaultTexture, string url, string userId, string defaultName)
    {
        string path = m_fileOperationsManager.SetFilePath(userId, m_fileOperationsManager.ProfileImagesPath);
        if (File.Exists(path))
        {
            Texture2D image = new Texture2D(2, 2);
            image.LoadImage(File.ReadAllBytes(path));
            image.name = userId;
            texture.mainTexture = image;
            return;
        }

        defaultTexture.name = defaultName;
        texture.mainTexture = defaultTexture;

        // A user without a picture URL keeps the default; a download already running is not
        // started twice.
        if (!string.IsNullOrEmpty(url) && !m_downloads.Exists(download => download.Equals(userId)))
        {
            StartCoroutine(DownloadImageFromServer(new ImageData(string.Empty, userId), url));
        }
    }

    /// <summary>
    /// Saves the picture under imageData.fileSavePath and raises ImageDownloaded with it. A failed
    /// download is only logged, so the default picture stays.
    /// </summary>
    public IEnumerator DownloadImageFromServer(ImageData imageData, string url)
    {
        m_downloads.Add(imageData);
        WWW www = new WWW(url);
        yield return www;
        m_downloads.Remove(imageData);

        if (www.error == null)
        {
            m_fileOperationsManager.SaveImage(imageData.fileSavePath, www.texture, m_fileOperationsManager.ProfileImagesPath);
            if (ImageDownloaded != null)
            {
                ImageDownloaded(imageData.fileSavePath);
            }
        }
        else
        {
            Debug.Log("Image download failed: " + url + " " + www.error);
        }
    }
}
