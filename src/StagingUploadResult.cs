/// <summary>
/// Result of a staging upload, carrying only a uri string.
/// </summary>
public struct StagingUploadResult
{
	public string uri;
}
