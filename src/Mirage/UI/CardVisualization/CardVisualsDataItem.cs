/*
 * Describes how one kind of card is presented: its kingdom's deck visuals, big and small
 * background sprites, the tile object pool entry, and the ability effect and trigger settings, all
 * set in the inspector and exposed read-only. The static Values set and two named entries are
 * fetched once from EnumRegistry by fixed keys and cached. A named entry stays null while the set
 * is missing.
 */
using Pelsara.Framework.Enums;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.Pooling;
using UnityEngine;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.UI.DeckVisualization;
using Pelsara.Mirage.Client.Tasks;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class CardVisualsDataItem : EnumItem
	{
		#region Scriptable Object Accessors
		[SerializeField]
		DeckVisualsDataItem kingdomVisualization;
		public DeckVisualsDataItem KingdomVisualization { get { return kingdomVisualization; } }

		/// <summary>
		/// CardVisualsArtDisplay reads the big or small background according to
		/// CardVisuals.CurrentSize.
		/// </summary>
		[SerializeField]
		ResourceSprite cardBackgroundBig;
		public ResourceSprite CardBackgroundBig { get { return cardBackgroundBig; } }

		[SerializeField]
		ResourceSprite cardBackgroundSmall;
		public ResourceSprite CardBackgroundSmall { get { return cardBackgroundSmall; } }

		[SerializeField, Tooltip("based on this enum the proper 3d visuals will be selected for Building and Heroes")]
		TileObjectPoolDataItem tileObjectPoolType;
		public TileObjectPoolDataItem TileObjectPoolType { get { return tileObjectPoolType; } }

		[SerializeField, Tooltip("based on this enum the proper ABILITY EFFECT will be selected")]
		GenericEffectListener[] abilityEffectTypes;
		/// <summary>
		/// Returns the serialized array itself, not a copy, so writes through it change this item.
		/// </summary>
		public GenericEffectListener[] AbilityEffectTypes { get { return abilityEffectTypes; } }

		[SerializeField, Tooltip("based on this enum the proper ABILITY TRIGGER will be selected")]
		AbilityTriggerType abilityTriggerType;
		public AbilityTriggerType AbilityTriggerType { get { return abilityTriggerType; } }
		#endregion Scriptable Object Accessors

		#region Instance Handling
		private static CardVisualsData values;
		/// <summary>
		/// The set is cached after the first successful lookup; a null result is retried on the
		/// next read.
		/// </summary>
		public static CardVisualsData Values
		{
			get
			{
				if (values == null) { values = (CardVisualsData)EnumRegistry.GetEnum("122c14c3fe2ee46b0ad2f4e2b997b9bf"); }
				return values;
			}
		}

		private static CardVisualsDataItem noBuildingCardData;
		public static CardVisualsDataItem NoBuildingCardData
		{ get { if (noBuildingCardData == null && Values != null) { noBuildingCardData = (CardVisualsDataItem)Values.GetEnumItem("e7f7016d9f0be4d7eba1f093ea1ad9a4"); } return noBuildingCardData; } }

		private static CardVisualsDataItem noHeroCardData;
		public static CardVisualsDataItem NoHeroCardData
		{ get { if (noHeroCardData == null && Values != null) { noHeroCardData = (CardVisualsDataItem)Values.GetEnumItem("8499d61a9a881834d9fe1a3ae3392deb"); } return noHeroCardData; } }
		#endregion Instance Handling
	}
}
