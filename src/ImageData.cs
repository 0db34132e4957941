/*
 * Pairs an upload id with a saved file path. Equals compares against a path string with
 * culture-aware CompareTo, and a null argument throws.
 */
using System;

public class ImageData : IEquatable<string>
{
    public string uploadId;
    public string fileSavePath;

    public ImageData(string uploadId, string fileSavePath)
    {
        this.uploadId = uploadId;
        this.fileSavePath = fileSavePath;
    }

    public bool Equals(string fileSavePath)
    {
        bool equals = false;
        if (fileSavePath.CompareTo(this.fileSavePath) == 0)
        {
            equals = true;
        }
        else
        {
            equals = false;
        }
        return equals;
    }
}
