using AwesomeEngine.Core.Managers;
using RenviRel.World;

namespace RenviRel.Management.GameModes.Default
{
	public class DefaultGameMode : AwesomeEngine.Gameplay.GameMode.GameMode
	{
		protected override void AwakeGameMode()
		{
			WorldManager w = Manager<WorldManager>.Instance;
			w.AddPlayer<OcPlayer>();
		}
	}
}
