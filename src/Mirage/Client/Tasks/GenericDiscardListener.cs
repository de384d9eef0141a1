/*
 * Animates a card being discarded by an ability, with separate local-player and remote-player
 * paths. Both paths play a card effect at the source tile. On the local path, the card whose id is
 * in GenericValue then tweens into the bin anchor while the bin's extract card is shown, and
 * onFinished runs after a final delay. The remote path shows only the tile effect and finishes
 * after abilityToShowTime plus 0.3 seconds.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
  public class GenericDiscardListener : GenericEffectListener
  {
    private ServiceReference<PlayerCardVisualsController> playerCardVisuals;
    [SerializeField] private float abilityToShowTime = 0.5f;
    [SerializeField] private float showToDiscardTime = 0.5f;
    [SerializeField] private float discardToHideTime = 0.5f;
    [SerializeField] private float hideToFinishTime = 0.5f;
    
    public override bool ShowTrigger { get { return true; } }
    
    public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      // GenericValue holds the card id used by the local path. Without one there is nothing to
      // animate, so completion is reported immediately.
      if (string.IsNullOrEmpty(gameResult.GenericValue)) {
        onFinished();
        return;
      }
      Routine.Start(Discard(gameResult, onFinished));
    }

    private IEnumerator Discard(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      // Any player type other than RemotePlayer takes the local path.
      if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer) {
        yield return ShowRemotePlayerEffect(gameResult, onFinished);
      } else {
        yield return ShowLocalPlayerEffect(gameResult, onFinished);
      }
    }
    
    private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      Card card = ClientModel<Card>.FromId(gameResult.GenericValue);
      CardVisuals visuals = visualsManager.Reference.GetPersistentCardVisuals(card, CardVisuals.Size.Small);
      // The tile effect covers the show, pre-discard and finish delays but not the tween time.
      // With the defaults it lasts 1.5 s of a sequence that takes about 2 s.
      float duration = abilityToShowTime + showToDiscardTime + hideToFinishTime;
      SpawnEffectAtTile(gameResult.SourceTile, Pooling.VisualEffectsPoolDataItem.GenericCardEffect, duration: duration);
      yield return new WaitForSeconds(abilityToShowTime);
      playerCardVisuals.Reference.BinController.ShowExtractCard();
      yield return new WaitForSeconds(showToDiscardTime);
      // The card tweens to the bin anchor over discardToHideTime and scales to 0.7. The coroutine
      // waits for the tween to complete before hiding the extract card.
      yield return visuals.AnimateTo(discardToHideTime, playerCardVisuals.Reference.BinController.CardAnchor, null, Vector3.one * 0.7f, false, CardVisuals.Size.None).WaitForCompletion();
      playerCardVisuals.Reference.BinController.HideExtractCard();
      yield return new WaitForSeconds(hideToFinishTime);
      onFinished();
    }

    private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      float duration = abilityToShowTime;
      SpawnEffectAtTile(gameResult.SourceTile, Pooling.VisualEffectsPoolDataItem.GenericCardEffect, duration: duration);
      // The wait runs 0.3 s past the tile effect's duration, so with the defaults onFinished fires
      // at 0.8 s.
      yield return new WaitForSeconds(abilityToShowTime + 0.3f);
      onFinished();
    }
  }
}
