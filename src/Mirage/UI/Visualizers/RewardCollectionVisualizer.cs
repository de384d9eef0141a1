/*
 * Builds the visible reward list for a reward collection and composes a localized text summary of
 * it. A template RewardVisualizer is cloned once for each resource reward and each pack reward,
 * and one CardListVisualizer is cloned to hold all card rewards. Initialize creates the clones,
 * Display shows them while the template stays hidden, and Reset destroys them. Initialize only
 * appends, so Reset must run before initializing again.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Rewards;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class RewardCollectionVisualizer : MonoBehaviour, IDataVisualizer<RewardCollection>, IDataVisualizer<QuestData>
    {
        [SerializeField]
        private RewardVisualizer rewardVisualizer;
        [SerializeField]
        private CardListVisualizer cardListVisualizer;
        [SerializeField]
        private TextMeshProUGUI rewardTextField;
        private RewardCollection rewards;

        private List<IDataVisualizer> visualizers = new List<IDataVisualizer>();

        private string rewardText;
        /// <summary>
        /// Setting the text also copies it into the optional text field, so the label follows every
        /// append.
        /// </summary>
        private string RewardText
        {
            get { return rewardText; }
            set
            {
                rewardText = value;
                if (rewardTextField != null)
                    rewardTextField.text = rewardText;
            }
        }

        private ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();
        [SerializeField]
        private string rewardTemplateKey = "resource-format";


        public void Display()
        {
            // Only the clones are shown; the template stays hidden.
            rewardVisualizer.gameObject.SetActive(false);
            for (int i = 0; i < visualizers.Count; i++)
            {
                visualizers[i].Display();
            }
        }

        public void Reset()
        {
            // With no clones, this early return also leaves RewardText unchanged.
            if (visualizers.Count == 0)
                return;

            // Destroys each clone's GameObject, walking backwards so RemoveAt never shifts entries
            // that have not been visited yet.
            for (int i = visualizers.Count - 1; i >= 0; i--)
            {
                MonoBehaviour visualizer = visualizers[i] as MonoBehaviour;
                Destroy(visualizer.gameObject);
                visualizers.RemoveAt(i);
            }
            RewardText = string.Empty;

        }

        public void Release()
        {
        }

        public void Create()
        {
        }

        public void Initialize(RewardCollection reward)
        {
            rewards = reward;
            // A null collection is stored and nothing else changes, so earlier clones and text
            // remain.
            if (rewards == null)
                return;
            RewardText = string.Empty;
            string template = localizationService.Reference.GetString(rewardTemplateKey);

            for (int i = 0; i < rewards.ResourceRewards.Count; i++)
            {
                RewardVisualizer instance = Instantiate(rewardVisualizer);
                instance.transform.SetParent(rewardVisualizer.transform.parent, false);
                // Each clone moves to first sibling under the template's parent, so the last one
                // created comes first. For example, resources gold then gems plus one pack, with
                // no cards, end up ordered pack, gems, gold.
                instance.transform.SetAsFirstSibling();
                instance.Initialize(rewards.ResourceRewards[i]);
                visualizers.Add(instance);

                // Names come from keys such as "resource-gold" for an Id of "Gold", and each
                // summary line is the template filled with the amount and that name.
                var resourceText = localizationService.Reference.GetString("resource-" + rewards.ResourceRewards[i].Resource.Id.ToLower());
                // Lines are joined with newlines, and the summary never starts with one.
                if (!string.IsNullOrEmpty(RewardText))
                    RewardText += "\n";
                RewardText += string.Format(template, rewards.ResourceRewards[i].Amount, resourceText);
            }

            // All card rewards share one list visualizer and add nothing to the text summary.
            if (rewards.CardRewards.Count > 0)
            {
                CardListVisualizer card = Instantiate(cardListVisualizer);
                card.transform.SetParent(rewardVisualizer.transform.parent, false);
                card.transform.SetAsFirstSibling();
                card.Initialize(rewards.CardRewards);
                visualizers.Add(card);
            }

            for (int i = 0; i < rewards.PackRewards.Count; i++)
            {
                RewardVisualizer instance = Instantiate(rewardVisualizer);
                instance.transform.SetParent(rewardVisualizer.transform.parent, false);
                instance.transform.SetAsFirstSibling();
                instance.Initialize(rewards.PackRewards[i]);
                visualizers.Add(instance);
                if (!string.IsNullOrEmpty(RewardText))
                    RewardText += "\n";
				// Pack ids go into the key as they are, while resource ids are lowercased.
				string chestText = localizationService.Reference.GetString("chest-" + rewards.PackRewards[i].PackId);
                RewardText += string.Format(template, rewards.PackRewards[i].Amount, chestText);
            }
        }

        public void Initialize(QuestData item)
        {
            // Quest data only forwards its rewards, and a null quest is ignored.
            if (item != null)
                Initialize(item.Rewards);
        }
    }
}
