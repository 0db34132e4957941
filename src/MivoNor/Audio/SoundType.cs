/*
 * Serializable audio categories, numbered zero to three.
 */
namespace MivoNor.Audio
{
	[System.Serializable]
	public enum SoundType
	{
		Ambience = 0,
		Sfx = 1,
		Music = 2,
		Vox = 3
	}
}
