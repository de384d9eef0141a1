/*
 * Plays a card fuse highlight. Setup stores the card, and PlayFuse picks the card visual and
 * particle sets from its type and fires the animator trigger. UpdateCardLevel stops those
 * particles and runs the stored callback once. Setup must come before PlayFuse, since the switch
 * reads the card's type. UpdateCardLevel must follow PlayFuse, which supplies the callback.
 */
namespace Pelsara.Mirage.UI.Windows
{
    using System;
    using Framework.Animations;
    using Framework.Attributes;
    using Client.Cards;
    using Configs.Cards;
    using UnityEngine;
    using Utilities;

    public class HighlightAnimatorController : MonoBehaviour
    {
        [SerializeField]
        private Animator highlightAnimator;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string highlightTrigger;

        [SerializeField]
        private GameObject simpleCardGameObject;

        [SerializeField]
        private GameObject healthCardGameObject;

        [SerializeField]
        private GameObject healthSpeedGameObject;

        [SerializeField]
        private ParticleSystem[] manaParticleSystems;

        [SerializeField]
        private ParticleSystem[] healthParticleSystems;

        [SerializeField]
        private ParticleSystem[] speedParticleSystems;

        [SerializeField]
        [EnumAsIndex(typeof(Rarity))]
        private ParticleSystem[] cardLevelParticleSystems;

        [SerializeField]
        private Vector3[] levelPositioning;

        private CollectionCard card;
        private Action cardReadyTobeReplacedCallback;

        public void Setup(CollectionCard targetCard)
        {
            card = targetCard;
        }

        public void PlayFuse(Action onCardReadyToBeReplaced)
        {
            cardReadyTobeReplacedCallback = onCardReadyToBeReplaced;

            // All three variants are turned off first, so only the one matching the card type
            // stays active.
            simpleCardGameObject.SetActive(false);
            healthCardGameObject.SetActive(false);
            healthSpeedGameObject.SetActive(false);

            // Mana particles play for every card type, and health and speed particles are added
            // per case below.
            ToggleParticles(manaParticleSystems, true);

            switch (card.CardType)
            {
                case CardType.Spell:
                    simpleCardGameObject.SetActive(true);
                    break;
                case CardType.Building:
                    healthCardGameObject.SetActive(true);
                    ToggleParticles(healthParticleSystems, true);
                    break;
                // Any card type other than Spell or Building gets the health-and-speed visual plus
                // both extra particle sets.
                default:
                    healthSpeedGameObject.SetActive(true);
                    ToggleParticles(healthParticleSystems, true);
                    ToggleParticles(speedParticleSystems, true);
                    break;
            }

            highlightAnimator.SetTrigger(highlightTrigger);
        }

        private void ToggleParticles(ParticleSystem[] particles, bool isOn)
        {
            for (var i = 0; i < particles.Length; i++)
            {
                var system = particles[i];

                if (isOn)
                {
                    // Play(true) and Stop(true) also act on child particle systems.
                    system.Play(true);
                }
                else
                {
                    system.Stop(true);
                }
            }
        }

        public void UpdateCardLevel()
        {
            // Every set PlayFuse may have started is stopped, whichever card type was used.
            ToggleParticles(healthParticleSystems, false);
            ToggleParticles(manaParticleSystems, false);
            ToggleParticles(speedParticleSystems, false);
            cardReadyTobeReplacedCallback.Dispatch();
            // Cleared so the callback runs only once per PlayFuse.
            cardReadyTobeReplacedCallback = null;
        }
    }
}
