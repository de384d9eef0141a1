/*
 * Shows a list of reward cards one at a time, using two animator holders in turn. While one holder
 * plays its hide animation, the next card is already showing in the other holder. Setup stores the
 * reward list, and ShowEnumerator runs show, wait-for-input and hide for each card. It waits for
 * the hide animation only after the last card. Each holder keeps one cached card visual that is
 * re-initialized for each new card. HideEnumerator releases those visuals back to the visuals
 * manager and turns the holders off.
 */
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Pelsara.Framework.Audio;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
public class CardRewardGUI : BaseRewardGUI
{
    [SerializeField]
    private CardOpeningAnimatorController cardHolderAnimator;

    /// <summary>
    /// Two holders, the serialized one and a runtime clone. Card i uses index i % 2, so five cards
    /// use holders 0, 1, 0, 1, 0.
    /// </summary>
    private CardOpeningAnimatorController[] animationHolders;

    /// <summary>
    /// One visual per holder, filled lazily in ShowEnumerator and cleared in HideEnumerator.
    /// </summary>
    private CardVisuals[] cachedCardVisuals;

    [SerializeField]
    private AudioGroup swipeSound;

    CardRewardList reward;

    ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();

    ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>();

    int currentIndex;

    /// <summary>
    /// The phase of the current card; it is set as each step of the show loop begins.
    /// </summary>
    CardShowState currentState = CardShowState.Waiting;

    enum CardShowState
    {
        Showing,
        Waiting,
        Hiding,
    }

    public override void OnWindowInitialized(Window window)
    {
        base.OnWindowInitialized(window);

        // The guard keeps the clone from being created twice if initialization runs again.
        if (animationHolders == null)
        {
            InstantiateCardAnimators();
        }

    }

    void InstantiateCardAnimators()
    {
        CardOpeningAnimatorController secondHolder = Instantiate(cardHolderAnimator);

        // The clone copies the original's parent and local transform, so both cards appear in the
        // same spot. It starts inactive until its first card.
        secondHolder.transform.parent = cardHolderAnimator.transform.parent;
        secondHolder.transform.localPosition = cardHolderAnimator.transform.localPosition;
        secondHolder.transform.localRotation = cardHolderAnimator.transform.localRotation;
        secondHolder.transform.localScale = cardHolderAnimator.transform.localScale;

        secondHolder.gameObject.SetActive(false);

        animationHolders = new CardOpeningAnimatorController[]
        {
            cardHolderAnimator, secondHolder 
        };

        cachedCardVisuals = new CardVisuals[animationHolders.Length];
    }

    public override void Setup(Mirage.Rewards.Reward currentReward)
    {
        // A reward that is not a CardRewardList throws InvalidCastException here.
        reward = (CardRewardList)currentReward;
    }

    public override IEnumerator ShowEnumerator()
    {
        // Release builds offer skip only for more than 10 cards; debug builds offer it for any
        // non-empty list.
        if (reward.CardRewards.Count > (UnityEngine.Debug.isDebugBuild ? 0 : 10))
        {
            skipButton.gameObject.SetActive(true);
        }

        for (int i = 0; i < reward.CardRewards.Count; i++)
        {
            currentIndex = i % animationHolders.Length;
            var cardReward = reward.CardRewards[i];

            var cardTemplate = cardConfigManager.Reference.GetCardTemplate(cardReward.TemplateId, 1);

            if (cachedCardVisuals[currentIndex] == null)
            {
                // A first-use visual is parented here, and ShowCard then moves it under the
                // holder's card root.
                cachedCardVisuals[currentIndex] = visualsManager.Reference.GetCardVisuals(cardTemplate.GetCollectionCard(1), CardVisuals.Size.Big);
                cachedCardVisuals[currentIndex].transform.SetParent(transform, false);
            }
            else
            {
                // A reused visual is reset and rebuilt for the new template, not fetched again.
                cachedCardVisuals[currentIndex].Reset();
                cachedCardVisuals[currentIndex].Initialize(cardTemplate);
                cachedCardVisuals[currentIndex].SetGraphicsSize(CardVisuals.Size.Big);
                cachedCardVisuals[currentIndex].Display();
            }

            var animator = animationHolders[currentIndex];
            animator.gameObject.SetActive(true);
            // Moving the holder to the first sibling puts it ahead of the holder that may still be
            // hiding the previous card.
            animator.transform.SetAsFirstSibling();

            var cardData = new CardToRewardData()
            {
                CardVisuals = cachedCardVisuals[currentIndex],
                CardType = cardTemplate.CardType,
                CardRarity = cardTemplate.Rarity,
                CardKingdom = cardTemplate.Kingdom,
                IsNewCard = cardReward.NewCard
            };

            var showRoutine = animator.ShowCard(cardData);

            PlaySwipeSound();

            currentState = CardShowState.Showing;

            if (!showRoutine.Ended)
            {
                yield return showRoutine;
            }

            currentState = CardShowState.Waiting;
            yield return WaitForUserInput();
            currentState = CardShowState.Hiding;

            var hideRoutine = animator.HideCard();

            // Only the last card's hide is awaited. Earlier hides overlap with the next card's
            // show on the other holder.
            if(!hideRoutine.Ended && i >= reward.CardRewards.Count - 1)
            {
                yield return hideRoutine;
            }
        }
    }

    public override IEnumerator HideEnumerator()
    {
        skipButton.gameObject.SetActive(false);

        // The returned routine is not awaited, so the visuals below are released right away.
        animationHolders[currentIndex].HideCard();
        
        for(int i = 0; i < cachedCardVisuals.Length; i++)
        {
            visualsManager.Reference.ReleaseCardVisuals(cachedCardVisuals[i]);
            cachedCardVisuals[i] = null;
        }

        for (int i = 0; i < animationHolders.Length; i++)
        {
            animationHolders[i].gameObject.SetActive(false);
        }

        yield return null;
    }

    void PlaySwipeSound()
    {
        swipeSound.PlayRandom();
    }
}
}
