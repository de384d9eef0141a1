/*
 * Walks the local player through the first stage as a chain of steps driven by game results and
 * taps. Each step shows a CanvasGroup or balloon, waits for a tap or a GameResultQueue result,
 * records it with EndTutorialStep and then starts the next. Each listener is added just before it
 * is needed and removed in its own handler. OnCombat sits outside that chain: it is added at start
 * and fires on the first attack, whenever that comes. Auto movement and combat both stop the game
 * through Time.timeScale using the shared timescaleTween, while their UI tweens ignore time scale
 * so they still play.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;
using DG.Tweening;
namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class Stage1Tutorial : StageTutorial
    {
        [Header("Placement Rules")]
        [SerializeField]
        private string placementRulesTitle;
        [SerializeField]
        private string placementRulesDescription;

        [Header("Front line Rules")]
        [SerializeField]
        private CanvasGroup frontLineGroup;
        [Header("Auto Movement Rules")]
        [SerializeField]
        private CanvasGroup autoMovementGroup;
        [Header("Front line Movement Rules")]
        [SerializeField]
        private CanvasGroup frontLineAdvanceGroup;
        [Header("End Turn Rules")]
        [SerializeField]
        private CanvasGroup endTurnGroup;
        [Header("Movement Rules")]
        [SerializeField]
        private CanvasGroup movementGroup;
        [SerializeField]
        private RectTransform cardPosition;

        [Header("Base Rules")]
        [SerializeField]
        private CanvasGroup baseGroup;

        [Header("Strenght Rules")]
        [SerializeField]
        private CanvasGroup strenghtGroup;

        [Header("Combat Rules")]
        [SerializeField]
        private string combatTitle;
        [SerializeField]
        private string combatDescription;
        private ServiceReference<PlayerCardVisualsController> handVisuals;
        private ServiceReference<IGameService> gameService;
        /// <summary>
        /// Read through gameService on every access, so the game service must be available whenever
        /// a listener is added or removed.
        /// </summary>
        private GameResultQueue resultQueue { get { return gameService.Reference.GameResultQueue; } }
        protected override void OnTutorialStarted()
        {
            // Base setup sets the done button and bin state. The TurnStarted listener is filtered
            // to the local player, so the chain waits for their first turn.
            base.OnTutorialStarted();
            resultQueue.AddResultListener<TurnStarted>(ShowBaseRules, IsPlayerMe);
            resultQueue.AddResultListener<TileObjectAttacked>(OnCombat);

            // Each panel starts inactive and at zero alpha, so the later DOFade(1, 0.4f) calls
            // fade it in from nothing.
            frontLineGroup.gameObject.SetActive(false);
            frontLineGroup.alpha = 0;

            frontLineAdvanceGroup.gameObject.SetActive(false);
            frontLineAdvanceGroup.alpha = 0;

            movementGroup.gameObject.SetActive(false);
            movementGroup.alpha = 0;

            baseGroup.gameObject.SetActive(false);
            baseGroup.alpha = 0;

            strenghtGroup.gameObject.SetActive(false);
            strenghtGroup.alpha = 0;
        }

        /// <summary>
        /// Listener filter that passes only results whose player is the local player, so opponent
        /// turns are ignored.
        /// </summary>
        private bool IsPlayerMe(IPlayerResult gameResult)
        {
            return gameResult.Player.GetPlayerType() == PlayerType.LocalPlayer;
        }

        private void ShowBaseRules(TurnStarted gameResult)
        {
            // Removed with the same filter on the first call, so only the first local turn opens
            // the base rules.
            resultQueue.RemoveResultListener<TurnStarted>(ShowBaseRules, IsPlayerMe);
            tutorialWidgets.TapToContinue(() => {
                ContinueBaseRules();
            });
            baseGroup.gameObject.SetActive(true);
            baseGroup.DOFade(1, 0.4f);
        }

        private void ContinueBaseRules()
        {
            // Step numbers rise from 1 to 9 along the chain. The next panel appears only from the
            // OnComplete of this fade-out.
            EndTutorialStep("Explains how to win", 1);
            baseGroup.DOFade(0, 0.4f).OnComplete(() =>
            {
                ShowFrontlineRules();
            });
        }

        private void ShowFrontlineRules()
        {
            baseGroup.gameObject.SetActive(false);
            tutorialWidgets.TapToContinue(() => {
                ContinueFrontLineRules();
            });
            frontLineGroup.gameObject.SetActive(true);
            frontLineGroup.DOFade(1, 0.4f);
        }

        private void ContinueFrontLineRules()
        {
            EndTutorialStep("Explains the Placement rules", 2);
            frontLineGroup.DOFade(0, 0.4f).OnComplete(() =>
            {
                ShowPlacementRules();
            });
        }

        //place first card
        private void ShowPlacementRules()
        {
            // This balloon has no tap callback. The chain moves on only when the next UnitSpawned
            // result arrives, so placing a unit ends the step.
            frontLineGroup.gameObject.SetActive(false);
            resultQueue.AddResultListener<UnitSpawned>(OnPlacedFirstUnit);
            tutorialWidgets.ShowBalloon(placementRulesTitle, placementRulesDescription, 338);
        }

        private void OnPlacedFirstUnit(UnitSpawned gameResult)
        {
            EndTutorialStep("Explains placing units", 3);
            // Removed so that later spawns do not repeat the step.
            resultQueue.RemoveResultListener<UnitSpawned>(OnPlacedFirstUnit);
            tutorialWidgets.HideBalloon();

            //show front line movement
            Routine.WaitForSeconds(0.5f, () =>
            {
                tutorialWidgets.TapToContinue(() => {
                    EndFrontLineAdvance();
                });
            });
            frontLineAdvanceGroup.gameObject.SetActive(true);
            // The fade waits 1 s, longer than the 0.5 s before the tap handler is armed.
            frontLineAdvanceGroup.DOFade(1, 0.4f).SetDelay(1);
        }

        private void EndFrontLineAdvance()
        {
            // SetUpdate(true) runs the fade on unscaled time, so it completes even when
            // Time.timeScale is 0.
            frontLineAdvanceGroup.DOFade(0, 0.4f).SetUpdate(true).OnComplete(() =>
            {
                ContinueFrontlineAdvance();
            });
        }

        private void ContinueFrontlineAdvance()
        {
            EndTutorialStep("Explains the frontline", 4);
            frontLineAdvanceGroup.gameObject.SetActive(false);
            Routine.WaitForSeconds(0.1f, () => {
                ShowEndTurn();
            });
        }

        //click on the done button
        private void ShowEndTurn()
        {
            // Options and settings are closed and blocked during the end turn prompt, and
            // EndTurnRules unblocks them.
            tutorialWidgets.CloseConcedeAndOptions();
            tutorialWidgets.BlockSettings();

            // There is no IsPlayerMe filter here, so the next TurnStarted closes this step
            // whichever player's turn it is.
            resultQueue.AddResultListener<TurnStarted>(EndTurnRules);
            endTurnGroup.gameObject.SetActive(true);
            endTurnGroup.DOFade(1, 0.4f).SetDelay(1f);
        }

        private void EndTurnRules(TurnStarted result)
        {
            EndTutorialStep("Explains ending the turn", 5);
            tutorialWidgets.UnblockSettings();
            resultQueue.RemoveResultListener<TurnStarted>(EndTurnRules);
            endTurnGroup.DOFade(0, 0.4f).OnComplete(() => {
                endTurnGroup.gameObject.SetActive(false);
            });

            // This is a two-stage wait: first the local player's next turn, then the first
            // TileObjectAdvanced inside it.
            resultQueue.AddResultListener<TurnStarted>(OnAutoMovementStartTurn, IsPlayerMe);
        }

        //wait for the player start turn
        private void OnAutoMovementStartTurn(TurnStarted gameResult)
        {
            resultQueue.RemoveResultListener<TurnStarted>(OnAutoMovementStartTurn, IsPlayerMe);
            resultQueue.AddResultListener<TileObjectAdvanced>(OnAutoMovementStartMove);
        }

        /// <summary>
        /// The handler receives an onFinished callback with the result. It holds that callback
        /// until the player has tapped and the time scale has started ramping back up.
        /// </summary>
        private void OnAutoMovementStartMove(TileObjectAdvanced gameResult, System.Action onFinished)
        {
            resultQueue.RemoveResultListener<TileObjectAdvanced>(OnAutoMovementStartMove);
            // Game time stops here. The panel fade below uses SetUpdate(true) so it still plays at
            // time scale 0.
            Time.timeScale = 0;
            tutorialWidgets.DisableInteraction();
            handVisuals.Reference.HandVisualsController.ReorderCards(0, 0.3f);
            tutorialWidgets.TapToContinue(() => {
                EndTutorialStep("Explains Automovement", 6);
                tutorialWidgets.DisableInteraction();
                OnAutoMovementContinue(onFinished);
            });
            autoMovementGroup.gameObject.SetActive(true);
            autoMovementGroup.DOFade(1, 0.4f).SetUpdate(true);
        }

        private void OnAutoMovementContinue(System.Action onFinished)
        {
            autoMovementGroup.DOFade(0, 0.4f).SetUpdate(true).OnComplete(()=> {
                autoMovementGroup.gameObject.SetActive(false);
            });
            tutorialWidgets.DisableInteraction();
            // Any running time scale tween, such as the one from OnCombat, is killed so that two
            // tweens never write Time.timeScale at once.
            if (timescaleTween != null)
                timescaleTween.Kill();

            // Ramps Time.timeScale from its current value to 1 over 1 s of unscaled time.
            timescaleTween = DOTween.To(() => Time.timeScale,
                x => Time.timeScale = x, 1, 1).SetUpdate(true);
            // The ResultQueueFinished listener is added just before onFinished is called. The
            // strength step therefore opens on the queue's next finish, plus a further 0.5 s wait.
            Routine.WaitForSeconds(1, () =>
            {
                resultQueue.AddResultListener<ResultQueueFinished>(ShowStrengthRules);
                onFinished();
            });
        }

        private void ShowStrengthRules(ResultQueueFinished gameResult)
        {
            // Input stays disabled through the next two panels. ContinueMovementRules enables it
            // again 0.8 s after its tap.
            tutorialWidgets.DisableInteraction();
            resultQueue.RemoveResultListener<ResultQueueFinished>(ShowStrengthRules);

            Routine.WaitForSeconds(0.5f, () =>
            {
                // Card 0 is unhighlighted and shown at cardPosition while the panel is up.
                // ContinueMovementRules restores the highlight and reorders it back.
                handVisuals.Reference.HandVisualsController.SetHighlightActive(0, false);
                handVisuals.Reference.HandVisualsController.DisplayCardAt(0, cardPosition);
                tutorialWidgets.TapToContinue(()=> {
                    ContinueStrengthRules();
                });
                movementGroup.gameObject.SetActive(true);
                movementGroup.DOFade(1, 0.4f).SetUpdate(true);
            });
        }

        private void ContinueStrengthRules()
        {
            EndTutorialStep("Explains Strength Attribute", 7);
            // This fades out movementGroup, and its OnComplete opens strenghtGroup through
            // ShowMovementRules.
            movementGroup.DOFade(0, 0.4f).SetUpdate(true).OnComplete(()=> {
                movementGroup.gameObject.SetActive(false);
                ShowMovementRules();
            });
        }

        private void ShowMovementRules()
        {
            tutorialWidgets.TapToContinue(() => {
                ContinueMovementRules();
            });
            strenghtGroup.gameObject.SetActive(true);
            strenghtGroup.DOFade(1, 0.4f).SetUpdate(true);
        }

        private void ContinueMovementRules()
        {
            EndTutorialStep("Explains Movement Attribute", 8);
            strenghtGroup.DOFade(0, 0.4f).SetUpdate(true).OnComplete(()=> {
                strenghtGroup.gameObject.SetActive(false);
                handVisuals.Reference.HandVisualsController.SetHighlightActive(0, true);
                handVisuals.Reference.HandVisualsController.ReorderCards(0, 0.3f);
            }).SetUpdate(true);
            Routine.WaitForSeconds(0.8f, () =>
            {
                tutorialWidgets.EnableInteraction();
            });
        }

        //Combat
        private Tweener timescaleTween;

        /// <summary>
        /// Registered once at start, so this runs on the first TileObjectAttacked at any point in
        /// the stage, even in the middle of the main chain, and then removes itself.
        /// </summary>
        private void OnCombat(TileObjectAttacked gameResult, System.Action onFinished)
        {
            resultQueue.RemoveResultListener<TileObjectAttacked>(OnCombat);
            // Stops game time over 0.1 s of unscaled time. The tween is stored so OnCombatContinue
            // and OnAutoMovementContinue can kill it.
            timescaleTween = DOTween.To(() => Time.timeScale,
                x => Time.timeScale = x, 0, 0.1f).SetUpdate(true);
            // The held onFinished is passed on only through this balloon's callback.
            tutorialWidgets.ShowBalloon(combatTitle, combatDescription, -338, () => {
                OnCombatContinue(onFinished);
            });
        }

        private void OnCombatContinue(System.Action onFinished)
        {
            // The only step in this class that passes true as the third argument.
            EndTutorialStep("Explains Combat", 9, true);
            tutorialWidgets.HideBalloon();
            // onFinished is called before time is ramped back to 1 over 1 s.
            onFinished();

            if (timescaleTween != null)
                timescaleTween.Kill();

            timescaleTween = DOTween.To(() => Time.timeScale,
                x => Time.timeScale = x, 1, 1).SetUpdate(true);
        }
    }
}
