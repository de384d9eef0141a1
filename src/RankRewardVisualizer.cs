using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Framework.Localization.UI;

// Displayselement for the rank rewards
public class RankRewardVisualizer : DataVisualizer<KeyValuePair<int, RewardCollection>>
{
	ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();
	ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();

	//The background for the rank 
	[SerializeField]
	private Image background;
	//The text field containing the required rank
	[SerializeField]
	private TextMeshProUGUI rankLabel;
    //The tick for indicating that this reward has been claimed by the user
    [SerializeField]
    private Image receivedTick;
    //The visualizer for all rewards inside this reward collection
    [SerializeField]
    RewardCollectionVisualizer rewardCollection;
	//The background color for even placed elements
	[SerializeField]
	private Color evenColor;
	//The background color for odd placed elements
	[SerializeField]
	private Color oddColor;

	private LocalizationKey templateKey;
	[SerializeField]
	private string rankTemplate = "{0}";

	protected override void OnCreate()
    {
        rewardCollection.Create();
    }

    protected override void OnInitialize(KeyValuePair<int, RewardCollection> item)
    {
        rewardCollection.Initialize(item.Value);
    }

    protected override void OnDisplay()
    {
        int rank = Item.Key;

        // Counted as claimed when the user's season rank is at or below this row's rank.
        bool claimed = userDataService.Reference.UserData.SeasonRank <= rank;
		// The key is built only when a custom template is set; the default "{0}" is used as is,
		// without localization.
		if (rankTemplate != "{0}")
			templateKey = new LocalizationKey(rankTemplate);

		// Rank 0 or below gets an empty label.
		if (rank > 0)
		{
            string template;
			if (rankTemplate == "{0}")
				template = rankTemplate;
			else
				template = templateKey.Localize();
			rankLabel.text = string.Format(template, rank);
        }
        else
        {
            rankLabel.text = string.Empty;
        }
        receivedTick.gameObject.SetActive(claimed);

        //For odd numbers we need to get the min trophy count
        //Have to do it inversely here since the count in reverse is higher

        int ranking = 0;
		// Finds the rank of the highest bracket whose trophy threshold this rank's minimum
		// trophies reach, used as the offset for row striping.
		int minTrophyCount = rankingService.Reference.GetMinTrophiesForRank(rank);
        for (int i = 0; i < rankingService.Reference.BracketList.Count; i++)
        {
            if (minTrophyCount >= rankingService.Reference.BracketList[i])
            {
                ranking = rankingService.Reference.GetRankForTrophyCount(rankingService.Reference.BracketList[i]);
            }
        }

        //As long as rank starts in ascending order, leaderboard positions should also go in ascending order
        int pos = rank - ranking;

		background.color = pos % 2 != 0 ? oddColor : evenColor;

        rewardCollection.Display();
    }

    
    protected override void OnReset()
    {
        rewardCollection.Reset();
    }
}
