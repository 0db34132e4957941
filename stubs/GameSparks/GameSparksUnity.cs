// Stand-in for the GameSparks SDK's GameSparksUnity component (GameSparks.Platforms), placed in the
// boot scene: one instance, kept across scene loads; its Start connects GS, its Update delivers
// what GS has queued (connection changes, answers, pushed messages) on the main thread.
using UnityEngine;
using GameSparks.Core;

namespace GameSparks.Platforms
{
	public class GameSparksUnity : MonoBehaviour
	{
		static GameSparksUnity instance;

		void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			if (instance == this)
				GS.Connect();
		}

		void Update()
		{
			if (instance == this)
				GS.Deliver();
		}
	}
}
