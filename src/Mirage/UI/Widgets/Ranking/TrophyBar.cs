/*
 * Keeps a row of TrophyIndicator animations in step with a count of earned trophies.
 * OnWindowInitialized registers the first child as the template, which must happen before
 * SetTrophies clones it. SetTrophies then sets the resting state, and the Gain and Lose methods
 * animate single steps from there.
 */
using Pelsara.Framework.UserInterface;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
    public class TrophyBar : MonoBehaviour, IOnWindowInitialized
    {
        private int trophyCount;
        private int activeTrophies;
        private List<TrophyIndicator> trophyIndicators = new List<TrophyIndicator>();

        public void OnWindowInitialized(Window window)
        {
            trophyIndicators.Add(transform.GetChild(0).GetComponent<TrophyIndicator>());
        }

        /// <summary>
        /// Sets number of active trophies and total number of trophies
        /// </summary>
        public void SetTrophies(int activeTrophies, int trophyCount)
        {
            this.activeTrophies = activeTrophies;
            this.trophyCount = trophyCount;

            // The list only grows. Indicators beyond trophyCount remain and follow the same i <
            // activeTrophies rule as the rest.
            if (trophyCount > trophyIndicators.Count)
            {
                int missingTrophies = this.trophyCount - trophyIndicators.Count;

                for (int i = 0; i < missingTrophies; ++i)
                {
                    var newTrophy = Object.Instantiate(trophyIndicators[0]);
                    trophyIndicators.Add(newTrophy);
                    newTrophy.transform.SetParent(transform, false);
                }
            }

            for (int i = 0; i < trophyIndicators.Count; ++i)
            {
                trophyIndicators[i].SetTrophy(i < activeTrophies);
            }
        }

        public void GainTrophy()
        {
            // Gain animates the slot at the current count and then increments, while Lose
            // decrements first and animates the slot it vacates. With 3 active, GainTrophy
            // animates index 3 and leaves 4; LoseTrophy animates index 2 and leaves 2.
            if (activeTrophies > -1 && activeTrophies < trophyIndicators.Count)
            {
                trophyIndicators[activeTrophies].GainTrophy();
            }

            activeTrophies++;
        }

        public void LoseTrophy()
        {
            activeTrophies--;

            // The counter moves even when the index is out of range and no animation plays.
            if (activeTrophies > -1 && activeTrophies < trophyIndicators.Count)
            {
                trophyIndicators[activeTrophies].LoseTrophy();
            }
        }

        public void GainBonusTrophy()
        {
            if (activeTrophies > -1 && activeTrophies < trophyIndicators.Count)
            {
                trophyIndicators[activeTrophies].GainBonusTrophy();
            }

            activeTrophies++;
        }
    }
}
