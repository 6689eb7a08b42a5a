/*
 * Empty base type that marks a component as a HUD part, so HudManager can instantiate it and index
 * it by type.
 */
using UnityEngine;
using AwesomeEngine.Gui;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.World;

namespace AwesomeEngine.Gui.Hud.Parts
{
	public class HudPart : MonoBehaviour
	{
	}
}
