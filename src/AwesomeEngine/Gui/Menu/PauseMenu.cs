/*
 * Pause menu with optional resume, restart and quit buttons. Stacking it mutes audio and pauses
 * the core; unstacking it restores the volume from the sound setting and unpauses. Restart and
 * quit load scenes by name.
 */
using AwesomeEngine.Audio;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using UnityEngine;

namespace AwesomeEngine.Gui.Menu
{
	public class PauseMenu : Menu
	{
		public Button buttonResume;
		public Button buttonRestart;
		public Button buttonQuit;
		
		private void Awake()
		{
			// Unassigned buttons are skipped, so a layout may leave out any of them.
			if(buttonResume)
			{
				buttonResume.OnClicked += OnResumeClicked;
			}
			if(buttonRestart)
			{
				buttonRestart.OnClicked += OnRestartClicked;
			}
			if(buttonQuit)
			{
				buttonQuit.OnClicked += OnQuitClicked;
			}
		}
		
		private void OnResumeClicked(GuiComponent sender)
		{
			AwesomeCore.Instance.IsPaused = false;
			MenuManager menuMgr = Manager<MenuManager>.Instance;
			// While this menu is on top, DeactivateMenu pops it and so also runs OnUnstacked,
			// which restores audio.
			menuMgr.DeactivateMenu();
		}
		
		private void OnRestartClicked(GuiComponent sender)
		{
			AudioManager audioMgr = Manager<AudioManager>.Instance;
			audioMgr.Volume = audioMgr.SoundEnabled ? 1f : 0f;
			AwesomeCore.Instance.LoadLevel("LoadingTheCity");
		}
		
		private void OnQuitClicked(GuiComponent sender)
		{
			AudioManager audioMgr = Manager<AudioManager>.Instance;
			audioMgr.Volume = audioMgr.SoundEnabled ? 1f : 0f;
			AwesomeCore.Instance.LoadLevel("LoadingMainMenu");
		}

		public override void OnStacked ()
		{
			AudioManager audioMgr = Manager<AudioManager>.Instance;
			audioMgr.Volume = 0f;
			AwesomeCore.Instance.IsPaused = true;
		}
		
		public override void OnUnstacked ()
		{
			AudioManager audioMgr = Manager<AudioManager>.Instance;
			// Volume goes back to 1 only if sound is enabled; otherwise it stays at 0.
			audioMgr.Volume = audioMgr.SoundEnabled ? 1f : 0f;
			AwesomeCore.Instance.IsPaused = false;
		}
	}
}
