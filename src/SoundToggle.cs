/*
 * Shows one of two buttons to reflect the AudioManager's sound setting: the on button when sound
 * is enabled and the off button otherwise. Clicking the visible button flips the setting and swaps
 * which button is active.
 */
using UnityEngine;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Audio;

public class SoundToggle : GuiComponent
{
	public Button buttonSoundOn;
	public Button buttonSoundOff;

    protected override void AwakeComponent()
    {
        buttonSoundOn.OnClicked += OnSoundDisableClicked;
		buttonSoundOff.OnClicked += OnSoundEnableClicked;

		UpdateSoundToggle();
    }

	private void UpdateSoundToggle()
	{
		AudioManager audio = Manager<AudioManager>.Instance;
		// Without an AudioManager, both buttons keep whatever active state they already had.
		if (audio == null)
		{
			return;
		}
		
		// Exactly one of the two buttons is active afterward, matching SoundEnabled.
		buttonSoundOn.gameObject.SetActive(audio.SoundEnabled);
		buttonSoundOff.gameObject.SetActive(!audio.SoundEnabled);
	}

	public void OnSoundEnableClicked(GuiComponent sender)
	{
		AudioManager audio = Manager<AudioManager>.Instance;
		audio.SetSoundEnabled(true);
		
		UpdateSoundToggle();
	}

	public void OnSoundDisableClicked(GuiComponent sender)
	{
		AudioManager audio = Manager<AudioManager>.Instance;
		audio.SetSoundEnabled(false);
		
		UpdateSoundToggle();
	}
}
