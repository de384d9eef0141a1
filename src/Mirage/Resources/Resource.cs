/*
 * Base resource: holds the current amount and running totals of how much was bought, earned and
 * spent, saved in DataStorage under analytics keys that subclasses supply. Update takes a new
 * absolute amount and works out the change. It then updates the totals, writes all four values to
 * storage, and raises OnAmountChangedEvent. The base class returns default keys and no visuals;
 * subclasses override them.
 */
using System;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Data;
using UnityEngine;

namespace Pelsara.Mirage.Resources
{
    public class Resource
    {
        public Action<int> OnAmountChangedEvent;

        /// <summary>
        /// All four key properties return the same default value here, so a plain Resource writes
        /// all its values under one key.
        /// </summary>
        protected virtual AnalyticsDataKey balanceKey
        {
            get { return default(AnalyticsDataKey); }
        }

        protected virtual AnalyticsDataKey amountBoughtKey
        {
            get { return default(AnalyticsDataKey); }
        }

        protected virtual AnalyticsDataKey amountEarnedKey
        {
            get { return default(AnalyticsDataKey); }
        }

        protected virtual AnalyticsDataKey amountSpentKey
        {
            get { return default(AnalyticsDataKey); }
        }

        private int amount;
        private int amountBought;
        private int amountEarned;
        private int amountSpent;
        private string id = string.Empty;

        public string Id
        {
            get { return id; }
        }

        public virtual string Name
        {
            get { return id; }
        }

        public int Amount
        {
            get { return amount; }
        }

        public int AmountBought
        {
            get { return amountBought; }
        }

        public int AmountEarned
        {
            get { return amountEarned; }
        }

        public int AmountSpent
        {
            get { return amountSpent; }
        }

        /// <summary>
        /// The key properties are virtual, so a subclass's keys are already in use here during
        /// construction. The balance is written to storage, while the three totals are read back
        /// from it with 0 as the default, so they carry over between sessions.
        /// </summary>
        public Resource(int amount)
        {
            this.amount = amount;

            DataStorage<AnalyticsDataKey>.SetData(balanceKey, Amount);
            amountBought = DataStorage<AnalyticsDataKey>.GetData(amountBoughtKey, 0);
            amountEarned = DataStorage<AnalyticsDataKey>.GetData(amountEarnedKey, 0);
            amountSpent = DataStorage<AnalyticsDataKey>.GetData(amountSpentKey, 0);
        }

        public void Update(int newAmount, ReceiveType receiveType)
        {
            // Example: going from 100 to 70 adds 30 to spent, and going from 100 to 150 as Bought
            // adds 50 to bought. Any other receive type only changes spent.
            amountSpent += Math.Max(0, amount - newAmount);
            switch (receiveType)
            {
                case ReceiveType.Earned:
                    amountEarned += Math.Max(0, newAmount - amount);
                    break;
                case ReceiveType.Bought:
                    amountBought += Math.Max(0, newAmount - amount);
                    break;
            }

            amount = newAmount;

            DataStorage<AnalyticsDataKey>.SetData(balanceKey, Amount);
            DataStorage<AnalyticsDataKey>.SetData(amountBoughtKey, AmountBought);
            DataStorage<AnalyticsDataKey>.SetData(amountEarnedKey, AmountEarned);
            DataStorage<AnalyticsDataKey>.SetData(amountSpentKey, AmountSpent);

            // Raised with the new amount, after storage is written.
            OnAmountChangedEvent.Dispatch(amount);
        }

        public virtual GameObject GetVisuals()
        {
            return null;
        }

        public virtual GameObject GetRewardVisuals(int amount)
        {
            return null;
        }

        public virtual Sprite GetSprite()
        {
            return null;
        }

        /// <summary>
        /// Each amount falls in a range (previous threshold, threshold] and gets a suffix one above
        /// the range index. With thresholds {30, 100}, 50 gives suffix 2 and 500 gives suffix 3.
        /// Amounts of zero or less match no range and get suffix Length + 2.
        /// </summary>
        protected GameObject GetRewardVisualsByAmount(int amount, int[] amountRanges, string resourcePath)
        {
            for (int i = 0; i < amountRanges.Length + 1; i++)
            {
                int min = i != 0 ? amountRanges[i - 1] : 0;
                int max = i != amountRanges.Length ? amountRanges[i] : int.MaxValue;

                if (amount > min && amount <= max)
                    return UnityEngine.Resources.Load(resourcePath + (i + 1)) as GameObject;
            }

            return UnityEngine.Resources.Load(resourcePath + (amountRanges.Length + 2)) as GameObject;
        }
    }
}
