/*
 * Holds one deck's look: large and small deck sprites and icons, a deck color, and a dark, light
 * and glow color set for each card type. GetCardColors chooses the set for a given CardType. The
 * shared Values set and four named decks are looked up once through EnumRegistry by fixed keys and
 * cached in static fields.
 */
using Pelsara.Framework.Enums;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.Configs.Cards;
using System;
using UnityEngine;

namespace Pelsara.Mirage.UI.DeckVisualization
{
	public class DeckVisualsDataItem : EnumItem
	{
		#region Properties
		/// <summary>
		/// Field initializers supply grey, white and yellow for new instances, including the
		/// fallback built by GetCardColors.
		/// </summary>
		[Serializable]
		public class CardColors
		{
			public Color darkColor = Color.grey;
			public Color lightColor = Color.white;
			public Color glowColor = Color.yellow;
		}

		[SerializeField]
		ResourceSprite deckSprite;
		public ResourceSprite DeckSprite { get { return deckSprite; } }

		[SerializeField]
		ResourceSprite smallDeckSprite;
		public ResourceSprite SmallDeckSprite { get { return smallDeckSprite; } }

		[SerializeField]
		CardColors unitColor;
		public CardColors UnitColor { get { return unitColor; } }

		[SerializeField]
		CardColors buildingColor;
		public CardColors BuildingColor { get { return buildingColor; } }

		[SerializeField]
		CardColors heroColor;
		public CardColors HeroColor { get { return heroColor; } }

		[SerializeField]
		CardColors spellColor;
		public CardColors SpellColor { get { return spellColor; } }

		[SerializeField]
		Color deckColor;
		public Color DeckColor { get { return deckColor; } }

		[SerializeField]
		Sprite icon;
		public Sprite Icon { get { return icon; } }

		[SerializeField]
		Sprite smallIcon;
		public Sprite SmallIcon { get { return smallIcon; } }
		#endregion Properties

		#region Handler Methods
		/// <summary>
		/// Building, Hero, Spell and Unit return the serialized set itself, shared with the asset.
		/// Any other CardType returns a new CardColors with the default colors, allocated on each
		/// call.
		/// </summary>
		public CardColors GetCardColors(CardType cardType)
		{
			switch (cardType)
			{
				case CardType.Building: return buildingColor;
				case CardType.Hero: return heroColor;
				case CardType.Spell: return spellColor;
				case CardType.Unit: return unitColor;
				default: return new CardColors();
			}
		}
		#endregion Handler Methods

		#region Instance Handling
		private static DeckVisualsData values;
		/// <summary>
		/// A null lookup is not cached, so reads retry until EnumRegistry returns the set; the
		/// named decks below stay null meanwhile.
		/// </summary>
		public static DeckVisualsData Values
		{
			get
			{
				if (values == null)
				{
					values = (DeckVisualsData)EnumRegistry.GetEnum("4ee1cadf8bc8db14fad66c886fea4208");
				}
				return values;
			}
		}

		private static DeckVisualsDataItem swarm;
		/// <summary>
		/// An entry is fetched only when its cache is empty and Values is found, so each key is
		/// looked up at most once after it succeeds.
		/// </summary>
		public static DeckVisualsDataItem Swarm
		{ get { if (swarm == null && Values != null) { swarm = (DeckVisualsDataItem)Values.GetEnumItem("230ddec98582cff40acfab647469aace"); } return swarm; } }

		private static DeckVisualsDataItem preservation;
		public static DeckVisualsDataItem Preservation
		{ get { if (preservation == null && Values != null) { preservation = (DeckVisualsDataItem)Values.GetEnumItem("141629fef2f4a7146bb63d28d2080983"); } return preservation; } }

		private static DeckVisualsDataItem besiege;
		public static DeckVisualsDataItem Besiege
		{ get { if (besiege == null && Values != null) { besiege = (DeckVisualsDataItem)Values.GetEnumItem("3f7a7d5229b6ec242855d96caf46e2dc"); } return besiege; } }

		private static DeckVisualsDataItem counter;
		public static DeckVisualsDataItem Counter
		{ get { if (counter == null && Values != null) { counter = (DeckVisualsDataItem)Values.GetEnumItem("fd733e1badfe0414eaf613de72e9ee39"); } return counter; } }
		#endregion Instance Handling
	}
}
