/*
 * Declares the pool controller assets for effect icons, pawns, tile objects, UI and visual
 * effects, each paired with its data item type. The pawn controller is keyed by UnitType values,
 * while the others use the non-enum base, which finds a prefab by item index or from the data item
 * itself. The effect icon and UI item classes also expose lazily cached static accessors that
 * fetch their controller from EnumRegistry and then single items from it, so named items can be
 * reached without holding a controller reference.
 */
using Pelsara.Mirage.Configs.Units;
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Pooling
{
	///<summary>
	/// Contains a list of BaseStormboundPoolData's.
	///</summary>
    [CreateAssetMenu(menuName = "ScriptableObject/EffectIconPoolData", fileName = "EffectIconPoolData")]
	public class EffectIconPoolController : BaseStormboundPoolController<EffectIconPoolDataItem> {}

	public class EffectIconPoolDataItem : BaseStormboundPoolData 
	{
		static private EffectIconPoolController values = null;
		public static EffectIconPoolController Values 
		{
			get 
			{
				// A failed lookup or a result of another type leaves the cache null, so the
				// registry is queried again on the next access.
				if(values == null)
					values = EnumRegistry.GetEnum("a9a8f45a571bf854aa52a105cd736d58") as EffectIconPoolController;

				return values; 
			}
		}

		static private EffectIconPoolDataItem destroy = null;
		static public EffectIconPoolDataItem Destroy 
		{
			get 
			{
				// Items are resolved only once Values is available; until then the getter returns
				// null and retries on a later call.
				if(destroy == null && Values != null)
					destroy = Values.GetEnumItem("98d652a9add62a1468375ed8ef7c8d52") as EffectIconPoolDataItem;

				return destroy; 
			}
		}

		static private EffectIconPoolDataItem damage = null;
		static public EffectIconPoolDataItem Damage 
		{
			get 
			{
				if(damage == null && Values != null)
					damage = Values.GetEnumItem("70de52e0304e3be48b8d9d6539dafd4d") as EffectIconPoolDataItem;

				return damage; 
			}
		}

		static private EffectIconPoolDataItem heal = null;
		static public EffectIconPoolDataItem Heal 
		{
			get 
			{
				if(heal == null && Values != null)
					heal = Values.GetEnumItem("93700b556ce04c544bef2cc48899bf7d") as EffectIconPoolDataItem;

				return heal; 
			}
		}
	}

	///<summary>
	/// Contains a list of BaseStormboundPoolData's.
	///</summary>
    [CreateAssetMenuAttribute(menuName = "ScriptableObject/PawnPoolData", fileName = "PawnPoolData")]
	public class PawnPoolController : BaseStormboundPoolController<PawnPoolDataItem, UnitType> {}

	/// <summary>
	/// Its Type value becomes the dictionary key at registration, so two items with the same
	/// UnitType make Register throw on the duplicate Add.
	/// </summary>
	public class PawnPoolDataItem : BaseStormboundPoolData<UnitType> {}

	///<summary>
	/// Contains a list of BaseStormboundPoolData's.
	///</summary>
    [CreateAssetMenu(menuName = "ScriptableObject/TileObjectPoolData", fileName = "TileObjectPoolData")]
	public class TileObjectPoolController : BaseStormboundPoolController<TileObjectPoolDataItem> {}

	public class TileObjectPoolDataItem : BaseStormboundPoolData {}

	///<summary>
	/// Contains a list of BaseStormboundPoolData's.
	///</summary>
    [CreateAssetMenuAttribute(menuName = "ScriptableObject/UIPoolData", fileName = "UIPoolData")]
	public class UIPoolController : BaseStormboundPoolController<UIPoolDataItem> {}

	public class UIPoolDataItem : BaseStormboundPoolData 
	{
		static private UIPoolController values = null;
		static public UIPoolController Values 
		{
			get 
			{
				// Same lazy pattern as the effect icon accessors: the cache fills only on a
				// non-null result of the expected controller type.
				if(values == null)
					values = EnumRegistry.GetEnum("2ae4568ed2046724fb9b39ee0db341ac") as UIPoolController;

				return values; 
			}
		}

		static private UIPoolDataItem pageView = null;
		static public UIPoolDataItem PageView 
		{
			get 
			{
				if(pageView == null && Values != null)
					pageView = Values.GetEnumItem("2728bf75ad333bf4dbee8bac3f856056") as UIPoolDataItem;

				return pageView; 
			}
		}

		static private UIPoolDataItem collectionPage = null;
		static public UIPoolDataItem CollectionPage 
		{
			get 
			{
				if(collectionPage == null && Values != null)
					collectionPage = Values.GetEnumItem("9687c0d52a7c83e44a651cbd4e373ceb") as UIPoolDataItem;

				return collectionPage; 
			}
		}
	}

	///<summary>
	/// Contains a list of BaseStormboundPoolData's.
	///</summary>
    [CreateAssetMenu(menuName = "ScriptableObject/VisualEffectsPoolData", fileName = "VisualEffectsPoolData")]
	public class VisualEffectsPoolController : BaseStormboundPoolController<VisualEffectsPoolDataItem> {}
}
