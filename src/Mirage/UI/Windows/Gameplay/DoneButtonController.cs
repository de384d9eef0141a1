/*
 * Drives the end-turn button during play. Turn, timer, end-turn and result-queue events set three
 * flags. UpdateButtonState turns those flags and the game's current Options into a ButtonState.
 * ChangeButtonState then draws that state through ShowButton as a label, two image colors and
 * interactability. OnWindowInitialized must run first because it hooks game start. Each game start
 * resets the flags, hides the button without animation and attaches the per-game handlers.
 * ChangeButtonState skips any state equal to buttonState, so code that writes buttonState directly
 * decides whether the next change is drawn.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.Client.Results;
using Pelsara.Framework.Localization;
using TMPro;
using DG;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    [RequireComponent(typeof(Button))]
    public class DoneButtonController : MonoBehaviour, IOnWindowInitialized
    {
        /// <summary>
        /// Only Actions and NoActions leave the button clickable. The other four draw it
        /// non-interactive, and NoButton also fades it out with an empty label.
        /// </summary>
        public enum ButtonState
        {
            Actions,
            ActionsNonInteractive,
            NoActions,
            NoButton,
            EnemyTurn,
            YourTurn
        }

        /// <summary>
        /// Assigned in OnWindowInitialized, so it refers to the most recently initialized
        /// controller and stays null before any initialization.
        /// </summary>
        public static DoneButtonController instance;

        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        private ServiceReference<TimerService> timerService = new ServiceReference<TimerService>();
        private ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();

        /// <summary>
        /// Each state has a line and fill color pair, and the line color is also used for the label
        /// text. All pairs default to opaque white until set in the Inspector.
        /// </summary>
        [SerializeField]
        private Color yourTurnFillColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color yourTurnLineColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color enemyTurnFillColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color enemyTurnLineColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color actionsLeftFillColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color actionsLeftLineColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color actionsDisabledFillColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color actionsDisabledLineColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color noActionsLeftFillColor = new Color(1f, 1f, 1f, 1f);
        [SerializeField]
        private Color noActionsLeftLineColor = new Color(1f, 1f, 1f, 1f);

        [SerializeField]
        private Button button;
        [SerializeField]
        private Image buttonLineSprite;
        [SerializeField]
        private Image buttonFillSprite;
        [SerializeField]
        private TextMeshProUGUI text;

        [SerializeField]
        private string yourTurnLocalizationKey;
        [SerializeField]
        private string enemyTurnLocalizationKey;
        [SerializeField]
        private string endTurnLocalizationKey;

        /// <summary>
        /// True while the local player may still act on the clock. It is set at turn start for the
        /// local player and when the timer starts or is extended. It is cleared when the timer ends
        /// or the turn is ended.
        /// </summary>
        private bool playerHasTime = false;
        /// <summary>
        /// Whether the current turn belongs to the local player. It is recomputed from ActivePlayer
        /// each time the result queue finishes.
        /// </summary>
        private bool localPlayerTurn = false;
        /// <summary>
        /// True from game start until the first TurnStarted result, which keeps UpdateButtonState
        /// on NoButton in between.
        /// </summary>
        private bool noOneHasTurn = false;

        /// <summary>
        /// These two switches choose which of the four option branches in UpdateButtonState
        /// applies. Both are reset to true at every game start.
        /// </summary>
        private bool showButtonWhenActionsLeft = true;
        public bool ShowButtonWhenActionsLeft { get { return showButtonWhenActionsLeft; } set { showButtonWhenActionsLeft = value; } }
        private bool showButtonWhenRecycleLeft = true;
        public bool ShowButtonWhenRecycleLeft { get { return showButtonWhenRecycleLeft; } set { showButtonWhenRecycleLeft = value; } }

        /// <summary>
        /// Until HideButtonInstantly runs, this holds the enum default, Actions, so a
        /// ChangeButtonState(Actions) made before any game starts is skipped.
        /// </summary>
        private ButtonState buttonState;

        private Color hiddenColor = new Color(1f, 1f, 1f, 0f);
        
        /// <summary>
        /// Hooks game start and end, language changes and clicks. Timer, end-turn and result-queue
        /// handlers are attached later, in OnGameInitialized.
        /// </summary>
        public void OnWindowInitialized(Window window)
        {
            instance = this;
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent += OnLanguageChanged;
            button.onClick.AddListener(OnButtonClick);
        }

        /// <summary>
        /// ChangeButtonState ignores a repeat of the current state, so passing through NoButton
        /// forces the label to be looked up again in the new language before the previous state is
        /// redrawn.
        /// </summary>
        private void OnLanguageChanged(ILocalizationService service)
        {
            ButtonState prevState = buttonState;
            ChangeButtonState(ButtonState.NoButton);
            ChangeButtonState(prevState);
        }

        private void OnGameInitialized()
        {
            showButtonWhenActionsLeft = true;
            showButtonWhenRecycleLeft = true;
            localPlayerTurn = false;
            playerHasTime = false;
            noOneHasTurn = true;
            // Sets buttonState to NoButton and writes the colors directly, so the button vanishes
            // without a tween and a later ChangeButtonState(NoButton) does nothing.
            HideButtonInstantly();
            gameService.Reference.OnLocalPlayerEndTurnEvent += OnTurnEnded;
            timerService.Reference.LocalPlayerTimerStarted += OnTurnTimerStarted;
            timerService.Reference.LocalPlayerTimerEnded += OnTurnTimerEnded;
            timerService.Reference.LocalPlayerTimerExtended += OnTurnTimerExtended;

            var resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.AddResultListener<TurnStarted>(OnTurnStarted);
            resultQueue.AddResultListener<ResultQueueStarted>(OnResultQueueStarted);
            resultQueue.AddResultListener<ResultQueueFinished>(OnResultQueueFinished);
        }
        
        private void OnGameTerminated()
        {
            // Detaches the end-turn and timer handlers attached in OnGameInitialized, so the next
            // game start can attach them again without doubled calls.
            gameService.Reference.OnLocalPlayerEndTurnEvent -= OnTurnEnded;
            timerService.Reference.LocalPlayerTimerStarted -= OnTurnTimerStarted;
            timerService.Reference.LocalPlayerTimerEnded -= OnTurnTimerEnded;
            timerService.Reference.LocalPlayerTimerExtended -= OnTurnTimerExtended;
        }

        private void OnTurnStarted(TurnStarted gameResult)
        {
            // On an opponent's turn both flags become false. Setting YourTurn first means
            // UpdateButtonState keeps YourTurn if the result queue is still playing. On an
            // opponent's turn, YourTurn is replaced at once by EnemyTurn.
            playerHasTime = gameResult.Player == gameService.Reference.LocalPlayer;
            localPlayerTurn = playerHasTime;
            noOneHasTurn = false;
            ChangeButtonState(ButtonState.YourTurn);
            UpdateButtonState();
        }

        private void OnTurnTimerStarted()
        {
            // Only records the flag. The display catches up on the next UpdateButtonState call.
            playerHasTime = true;
        }

        private void OnTurnTimerExtended()
        {
            playerHasTime = true;
            UpdateButtonState();
        }

        private void OnTurnTimerEnded()
        {
            playerHasTime = false;
            UpdateButtonState();
        }

        private void OnTurnEnded()
        {
            playerHasTime = false;            
            localPlayerTurn = false;
            UpdateButtonState();
        }

        private void OnButtonClick()
        {
            // The result of EndTurn is passed to StatusWindow.Show. The button switches to
            // EnemyTurn at once rather than waiting for OnTurnEnded.
            StatusWindow.Show(gameService.Reference.EndTurn(), false);
            ChangeButtonState(ButtonState.EnemyTurn);
        }

        private void OnResultQueueStarted(ResultQueueStarted gameResult)
        {
            UpdateButtonState();
        }

        private void OnResultQueueFinished(ResultQueueFinished gameResult)
        {
            // Results may have changed whose turn it is, so turn ownership is taken from
            // ActivePlayer rather than kept from the last TurnStarted.
            localPlayerTurn = gameService.Reference.ActivePlayer == gameService.Reference.LocalPlayer;
            UpdateButtonState();
        }
        
        /// <summary>
        /// Checks run in order and the first match wins. No turn yet hides the button, and an
        /// opponent's turn shows EnemyTurn. A playing result queue, an expired timer or null
        /// Options show the disabled end-turn look. Only after all of these do the current options
        /// decide the state.
        /// </summary>
        public void UpdateButtonState()
        {
            if (noOneHasTurn)
            {
                ChangeButtonState(ButtonState.NoButton);
                return;
            }
            else if (!localPlayerTurn)
            {
                ChangeButtonState(ButtonState.EnemyTurn);
                return;
            }
            else if (gameService.Reference.GameResultQueue.IsPlaying)
            {
                // Keeps YourTurn on screen while results play out, so the turn announcement set by
                // OnTurnStarted is not replaced mid-queue.
                if (buttonState != ButtonState.YourTurn)
                    ChangeButtonState(ButtonState.ActionsNonInteractive);
                return;
            }
            else if (!playerHasTime || gameService.Reference.Options == null)
            {
                ChangeButtonState(ButtonState.ActionsNonInteractive);
                return;
            }

            bool hasOptions = gameService.Reference.Options.HasOptions;
            bool hasRecycleOptions = gameService.Reference.Options.HasRecycleOptions;

            // With both switches on, the button is clickable either way, and the options only pick
            // the colors. For example, hasOptions false with hasRecycleOptions true gives Actions,
            // and both false gives NoActions.
            if (showButtonWhenActionsLeft && showButtonWhenRecycleLeft)
            {
                ChangeButtonState((!hasOptions && !hasRecycleOptions) ? ButtonState.NoActions : ButtonState.Actions);
            }
            else if(!showButtonWhenActionsLeft && showButtonWhenRecycleLeft)
            {
                // With only the first switch off, only hasOptions counts. No options gives a
                // clickable NoActions, and any options give the non-interactive YourTurn look.
                ChangeButtonState(!hasOptions ? ButtonState.NoActions : ButtonState.YourTurn);
            }
            else if(showButtonWhenActionsLeft && !showButtonWhenRecycleLeft)
            {
                // The mirror case: only hasRecycleOptions counts.
                ChangeButtonState(!hasRecycleOptions ? ButtonState.NoActions : ButtonState.YourTurn);
            }
            else
            {
                // With both switches off, the button is clickable (NoActions) only when neither
                // kind of option remains.
                ChangeButtonState((!hasOptions && !hasRecycleOptions) ? ButtonState.NoActions : ButtonState.YourTurn);
            }
        }

        public void ChangeButtonState(ButtonState state)
        {
            // Repeats are dropped, so a state is redrawn only when it differs from the last one.
            if (buttonState == state)
                return;

            switch(state)
            {
                case ButtonState.Actions:
                    {
                        ShowButton(true, endTurnLocalizationKey, actionsLeftLineColor, actionsLeftFillColor);
                        break;
                    }
                case ButtonState.NoActions:
                    {
                        ShowButton(true, endTurnLocalizationKey, noActionsLeftLineColor, noActionsLeftFillColor);
                        break;
                    }
                case ButtonState.ActionsNonInteractive:
                    {
                        ShowButton(false, endTurnLocalizationKey, actionsDisabledLineColor, actionsDisabledFillColor);
                        break;
                    }
                case ButtonState.YourTurn:
                    {
                        ShowButton(false, yourTurnLocalizationKey, yourTurnLineColor, yourTurnFillColor);
                        break;
                    }
                case ButtonState.EnemyTurn:
                    {
                        ShowButton(false, enemyTurnLocalizationKey, enemyTurnLineColor, enemyTurnFillColor);
                        break;
                    }
                case ButtonState.NoButton:
                    {
                        ShowButton(false, null, hiddenColor, hiddenColor);
                        break;
                    }
            }

            // Recorded after drawing. ShowButton compares against button.interactable, not against
            // this field.
            buttonState = state;
        }

        private void ShowButton(bool interactable, string localizationKey, Color lineColor, Color fillColor)
        {
            // True only when the button goes from non-interactive to interactive. The line, fill
            // and text then flash to white over 0.1 s and settle on their targets over 0.4 s, with
            // the label swapped at the flash peak. Because interactable is true here, the line
            // always targets lineColor.
            if(button.interactable != interactable && interactable != false)
            {
                // Stops any color tween still running from an earlier state, so two tweens do not
                // compete for the same color.
                buttonLineSprite.DOKill();
                                
                buttonLineSprite.DOColor(Color.white, 0.1f).OnComplete(()=>
                {
                    text.text = localizationKey == null ? string.Empty : localizationService.Reference.GetString(localizationKey);
                    buttonLineSprite.DOColor(interactable == false ? hiddenColor : lineColor, 0.4f);
                });

                buttonFillSprite.DOKill();
                buttonFillSprite.DOColor(Color.white, 0.1f).OnComplete(() =>
                {
                    buttonFillSprite.DOColor(fillColor, 0.4f);
                });

                text.DOKill();
                text.DOColor(Color.white, 0.1f).OnComplete(() =>
                {
                    text.DOColor(lineColor, 0.4f);
                });
            }
            else
            {
                // Every other change sets the label at once and fades straight to the targets in
                // 0.4 s. A non-interactive state hides the line image while the text still takes
                // lineColor.
                text.text = localizationKey == null ? string.Empty : localizationService.Reference.GetString(localizationKey);
                buttonLineSprite.DOKill();
                buttonLineSprite.DOColor(interactable == false ? hiddenColor : lineColor, 0.4f);
                buttonFillSprite.DOKill();
                buttonFillSprite.DOColor(fillColor, 0.4f);
                text.DOKill();
                text.DOColor(lineColor, 0.4f);
            }
            // Written last so the comparison above sees the previous interactability.
            button.interactable = interactable;
        }

        private void HideButtonInstantly()
        {
            // Leaves button.interactable as the last ShowButton call set it.
            buttonState = ButtonState.NoButton;
            buttonLineSprite.color = hiddenColor;
            buttonFillSprite.color = hiddenColor;
            text.color = hiddenColor;
            text.text = string.Empty;
        }
    }
}
