/*
 * Shows one reward card inside an animated holder and hides it again. ShowCard moves the given
 * card visuals under the holder's root and picks a highlight material and particle settings by
 * rarity. It turns on the highlight renderer that matches the card type and fills in the rarity
 * and kingdom labels. Then it fires the play trigger and returns a one-second wait routine.
 * HideCard fires the out trigger and returns a wait that lasts longer in landscape than in
 * portrait by default. Callers are expected to yield on these routines to pace the animation.
 */
using UnityEngine;
using Pelsara.Framework.Animations;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Graphics;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Configs.Cards;
using UnityEngine.UI;
using Pelsara.Mirage.Configs.Decks;
using TMPro;
using UnityEngine.Rendering;
using System.Collections;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
[RequireComponent(typeof(Animator))]
public class CardOpeningAnimatorController : MonoBehaviour, IOnWindowInitialized
{
    ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

    ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

    [SerializeField]
    Animator animator;

    [SerializeField]
    [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
    string playParameter;

    [SerializeField]
    [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
    string outParameter;

    [SerializeField]
    [AnimatorParameter(AnimatorControllerParameterType.Bool)]
    string highlightParameter;

    [SerializeField]
    [AnimatorState]
    string animateInState;

    [SerializeField]
    Transform cardVisualRooTransform;

    [SerializeField]
    Renderer spellCardHighlight;

    [SerializeField]
    Renderer structureCardHighlight;

    [SerializeField]
    Renderer unitCardHighlight;

    [SerializeField]
    Renderer heroCardHighlight;

    [SerializeField]
    GameObject newCardLabel;

    [SerializeField]
    TextMeshProUGUI rarityLabel;

    [SerializeField]
    TextMeshProUGUI factionLabel;

    [SerializeField]
    Image factionImage;

    [SerializeField]
    ParticleSystem cardParticles;

    [SerializeField]
    RarityVisuals[] rarityVisuals;

    /// <summary>
    /// Per-rarity look: the highlight material, particle color and particle emission rate.
    /// </summary>
    [System.Serializable]
    struct RarityVisuals
    {
        public Rarity Rarity;

        public Material highlightMaterial;

        public Color particleColor;

        public int particleRate;
    }

    /// <summary>
    /// Seconds that HideCard reports as the hide length in portrait; landscapeHideDuration is used
    /// for every other orientation.
    /// </summary>
    [SerializeField]
    float portraitHideDuration = 1f;

    [SerializeField]
    float landscapeHideDuration = 2f;

    public Routine ShowCard(CardToRewardData cardRewardData)
    {
        // Clears the highlight left over from the previous card, because only the current card's
        // type is turned on below.
        DisableAllCardsShine();

        CardVisuals cardVisuals = cardRewardData.CardVisuals;
        // The local transform is reset after reparenting, so the card sits exactly at the root
        // whatever it was attached to before.
        cardVisuals.transform.SetParent(cardVisualRooTransform, false);
        cardVisuals.transform.localScale = Vector3.one;
        cardVisuals.transform.localPosition = Vector3.zero;
        cardVisuals.transform.localRotation = Quaternion.identity;
        newCardLabel.SetActive(cardRewardData.IsNewCard);
        
        // The first entry is the fallback material when no rarity matches. Particle settings are
        // then left as the previous card had them, and if several entries match, the last one
        // wins.
        var highlightMaterial = rarityVisuals[0].highlightMaterial;

        for (int i = 0; i < rarityVisuals.Length; i++)
        {
            if (rarityVisuals[i].Rarity == cardRewardData.CardRarity)
            {
                highlightMaterial = rarityVisuals[i].highlightMaterial;
                cardParticles.startColor = rarityVisuals[i].particleColor;
                cardParticles.emissionRate = rarityVisuals[i].particleRate;
            }    
        }

        // A card type not listed here gets no highlight at all.
        switch(cardRewardData.CardType)
        {
            case CardType.Spell:
                spellCardHighlight.gameObject.SetActive(true);
                spellCardHighlight.material = highlightMaterial;
            break;
            case CardType.Building:
                structureCardHighlight.gameObject.SetActive(true);
                structureCardHighlight.material = highlightMaterial;
            break;
            case CardType.Hero:
                heroCardHighlight.gameObject.SetActive(true);
                heroCardHighlight.material = highlightMaterial;
            break;
            case CardType.Unit:
                unitCardHighlight.gameObject.SetActive(true);
                unitCardHighlight.material = highlightMaterial;
            break;
        }

        cardVisuals.gameObject.SetActive(true);

        animator.SetTrigger(playParameter);
        
        UpdateInfoLabels(cardRewardData.CardRarity, cardRewardData.CardKingdom);

        // A fixed one-second wait, not tied to the animator state's real length.
        return Routine.WaitForSeconds(1f);    
    }

    private void UpdateInfoLabels(Rarity rarity, Kingdom kingdom)
    {
        // The color comes from CardTemplate.RarityColors, and the label uses the localization key
        // "rarity-" plus the enum name, in upper case.
        var rarityColorTag = string.Format("<color={0}>{1}</color>", CardTemplate.RarityColors[rarity], localization.Reference.GetString("rarity-" + rarity.ToString()).ToUpper());

        var kingdomTemplate = localization.Reference.GetString("cardinfo_kingdom");
        var rarityTemplate = localization.Reference.GetString("cardinfo_rarity");

        // Kingdom names are lower-cased to build keys such as "kingdomshort-" plus the name. The
        // localized text is upper-cased and placed into the cardinfo_kingdom template.
        factionLabel.text = string.Format(kingdomTemplate, localization.Reference.GetString("kingdomshort-" + kingdom.ToString().ToLower()).ToUpper());
        rarityLabel.text = string.Format(rarityTemplate, rarityColorTag);
        factionImage.sprite = kingdom.GetVisuals().SmallIcon;
    }

    public Routine HideCard()
    {
        animator.SetTrigger(outParameter);

        var orientation = windowService.Reference.GetOrientationID();
        float duration = orientation == OrientationID.Portrait ? portraitHideDuration : landscapeHideDuration;
        return Routine.WaitForSeconds(duration);
    }

    private void DisableAllCardsShine()
    {
        spellCardHighlight.gameObject.SetActive(false);
        structureCardHighlight.gameObject.SetActive(false);
        heroCardHighlight.gameObject.SetActive(false);
        unitCardHighlight.gameObject.SetActive(false);
    }

    /// <summary>
    /// Polls the held left mouse button once per frame after the delay. It ends one frame after the
    /// button is first seen down.
    /// </summary>
    IEnumerator WaitForUserInput(float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        bool waiting = true;

        while (waiting)
        {
            if (Input.GetMouseButton(0))
            {
                waiting = false;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Starts with all highlights off.
    /// </summary>
    public void OnWindowInitialized(Window window)
    {
        DisableAllCardsShine();
    }
}
}
