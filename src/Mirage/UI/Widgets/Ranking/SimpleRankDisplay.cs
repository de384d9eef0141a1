/*
 * Writes the user's rank from UserDataService into a legacy UI Text each time the window shows; it
 * does not update while the window stays open.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using UnityEngine.UI;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Ranking {
    public class SimpleRankDisplay : MonoBehaviour, IOnWindowShow {

        [SerializeField]
        private Text rankNumberText;

        private ServiceReference<UserDataService> userDataService;

        public void OnWindowShow()
        {
            rankNumberText.text = userDataService.Reference.UserData.Rank.ToString();
        }
    }
}
