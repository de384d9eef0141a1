/*
 * Shows a single reward. Initialize stores the reward and classifies it as card, pack or default.
 * Display attaches the reward's own visuals under a parent transform and adds an amount label, and
 * Release hands the visuals back to the reward.
 */
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Rewards;
using TMPro;
using UnityEngine;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class RewardVisualizer : MonoBehaviour, IDataVisualizer<Reward>
    {
        [SerializeField]
        private TextMeshProUGUI amountText;
        [SerializeField]
        private Transform rewardVisualsParent;

        private Reward reward;
        private GameObject visuals;
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

		enum RewardVisualType {
			Default,
			Book,
			Card
		}
		private RewardVisualType rewardVisualType;

        public void Display()
        {
            if (reward == null)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                DefaultDisplay();
            }

        }

        private void DefaultDisplay()
        {
            visuals = reward.GetVisuals();
            // If the reward supplies no visuals, the object's active state is left as it was.
            if (visuals == null)
                return;

			// Parents without keeping the world position and then zeroes the offset, so the
			// visuals sit at the parent's origin.
			visuals.transform.SetParent(rewardVisualsParent, false);
			visuals.transform.localPosition = Vector3.zero;

			if (amountText != null)
                {
                    // The label shows only for amounts above 1: an amount of 1 hides it, and 250
                    // shows " X 250" with locale formatting.
                    amountText.gameObject.SetActive(reward.Amount > 1);
                    amountText.text = " X " + localization.Reference.LocalizeNumber(reward.Amount);
                }
            
            gameObject.SetActive(true);
        }

        public void Reset()
        {
        }

        public void Release()
        {
            if (reward != null)
            {
                reward.ReleaseVisuals();
            }
        }

        public void Create()
        {
        }

        public void Initialize(Reward reward)
        {
            this.reward = reward;

			// Card rewards map to Card, pack rewards to Book, and anything else to Default.
			if (reward is CardReward)
				rewardVisualType = RewardVisualType.Card;
			else if (reward is PackReward)
				rewardVisualType = RewardVisualType.Book;
			else
				rewardVisualType = RewardVisualType.Default;

		}
    }
}
