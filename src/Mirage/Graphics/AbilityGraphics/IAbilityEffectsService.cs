using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    /// <summary>
    /// Where ability effects fly to and from: each player's base and mana display.
    /// </summary>
    public interface IAbilityEffectsService
    {
        ManaDisplayController LocalManaDisplayController { get; }
        ManaDisplayController RemoteManaDisplayController { get; }
        Vector3 GetPlayerBasePosition(PlayerType playerType);
        Vector3 GetEnemyBasePosition(PlayerType playerType);
        RectTransform GetManaIconForPlayer(PlayerType playerType);
        ManaDisplayController GetManaDisplayControllerForPlayer(PlayerType playerType);
    }
}
