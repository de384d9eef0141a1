/*
 * Drag feedback for spell cards that are played onto the field without choosing a target.
 * OnWindowInitialized builds one particle instance per distinct visuals ID in the inspector array
 * and stores it in two dictionaries together with an outline color. SetCardDragVisuals then
 * selects the particle and color for the card being dragged. Entering the field plays that
 * particle, tints the card outline, lifts the card and sets the animator's in-field bool, and
 * leaving the field undoes these. PlayCard runs the play animation and hands playable cards to the
 * game service.
 */
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using Promises;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class NonTargetSpellDragVisualization : MonoBehaviour, IOnWindowInitialized, ICardDragVisualization
	{
		/// <summary>
		/// Inspector entry that pairs a visuals ID with a particle prefab and an outline color,
		/// exposed through read-only properties.
		/// </summary>
		[System.Serializable]
		public class CardDragVisuals
		{
			[SerializeField]
			private CardVisualsDataItem cardVisualsID;
			[SerializeField]
			private ParticleSystem spellParticles;
			[SerializeField]
			private Color outlineColor;
			
			public CardVisualsDataItem CardVisualsID
			{
				get
				{
					return cardVisualsID;
				}
			}
			public ParticleSystem SpellParticles
			{
				get
				{
					return spellParticles;
				}
			}
			public Color OutlineColor
			{
				get
				{
					return outlineColor;
				}
			}
		}
		
		[SerializeField]
		private CardDragVisuals[] cardDragVisuals;
		[SerializeField]
		private ParticleSystem spellActiveParticle;
		/// <summary>
		/// Not serialized; it holds its default value until SetCardDragVisuals finds a matching ID.
		/// </summary>
		private Color spellActiveColor;
		
		[SerializeField]
		private Transform cardDragVisualsRoot;
		[SerializeField]
		private Transform cardAnimationRoot;
		
		[SerializeField]
		private Animator animator;
		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string inFieldBool;
		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string playTrigger;
		[SerializeField]
		[AnimatorState]
		private string playState;
		
		private ServiceReference<IGameService> gameService = ServiceLocator.GetReference<IGameService>();
		
		/// <summary>
		/// Both dictionaries are filled together in OnWindowInitialized and share the same keys.
		/// </summary>
		private Dictionary<CardVisualsDataItem, ParticleSystem> cardDragParticles = new Dictionary<CardVisualsDataItem, ParticleSystem>();
		private Dictionary<CardVisualsDataItem, Color> cardDragOutlines = new Dictionary<CardVisualsDataItem, Color>();
		
		/// <summary>
		/// An unknown ID leaves the previously selected particle and color in place.
		/// </summary>
		public void SetCardDragVisuals(CardVisualsDataItem cardVisualsID)
		{
			if(cardDragParticles.ContainsKey(cardVisualsID))
			{
				spellActiveParticle = cardDragParticles[cardVisualsID];
				spellActiveColor = cardDragOutlines[cardVisualsID];
			}
		}
		
		public void OnWindowInitialized(Window window)
		{
			// Stops the inspector-assigned particle so nothing is playing before a drag enters the
			// field.
			spellActiveParticle.Stop(true);
			
			for(int index = 0; index < cardDragVisuals.Length; index++)
			{
				CardVisualsDataItem cardVisualsID = cardDragVisuals[index].CardVisualsID;
				// If the array lists an ID more than once, the first entry wins and later entries
				// are skipped.
				if(!cardDragParticles.ContainsKey(cardVisualsID))
				{
					// Setting transform.parent keeps the world position, so the local position,
					// rotation and scale are reset afterwards to place the copy at the root's
					// origin.
					GameObject particle = Instantiate<GameObject>(cardDragVisuals[index].SpellParticles.gameObject);
					particle.transform.parent = cardDragVisualsRoot;
					particle.transform.localPosition = Vector3.zero;
					particle.transform.localRotation = Quaternion.identity;
					particle.transform.localScale = Vector3.one;
					cardDragParticles.Add(cardVisualsID, particle.GetComponent<ParticleSystem>());
					cardDragOutlines.Add(cardVisualsID, cardDragVisuals[index].OutlineColor);
				}
			}
		}
		
		/// <summary>
		/// No per-frame feedback is needed for these spells; all visual changes happen on field
		/// enter and exit.
		/// </summary>
		public void OnBeginDrag(Vector3 dragPosition, CardVisuals cardVisuals)
		{
		}
		
		public void OnDrag(Vector3 dragPosition, CardVisuals cardVisuals)
		{
		}
		
		public void OnFieldEnter(CardVisuals cardVisuals)
		{
			spellActiveParticle.Play(true);
			cardVisuals.Outline.SetColor(spellActiveColor);
			
			// Moves the card over 0.1 seconds toward cardAnimationRoot, offset 280 units upward,
			// at 0.8 scale, with an OutQuad ease.
			cardVisuals.AnimateTo(0.1f, cardAnimationRoot, Vector3.up * 280, Vector3.one * 0.8f, false, CardVisuals.Size.None, -1, Ease.OutQuad, false);
			animator.SetBool(inFieldBool, true);
		}
		
		public void OnFieldExit(CardDragPointer pointer, CardVisuals cardVisuals)
		{
			spellActiveParticle.Stop(true);
			cardVisuals.Outline.ResetColor();
			animator.SetBool(inFieldBool, false);
			// Hands the card back to the drag pointer so it returns to following the pointer.
			pointer.AnimateToTransform(cardVisuals);
		}
		
		public IPromise PlayCard(CardVisuals cardVisuals)
		{
			Mirage.Client.Cards.Card card = cardVisuals.Item as Mirage.Client.Cards.Card;
			if(card.IsCardPlayable())
			{
				animator.SetTrigger(playTrigger);
				// The in-field bool is cleared only after the play state finishes, so the in-field
				// look holds through the play animation; the returned promise is the game
				// service's, not the animation's.
				animator.WaitForStateFinish(playState, () =>
				{
					animator.SetBool(inFieldBool, false);
				});
				return gameService.Reference.PlayCard(card);
			}
			
			// An unplayable card clears the in-field state immediately and returns a rejected
			// promise.
			animator.SetBool(inFieldBool, false);
			return Promise.Rejected();
		}
		
		public void Cancel()
		{
			// Only the particles are stopped here; the outline color and the animator bool are
			// left as they are.
			spellActiveParticle.Stop(true);
		}
	}
}
