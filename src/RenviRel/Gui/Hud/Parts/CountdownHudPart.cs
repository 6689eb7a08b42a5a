/*
 * Holds a TextMesh reference for a HUD part and has no behaviour of its own.
 */
using UnityEngine;

using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud.Parts;

using RenviRel.Management;

namespace RenviRel.Gui.Hud.Parts
{
    public class CountdownHudPart : HudPart
    {
        public TextMesh textCountdown;
    }
}
