/*
 * Drives the visuals of one player's base, chosen by playerType. On Start it registers itself with
 * the visuals manager, creates the child result tasks, then scans the board for a Base whose
 * controller matches playerType and initializes with it, which hands that base to every child
 * task. ActivateAttack and DeactivateAttack work as a pair: the first records a gate index and
 * lights that gate, the second stops the recorded gate. DestroyAnimation returns a routine that a
 * caller can wait on until the destroy state has finished.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    public class BaseVisuals : DataVisualizer<Base>
    {
        #region Hook

        /// <summary>
        /// Used twice: as the key when registering with the visuals manager, and to pick which Base
        /// on the board this object shows.
        /// </summary>
        [SerializeField]
        private PlayerType playerType;
        [SerializeField]
        private ParticleSystem[] gateParticles;
        [SerializeField]
        private Animator animator;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Bool)]
        private string attackAnimationBool;
        [SerializeField]
        private AudioContext onHitAudio;
        [SerializeField]
        private AudioContext onDestroyAudio;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string destroyAnimationTrigger;
        [SerializeField, AnimatorState]
        private string destroyAnimationState;

        #endregion

        #region Injection

        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGameService> gameService;

        #endregion

        #region State

        /// <summary>
        /// Filled in OnCreate from child components; OnInitialize passes the same base to each of
        /// them.
        /// </summary>
        private TileObjectResultTask[] resultTasks;
        /// <summary>
        /// Gate index from the latest ActivateAttack. It starts at 0, so DeactivateAttack before
        /// any activation stops gate 0.
        /// </summary>
        private int activeGate;

        #endregion

        #region MonoBehaviour

        private void Start()
        {
            visualsManager.Reference.SetBaseVisuals(this, playerType);
            // Create runs before the board scan so that resultTasks exists by the time
            // OnInitialize loops over it.
            this.Create();
            for (int i = 0; i < gameService.Reference.GameBoard.Count; i++)
            {
                Tile tile = gameService.Reference.GameBoard[i];
                // Only the first matching base is used. If no tile holds a Base for this player
                // type, Initialize is never called and the child tasks stay uninitialized.
                if (tile.TileObject != null && tile.TileObject is Base)
                {
                    Base ownedBase = tile.TileObject as Base;
                    
                    if(ownedBase.Controller.GetPlayerType() == playerType) { 
                    this.Initialize(ownedBase);
                        break;
                    }
                }
            }
        }

        private void OnDestroy()
        {
            OnReset();
        }
        #endregion

        #region DataVisualizer
        protected override void OnCreate()
        {
            resultTasks = GetComponentsInChildren<TileObjectResultTask>();
            for (int i = 0; i < resultTasks.Length; i++)
            {
                resultTasks[i].Create();
            }
        }

        protected override void OnInitialize(Base target)
        {
            for (int i = 0; i < resultTasks.Length; i++)
            {
                resultTasks[i].Initialize(target);
            }
        }
        #endregion

        #region Animation Parameters

        /// <summary>
        /// gate indexes gateParticles directly. Only one index is remembered, so after two
        /// activations DeactivateAttack stops only the second gate.
        /// </summary>
        public void ActivateAttack(int gate)
        {
            this.activeGate = gate;
            gateParticles[gate].Play();
            onHitAudio.Play(0d);
            animator.SetBool(attackAnimationBool, true);
        }

        public void DeactivateAttack()
        {
            gateParticles[activeGate].Stop();
            animator.SetBool(attackAnimationBool, false);
        }

        public Routine DestroyAnimation()
        {
            animator.SetTrigger(destroyAnimationTrigger);
            onDestroyAudio.Play(0d);
            return animator.WaitForStateFinish(destroyAnimationState);
        }

        /// <summary>
        /// Unlike ActivateAttack, this neither touches activeGate nor the animator nor audio.
        /// </summary>
        public void ActivateAllGates()
        {
            for (int i = 0; i < gateParticles.Length; i++)
            {
                gateParticles[i].Play();
            }
        }

        public void DeactivateAllGates()
        {
            for (int i = 0; i < gateParticles.Length; i++)
            {
                gateParticles[i].Stop();
            }
        }
        #endregion
    }
}
