/*
 * Saves and deletes PNG images under subfolders of Application.persistentDataPath through one
 * lazily created shared instance. SetFilePath is the common step: it flattens a URL or path into a
 * file name, points mainDirectoryPath at the subfolder, creates that folder and returns the full
 * path. SaveImage and DeleteImage then use that path. Because every SetFilePath call overwrites
 * mainDirectoryPath, that field holds the folder used last.
 */
using System;
using System.IO;
using UnityEngine;

public class FileOperationsManager
{
    public string mainDirectoryPath;

    public string ImagePath = "Images";

    public string ProfileImagesPath = "Profile";

    public event Action<string> UserInformationReceived;

    private static FileOperationsManager fileOperationsManager = null;

    /// <summary>
    /// Returns the same instance on every call after the first, but the constructor is public, so
    /// other instances can still be created directly.
    /// </summary>
    public static FileOperationsManager CreateFileOperationsManager()
    {
        if (fileOperationsManager == null)
            fileOperationsManager = new FileOperationsManager();
        return fileOperationsManager;
    }

    public void CreateDirectory()
    {
        if (File.Exists(mainDirectoryPath) == false)
        {
            Directory.CreateDirectory(mainDirectoryPath);
        }
    }

    public void DeleteImage(string fileUrl, string directoryPath)
    {
        string finalPath = SetFilePath(fileUrl,directoryPath);
        if (File.Exists(finalPath))
            File.Delete(finalPath);
    }

    public void SaveImage(string fileSavePath, Texture2D texture,string directoryPath)
    {
        string path = SetFilePath(fileSavePath,directoryPath);
        File.WriteAllBytes(path, texture.EncodeToPNG());
    }

    public string SetFilePath(string imageUrl, string directoryPath)
    {
        string fileSavePath = string.Empty;
        // Removing slashes and then colons turns a path into a single file name, e.g. img/2/a.png
        // becomes img2a.png.
        if (imageUrl.Contains("/"))
        {
            fileSavePath = imageUrl.Replace("/", string.Empty);
        }
        else
        {
            fileSavePath = imageUrl;
        }

        if (fileSavePath.Contains(":"))
        {
            fileSavePath = fileSavePath.Replace(":", string.Empty);
        }

        mainDirectoryPath = Application.persistentDataPath + "/" + directoryPath;

        CreateDirectory();

        return mainDirectoryPath + "/" + fileSavePath;
    }

    public void DeleAllFiles(string directoryPath)
    {
        string filePath = Application.persistentDataPath + "/" + directoryPath;
        if (System.IO.Directory.Exists(filePath))
        {
            System.IO.DirectoryInfo di = new DirectoryInfo(filePath);

            // Deletes only the files directly inside the folder; subfolders and the folder itself
            // are left in place.
            FileInfo[] files = di.GetFiles("*.*");
            foreach (FileInfo file in files)
            {
                file.Delete();
            }
        }
    }
}
