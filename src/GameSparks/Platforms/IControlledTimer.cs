/*
 * Timer interface that adds an Update call taking a tick count.
 */
namespace GameSparks.Platforms
{
	public interface IControlledTimer : IGameSparksTimer
	{
		void Update(long ticks);
	}
}
