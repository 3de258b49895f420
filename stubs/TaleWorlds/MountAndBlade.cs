// Stand-in for the game's API (TaleWorlds.MountAndBlade), written from the mod's calls; not the game's code.
using TaleWorlds.Core;

namespace TaleWorlds.MountAndBlade
{
    /// <summary>The game creates the module's SubModule class and calls these.</summary>
    public abstract class MBSubModuleBase
    {
        protected internal virtual void OnSubModuleLoad() { }

        protected internal virtual void OnGameStart(Game game, IGameStarter gameStarterObject) { }
    }
}
