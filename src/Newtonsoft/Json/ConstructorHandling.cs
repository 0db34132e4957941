/*
 * Choice between default constructor rules and also allowing non-public parameterless
 * constructors.
 */
namespace Newtonsoft.Json
{
	public enum ConstructorHandling
	{
		Default = 0,
		AllowNonPublicDefaultConstructor = 1
	}
}
