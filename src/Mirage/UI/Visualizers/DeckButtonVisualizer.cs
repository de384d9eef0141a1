using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// Button showing one deck: its name, its kingdom's deck art and icon, and whether it is the
	/// selected deck. A click reports the deck.
	/// </summary>
	public class DeckButtonVisualizer : DataVisualizer<DeckTemplate>
	{
		public event Action<DeckTemplate> OnDeckSelectedEvent;

		[SerializeField]
		private Button button;

		[SerializeField]
		private TextMeshProUGUI deckName;

		[SerializeField]
		private Image deckImage;

		[SerializeField]
		private Image kingdomIcon;

		[SerializeField]
		private GameObject selectedIndicator;

		private ServiceReference<GameDataService> gameDataService;
		private ResourceSprite loadedDeckSprite;

		private void Awake()
		{
			button.onClick.AddListener(OnButtonClicked);
		}

		private void OnButtonClicked()
		{
			OnDeckSelectedEvent?.Invoke(Item);
		}

		protected override void OnDisplay()
		{
			UnloadDeckSprite();
			deckName.text = Item.Name;
			var visuals = Item.Kingdom.GetVisuals();
			kingdomIcon.sprite = visuals.Icon;
			loadedDeckSprite = visuals.DeckSprite;
			if (loadedDeckSprite != null) { deckImage.sprite = loadedDeckSprite.Get(this); }
			SetSelected();
		}

		/// <summary>
		/// Marks the button when its deck is the one chosen in the game data.
		/// </summary>
		public void SetSelected()
		{
			selectedIndicator.SetActive(Item != null && Item.DeckId == gameDataService.Reference.SelectedDeckID);
		}

		/// <summary>
		/// Pooled buttons come back for other windows, so their listeners are dropped.
		/// </summary>
		protected override void OnReset()
		{
			OnDeckSelectedEvent = null;
			UnloadDeckSprite();
		}

		private void UnloadDeckSprite()
		{
			if (loadedDeckSprite == null) { return; }
			deckImage.sprite = null;
			loadedDeckSprite.Unload(this);
			loadedDeckSprite = null;
		}
	}
}
