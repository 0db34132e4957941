/// <summary>
/// Response shape filled from JSON by matching the field names exampleName and text.
/// </summary>
public class DemoResponseModel
{
	public string exampleName;
	public string text;
}
