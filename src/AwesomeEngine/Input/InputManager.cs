/*
 * Tracks named buttons from two sources: on-screen Button components registered by name, and, only
 * in the editor, Unity input buttons of the same name. Button press events update a held state for
 * each name and record each press as a click, which LateUpdate clears at the end of the frame. It
 * also turns on the gyroscope and multi-touch at start, and turns the gyroscope off on quit.
 */
using System.Collections.Generic;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using UnityEngine;

namespace AwesomeEngine.Input
{
	
	public class InputManager : Manager<InputManager>
	{
		private bool useKeys;
		/// <summary>
		/// Several buttons may share one name, and they all write to the same held state.
		/// </summary>
		private Dictionary<Button, string> buttons = new Dictionary<Button, string>();
		private Dictionary<string, bool> buttonsDown = new Dictionary<string, bool>();
		private HashSet<string> clicked = new HashSet<string>();
		
		protected override void AwakeManager()
		{
			useKeys = Application.isEditor;

			Gyroscope gyro = UnityEngine.Input.gyro;
			if(!gyro.enabled)
			{
				gyro.enabled = true;
			}
			
			UnityEngine.Input.multiTouchEnabled = true;
		}

		private void LateUpdate()
		{
			// Clicks are kept only until the end of the frame they happened in, so IsClicked
			// reports a press only to scripts that check later in that frame.
			if(clicked.Count > 0)
			{
				clicked.Clear();
			}
		}
		
		public void RegisterButton(string name, Button button)
		{
			buttons[button] = name;
			// When another button registers under a name that already exists, the existing held
			// state is kept.
			if(!buttonsDown.ContainsKey(name))
			{
				buttonsDown[name] = false;
			}
			button.OnPressedDown += OnButtonStateChanged;
			button.OnPressedUp += OnButtonStateChanged;
			button.onDestroy += OnButtonDestroy;
		}
		
		private void OnButtonStateChanged(GuiComponent sender)
		{
			Button button = (Button)sender;
			string name = buttons[button];
			SetDown(name, button.IsDown);
		}
		
		private void OnButtonDestroy(GuiComponent sender)
		{
			Button button = (Button)sender;
			// A button gone while held releases its name; the name's state stays in buttonsDown.
			if(button.IsDown)
			{
				SetDown(buttons[button], false);
			}
			button.OnPressedDown -= OnButtonStateChanged;
			button.OnPressedUp -= OnButtonStateChanged;
			buttons.Remove(button);
		}

		/// <summary>
		/// Determines if a button is currently being held down
		/// </summary>
		/// <param name="name">
		/// A <see cref="System.String"/>
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool IsDown(string name)
		{
			if(useKeys)
			{
				// In the editor, a name counts as held if either its input button or its
				// registered on-screen button is down.
				return buttonsDown.ContainsKey(name) ? UnityEngine.Input.GetButton(name) || buttonsDown[name] : UnityEngine.Input.GetButton(name);
			}
			else
			{
				return buttonsDown.ContainsKey(name) ? buttonsDown[name] : false;
			}
		}
		
		/// <summary>
		/// Determines if a button was just clicked / pressed
		/// </summary>
		public bool IsClicked(string name)
		{
			if(useKeys)
			{
				return UnityEngine.Input.GetButtonDown(name) || clicked.Contains(name);
			}
			else
			{
				return clicked.Contains(name);
			}
		}
		
		/// <summary>
		/// Triggers a button state
		/// </summary>
		public void SetDown(string name, bool down)
		{
			// Names that were never registered are ignored.
			if(!buttonsDown.ContainsKey(name))
			{
				return;
			}
			
			// Only a change from up to down counts as a click; a repeated down report while held
			// adds nothing.
			if(!buttonsDown[name] && down)
			{
				clicked.Add(name);
			}
			buttonsDown[name] = down;
		}
		
		protected virtual void OnApplicationQuit()
		{
			UnityEngine.Input.gyro.enabled = false;
		}
	}
}
