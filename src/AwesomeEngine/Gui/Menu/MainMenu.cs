/*
 * Main menu screen. The play button loads the level named "LoadingTheCity" through AwesomeCore,
 * and Escape quits. Each time the menu is enabled, the main camera's Animation component is given
 * cameraAnimation and played.
 */
using UnityEngine;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;

namespace AwesomeEngine.Gui.Menu
{
	using Input = UnityEngine.Input;
	public class MainMenu : Menu
	{
		public AnimationClip cameraAnimation;

		public Button buttonToggleSound;
		public Button buttonPlay;
		public Button buttonMoreGames;

		private void Awake()
		{
			buttonPlay.OnClicked += OnPlayClicked;
			buttonMoreGames.OnClicked += OnMoreGamesClicked;
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				AwesomeCore.Quit();
			}
		}

		/// <summary>
		/// This runs on every enable, so returning to the menu plays the camera animation again. It
		/// requires the GameManager singleton and an Animation component on the main camera.
		/// </summary>
		private void OnEnable()
		{
			GameManager gameManager = Manager<GameManager>.Instance;

			Camera camera = gameManager.MainCamera;
			Animation cameraAnimation = camera.GetComponent<Animation>();
			cameraAnimation.clip = this.cameraAnimation;
			cameraAnimation.Play();
		}
			
		private void Start()
		{
		}

		private void OnPlayClicked(GuiComponent sender)
		{
			AwesomeCore core = AwesomeCore.Instance;

			core.LoadLevel("LoadingTheCity");
		}

		private void OnMoreGamesClicked(GuiComponent sender)
		{
		}
	}
}
