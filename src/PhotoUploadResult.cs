/// <summary>
/// Result of a photo upload, carrying an id and a post_id string.
/// </summary>
public struct PhotoUploadResult
{
	public string id;
	public string post_id;
}
