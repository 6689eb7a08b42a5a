/*
 * When the game mode wakes, it adds one OcPlayer to the world.
 */
using AwesomeEngine.Core.Managers;
using RenviRel.World;

namespace RenviRel.Management.GameModes.Default
{
	public class DefaultGameMode : AwesomeEngine.Gameplay.GameMode.GameMode
	{
		protected override void AwakeGameMode()
		{
			Manager<WorldManager>.Instance.AddPlayer<OcPlayer>();
		}
	}
}
