// Stand-in for the GameSparks SDK's IGameSparksTimer (GameSparks.Platforms): only named, as the
// base of the game's IControlledTimer; nothing implements it.
namespace GameSparks.Platforms
{
	public interface IGameSparksTimer
	{
	}
}
