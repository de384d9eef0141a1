/*
 * Shows an ability drawing a card, with separate local-player and remote-player paths as in the
 * discard flow. Both paths spawn a card effect at the source tile. The local path also shows the
 * bin's extract card, and it calls onFinished before hiding that card, so the caller continues
 * while the hide delay is still running. The remote path only plays the tile effect.
 */
using System;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
  public class GenericDrawCardListener : GenericEffectListener
  {
    private ServiceReference<PlayerCardVisualsController> playerCardVisuals;
    [SerializeField] private float abilityToShowTime = 0.5f;
    [SerializeField] private float showToDrawTime = 0.5f;
    [SerializeField] private float drawToHideTime = 0.5f;
    
    public override bool ShowTrigger { get { return true; } }
    
    public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      // An empty GenericValue reports completion immediately and shows no effect.
      if (string.IsNullOrEmpty(gameResult.GenericValue)) {
        onFinished();
        return;
      }
      Routine.Start(DrawCard(gameResult, onFinished));
    }

    private IEnumerator DrawCard(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer) {
        yield return ShowRemotePlayerEffect(gameResult, onFinished);
      } else {
        yield return ShowLocalPlayerEffect(gameResult, onFinished);
      }
    }
    
    private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      // The tile effect spans all three delays, 1.5 s with the defaults, matching the full local
      // sequence.
      float duration = abilityToShowTime + showToDrawTime + drawToHideTime;
      SpawnEffectAtTile(gameResult.SourceTile, Pooling.VisualEffectsPoolDataItem.GenericCardEffect, duration: duration);
      yield return new WaitForSeconds(abilityToShowTime);
      playerCardVisuals.Reference.BinController.ShowExtractCard();
      yield return new WaitForSeconds(showToDrawTime);
      // Completion is signalled mid-sequence: onFinished fires at abilityToShowTime +
      // showToDrawTime (1 s by default). The coroutine keeps running and hides the extract card
      // drawToHideTime later.
      onFinished();
      yield return new WaitForSeconds(drawToHideTime);
      playerCardVisuals.Reference.BinController.HideExtractCard();
    }
    
    private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      float duration = abilityToShowTime;
      SpawnEffectAtTile(gameResult.SourceTile, Pooling.VisualEffectsPoolDataItem.GenericCardEffect, duration: duration);
      // Remote draws finish 0.3 s after the tile effect's duration, which is 0.8 s with the
      // defaults.
      yield return new WaitForSeconds(abilityToShowTime + 0.3f);
      onFinished();
    }
  }
}
