/*
 * Starts a level. Start finds the gameplay manager and config by object name, then runs a
 * coroutine that waits 0.2 s and plays the non-skippable ad. After the ad it destroys the loader
 * one second later and starts the game.
 */
using System.Collections;
using UnityEngine;

namespace SylaVio.Beardy.Adventure
{
	public class GameInitial : MonoBehaviour
	{
		public GameObject loader;


		private Config config;

		private GameSettings settings;

		private AdCommercial adCommercial;
		private GameplayManager gameplayManager;

		private bool initialated;

		private bool adCommercialVideoLoaded;

		private void Start()
		{
			initialated = false;
			gameplayManager = GameObject.Find("GameplayManager").GetComponent<GameplayManager>();
			config = GameObject.Find("config").GetComponent<Config>();
			settings = config.GetGameSettings();
			adCommercial = Common.Instance.GetAdCommercial();
			// Run on UniRx's dispatcher, so the coroutine lives on that object rather than this
			// one.
			UniRx.MainThreadDispatcher.StartCoroutine(PlayCommercial());
		}
		
		private IEnumerator PlayCommercial() {
			yield return new WaitForSeconds(0.2f);
			
			yield return adCommercial.Show(AdCommercialType.NonSkippable);
			if (loader != null) {
				Destroy(loader, 1);
			}
			if (initialated) {
				yield return null;
			}
			initialated = true;
			yield return gameplayManager.StartGame();
		}
	}
}
