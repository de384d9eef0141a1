using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Pelsara.Mirage.GameActivities {
    public class CountableAchievement : Achievement {

        [SerializeField]
        protected int targetValue;


        protected int currentValue;

        public override void Initialize() {
            base.Initialize();

            //if data is null or never reported with count, update the value based on the percentCompleted.
            if(Data.Count == 0 && Data.percentCompleted > 0) {
                var count = (int)(targetValue * Data.percentCompleted);
                if (count > Data.Count) {
                    Data.Count = (int)(targetValue * Data.percentCompleted);
                }
            }

            //if data is new then update the currentValue or count with the data.Count
            if (Data.Count > currentValue) {
                currentValue = Data.Count;
            }
            // Whatever the check above did, currentValue ends equal to Data.Count.
            currentValue = Data.Count;
        }

        public void SetValue(int value) {
            currentValue = value;
            // targetValue must be nonzero; 3 of 10 reports 0.3.
            SetProgress((float)currentValue / (float)targetValue);
        }

        public void SetProgress(float progress) {
            Data.percentCompleted = progress;
            Data.ReportProgress(null);
            Save();
        }

        /// <summary>
        /// Count is synced before the base class writes the JSON.
        /// </summary>
        protected override void Save() {
            Data.Count = currentValue;
            base.Save();
        }

        public void IncreaseValue(int value) {
            SetValue(currentValue + value);
        }
    }
}
