/*
 * Exposes a fixed catalogue of visual effect pool entries as static properties, each fetched
 * lazily by key from one shared controller. Values gets the controller once from the framework's
 * EnumRegistry and keeps it in a static field. Every item property checks its own static cache
 * first. Only if that cache is empty and the controller is available does it call GetEnumItem with
 * a fixed key, then cast and store the answer. No call order is required, because reading any item
 * property loads the controller on demand. Nothing here clears the caches, so the first non-null
 * result for each entry is kept for the rest of the run.
 */
namespace Pelsara.Mirage.Pooling
{
	/// <summary>
	/// Derives from BaseStormboundPoolData and is also the type of every static entry below, so a
	/// pool entry and the catalogue of known entries live on the same class.
	/// </summary>
	public class VisualEffectsPoolDataItem : BaseStormboundPoolData
	{
		/// <summary>
		/// Cache for the controller returned by the registry. It stays null until a lookup yields a
		/// non-null value, and every item property reaches it only through Values.
		/// </summary>
		private static VisualEffectsPoolController values;

		/// <summary>
		/// One private static cache per effect entry, declared in the same order as the properties
		/// below. Each starts null and is filled by its own property, never by another.
		/// </summary>
		private static VisualEffectsPoolDataItem freezeEffect;
		private static VisualEffectsPoolDataItem frozenState;
		private static VisualEffectsPoolDataItem onSpawnAbilityTrigger;
		private static VisualEffectsPoolDataItem onDeathAbilityTrigger;
		private static VisualEffectsPoolDataItem onCombatAbilityTrigger;
		private static VisualEffectsPoolDataItem genericGainManaEffect;
		private static VisualEffectsPoolDataItem cleaveEffect;
		private static VisualEffectsPoolDataItem directDamageEffect;
		private static VisualEffectsPoolDataItem healEffectProjectile;
		private static VisualEffectsPoolDataItem healEffectAffected;
		private static VisualEffectsPoolDataItem frozenCleaveEffect;
		private static VisualEffectsPoolDataItem increaseManaEffect;
		private static VisualEffectsPoolDataItem blizzardEffect;
		private static VisualEffectsPoolDataItem genericDamageBolt;
		private static VisualEffectsPoolDataItem rangeVisual;
		private static VisualEffectsPoolDataItem genericHealLinkSource;
		private static VisualEffectsPoolDataItem genericHealLinkAffected;
		private static VisualEffectsPoolDataItem genericDamageAffected;
		private static VisualEffectsPoolDataItem genericDamageArea;
		private static VisualEffectsPoolDataItem genericHealArea;
		private static VisualEffectsPoolDataItem genericSpawnBolt;
		private static VisualEffectsPoolDataItem genericCommandArea;
		private static VisualEffectsPoolDataItem genericCommandAffected;
		private static VisualEffectsPoolDataItem genericSpellBolt;
		private static VisualEffectsPoolDataItem genericConvertBolt;
		private static VisualEffectsPoolDataItem genericConvertAffected;
		private static VisualEffectsPoolDataItem genericPoisonBolt;
		private static VisualEffectsPoolDataItem genericPoisonAffected;
		private static VisualEffectsPoolDataItem genericSpawnShape;
		private static VisualEffectsPoolDataItem genericHealShape;
		private static VisualEffectsPoolDataItem genericHealCommandShape;
		private static VisualEffectsPoolDataItem genericDamageShape;
		private static VisualEffectsPoolDataItem genericPoisonStatusEffect;
		private static VisualEffectsPoolDataItem genericAreaSpawn;
		private static VisualEffectsPoolDataItem bladeStorm;
		private static VisualEffectsPoolDataItem rainOfFrogs;
		private static VisualEffectsPoolDataItem potionOfGrowth;
		private static VisualEffectsPoolDataItem blessingOfLife;
		private static VisualEffectsPoolDataItem boostingElixer;
		private static VisualEffectsPoolDataItem flamingCyclone;
		private static VisualEffectsPoolDataItem nailBomb;
		private static VisualEffectsPoolDataItem curseOfStrings;
		private static VisualEffectsPoolDataItem toxicSacrificeBolt;
		private static VisualEffectsPoolDataItem toxicSacrificeAffected;
		private static VisualEffectsPoolDataItem callForAidSource;
		private static VisualEffectsPoolDataItem callForAidAffected;
		private static VisualEffectsPoolDataItem swiftVengeanceAffected;
		private static VisualEffectsPoolDataItem swiftVengeanceBaseTop;
		private static VisualEffectsPoolDataItem swiftVengeanceBaseBottom;
		private static VisualEffectsPoolDataItem kindredsGraceSource;
		private static VisualEffectsPoolDataItem kindredsGraceChain;
		private static VisualEffectsPoolDataItem rodentHeroAffected;
		private static VisualEffectsPoolDataItem sirenHeroAffected;
		private static VisualEffectsPoolDataItem dwarfHeroBaseEffect;
		private static VisualEffectsPoolDataItem dragonHeroHealEffect;
		private static VisualEffectsPoolDataItem dragonHeroDamageAffected;
		private static VisualEffectsPoolDataItem dragonHeroDamageBolt;
		private static VisualEffectsPoolDataItem dragonHeroSpawnEffect;
		private static VisualEffectsPoolDataItem heraldsHymnAffected;
		private static VisualEffectsPoolDataItem ravenHeroAffected;
		private static VisualEffectsPoolDataItem bruteHeroBolt;
		private static VisualEffectsPoolDataItem bruteHeroAffected;
		private static VisualEffectsPoolDataItem dragonHeroHealBolt;
		private static VisualEffectsPoolDataItem dragonHeroSpawnBolt;
		private static VisualEffectsPoolDataItem constructHeroEffect;
		private static VisualEffectsPoolDataItem constructBuildingChain;
		private static VisualEffectsPoolDataItem undeadBuildingBaseEffect;
		private static VisualEffectsPoolDataItem b002KnightBuildingArrow;
		private static VisualEffectsPoolDataItem b002KnightBuildingAffected;
		private static VisualEffectsPoolDataItem rodentBuildingBolt;
		private static VisualEffectsPoolDataItem rodentBuildingAffected;
		private static VisualEffectsPoolDataItem dwarfBuildingBolt;
		private static VisualEffectsPoolDataItem genericSpawnChains;
		private static VisualEffectsPoolDataItem reverseDamageArea;
		private static VisualEffectsPoolDataItem pushGraphics;
		private static VisualEffectsPoolDataItem undeadBuildingBolt;
		private static VisualEffectsPoolDataItem genericDrainChains;
		private static VisualEffectsPoolDataItem reverseHealArea;
		private static VisualEffectsPoolDataItem poisonStatusEffectActivated;
		private static VisualEffectsPoolDataItem pushDamageHit;
		private static VisualEffectsPoolDataItem genericGainManaBolt;
		private static VisualEffectsPoolDataItem giftOfTheWise;
		private static VisualEffectsPoolDataItem genericManaGain;
		private static VisualEffectsPoolDataItem icicleBurst;
		private static VisualEffectsPoolDataItem sirenHeroCharmed;
		private static VisualEffectsPoolDataItem genericPawnSpawn;
		private static VisualEffectsPoolDataItem genericPawnAttack;
		private static VisualEffectsPoolDataItem genericPawnDeath;
		private static VisualEffectsPoolDataItem genericHeroSpawn;
		private static VisualEffectsPoolDataItem genericHeroAttack;
		private static VisualEffectsPoolDataItem genericHeroDeath;
		private static VisualEffectsPoolDataItem genericBuildingSpawn;
		private static VisualEffectsPoolDataItem flamingCycloneAffected;
		private static VisualEffectsPoolDataItem nailBomb01Bolt;
		private static VisualEffectsPoolDataItem nailBomb02Bolt;
		private static VisualEffectsPoolDataItem nailBomb03Bolt;
		private static VisualEffectsPoolDataItem genericDestroyEffect;
		private static VisualEffectsPoolDataItem swiftVengeanceHit;
		private static VisualEffectsPoolDataItem swiftVengeanceBase;
		private static VisualEffectsPoolDataItem swiftVengeanceBaseDamage;
		private static VisualEffectsPoolDataItem rainOfFrogsToad;
		private static VisualEffectsPoolDataItem rainOfFrogsToadRemote;
		private static VisualEffectsPoolDataItem genericConvert;
		private static VisualEffectsPoolDataItem genericCardEffect;
		private static VisualEffectsPoolDataItem momentsPeaceAffected;
		private static VisualEffectsPoolDataItem confinement;
		private static VisualEffectsPoolDataItem summonMilitia;
		private static VisualEffectsPoolDataItem summonMilitiaAffected;
		private static VisualEffectsPoolDataItem floodingGates;
		private static VisualEffectsPoolDataItem floodingGatesAffected;
		private static VisualEffectsPoolDataItem darkHarvestEven;
		private static VisualEffectsPoolDataItem darkHarvestOdd;
		private static VisualEffectsPoolDataItem brewOfFortification;
		private static VisualEffectsPoolDataItem brewOfFortAffected;
		private static VisualEffectsPoolDataItem markedAsPreyAffected;

		/// <summary>
		/// Asks EnumRegistry.GetEnum for the controller with a fixed key and casts it explicitly,
		/// so an object of another type would throw InvalidCastException here. If the lookup gives
		/// null, the field stays null and the registry is asked again on the next read. Once the
		/// field is non-null it is returned without further lookups.
		/// </summary>
		public static VisualEffectsPoolController Values
		{
			get
			{
				if (values == null)
				{
					values = (VisualEffectsPoolController)Pelsara.Framework.Enums.EnumRegistry.GetEnum("7efa2ea63164c9242ac2cc1188d8f3d9");
				}
				return values;
			}
		}


		/// <summary>
		/// The &amp;&amp; short-circuits: once freezeEffect is set, Values is not read at all, so a
		/// later change in the registry is never seen here.
		/// </summary>
		public static VisualEffectsPoolDataItem FreezeEffect
		{
			get
			{
				if (freezeEffect == null && Values != null)
				{
					freezeEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("872e4a8e75c7c464b8da6ede757bd250");
				}
				return freezeEffect;
			}
		}
		
		/// <summary>
		/// If Values is null, this returns frozenState as it stands rather than throwing; that is
		/// null before any successful load.
		/// </summary>
		public static VisualEffectsPoolDataItem FrozenState
		{
			get
			{
				if (frozenState == null && Values != null)
				{
					frozenState = (VisualEffectsPoolDataItem)Values.GetEnumItem("fa0b604913d19c44b844e54b4b15bccb");
				}
				return frozenState;
			}
		}
		
		/// <summary>
		/// A null answer from GetEnumItem casts to null without error, leaving the cache empty so
		/// the key is looked up again on the next access.
		/// </summary>
		public static VisualEffectsPoolDataItem OnSpawnAbilityTrigger
		{
			get
			{
				if (onSpawnAbilityTrigger == null && Values != null)
				{
					onSpawnAbilityTrigger = (VisualEffectsPoolDataItem)Values.GetEnumItem("df7c3d2d37f9e89438a03b49614aa32d");
				}
				return onSpawnAbilityTrigger;
			}
		}
		
		/// <summary>
		/// Reading this before any other member is fine, because the Values check in the condition
		/// loads the controller on demand.
		/// </summary>
		public static VisualEffectsPoolDataItem OnDeathAbilityTrigger
		{
			get
			{
				if (onDeathAbilityTrigger == null && Values != null)
				{
					onDeathAbilityTrigger = (VisualEffectsPoolDataItem)Values.GetEnumItem("5500bf49848a19140892ffbc1390521f");
				}
				return onDeathAbilityTrigger;
			}
		}
		
		/// <summary>
		/// Filling onCombatAbilityTrigger loads nothing else; each sibling entry is fetched only
		/// when its own property is read.
		/// </summary>
		public static VisualEffectsPoolDataItem OnCombatAbilityTrigger
		{
			get
			{
				if (onCombatAbilityTrigger == null && Values != null)
				{
					onCombatAbilityTrigger = (VisualEffectsPoolDataItem)Values.GetEnumItem("97a73eb0fce89a347aefc8a30a257445");
				}
				return onCombatAbilityTrigger;
			}
		}
		
		/// <summary>
		/// If the registry holds a different type under this key, the explicit cast throws and the
		/// field stays null, so every later read throws again.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericGainManaEffect
		{
			get
			{
				if (genericGainManaEffect == null && Values != null)
				{
					genericGainManaEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("4a655883abf4ec34fa2b357094a64cd7");
				}
				return genericGainManaEffect;
			}
		}
		
		/// <summary>
		/// Being static, cleaveEffect hands the same object to every caller and every instance of
		/// this class after the first successful lookup.
		/// </summary>
		public static VisualEffectsPoolDataItem CleaveEffect
		{
			get
			{
				if (cleaveEffect == null && Values != null)
				{
					cleaveEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("776c282a0a7a47b4ab15ea3d77c10ed3");
				}
				return cleaveEffect;
			}
		}
		
		/// <summary>
		/// Only the first non-null lookup counts, so editing the key literal matters only for runs
		/// in which directDamageEffect has not yet been cached.
		/// </summary>
		public static VisualEffectsPoolDataItem DirectDamageEffect
		{
			get
			{
				if (directDamageEffect == null && Values != null)
				{
					directDamageEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("2f7702bfbfc2d23448ca032f07c50bbb");
				}
				return directDamageEffect;
			}
		}
		
		/// <summary>
		/// Linked only by name to HealEffectAffected. The two use separate fields and keys, so one
		/// can be loaded while the other is still null.
		/// </summary>
		public static VisualEffectsPoolDataItem HealEffectProjectile
		{
			get
			{
				if (healEffectProjectile == null && Values != null)
				{
					healEffectProjectile = (VisualEffectsPoolDataItem)Values.GetEnumItem("d8482ab390323f947bd7babd349dfa8e");
				}
				return healEffectProjectile;
			}
		}
		
		/// <summary>
		/// Callers receive null, not an exception, while the controller is unavailable.
		/// </summary>
		public static VisualEffectsPoolDataItem HealEffectAffected
		{
			get
			{
				if (healEffectAffected == null && Values != null)
				{
					healEffectAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("14fc9883d886711468dbde1ce1c00bc3");
				}
				return healEffectAffected;
			}
		}
		
		/// <summary>
		/// Separate from CleaveEffect, with its own field and key, so loading either one leaves the
		/// other untouched.
		/// </summary>
		public static VisualEffectsPoolDataItem FrozenCleaveEffect
		{
			get
			{
				if (frozenCleaveEffect == null && Values != null)
				{
					frozenCleaveEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("5b97b39b31a53b5439dd133a3e45531e");
				}
				return frozenCleaveEffect;
			}
		}
		
		/// <summary>
		/// The cached value lasts for the rest of the run, since no member of this class ever
		/// assigns null back to increaseManaEffect.
		/// </summary>
		public static VisualEffectsPoolDataItem IncreaseManaEffect
		{
			get
			{
				if (increaseManaEffect == null && Values != null)
				{
					increaseManaEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("7a301f8cbc7339341876f04881766d8b");
				}
				return increaseManaEffect;
			}
		}
		
		/// <summary>
		/// When blizzardEffect is already set, the getter is a single null test and a return. The
		/// lookup cost is paid only until the first non-null result.
		/// </summary>
		public static VisualEffectsPoolDataItem BlizzardEffect
		{
			get
			{
				if (blizzardEffect == null && Values != null)
				{
					blizzardEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("425b77845c2e71348b05d82c5488b336");
				}
				return blizzardEffect;
			}
		}
		
		/// <summary>
		/// On the first call Values is read twice, once in the condition and once for GetEnumItem.
		/// Both reads return the same controller once it is cached.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericDamageBolt
		{
			get
			{
				if (genericDamageBolt == null && Values != null)
				{
					genericDamageBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("a5df180858af73b4fbe091c1160efde3");
				}
				return genericDamageBolt;
			}
		}
		
		/// <summary>
		/// With an empty cache and a null controller this simply returns null; nothing is logged or
		/// thrown at this level.
		/// </summary>
		public static VisualEffectsPoolDataItem RangeVisual
		{
			get
			{
				if (rangeVisual == null && Values != null)
				{
					rangeVisual = (VisualEffectsPoolDataItem)Values.GetEnumItem("35cf374f46380064cac28618f6554bc5");
				}
				return rangeVisual;
			}
		}
		
		/// <summary>
		/// The lookup happens inside the getter, so the first read may cost a registry call while
		/// later reads do not.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericHealLinkSource
		{
			get
			{
				if (genericHealLinkSource == null && Values != null)
				{
					genericHealLinkSource = (VisualEffectsPoolDataItem)Values.GetEnumItem("9bb7f293bbe0d5b41b6c46bfd971596c");
				}
				return genericHealLinkSource;
			}
		}
		
		/// <summary>
		/// Keyed independently of GenericHealLinkSource; that entry being loaded says nothing about
		/// this one.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericHealLinkAffected
		{
			get
			{
				if (genericHealLinkAffected == null && Values != null)
				{
					genericHealLinkAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("026179a4e9141aa4ebe94579e04ffa0b");
				}
				return genericHealLinkAffected;
			}
		}
		
		/// <summary>
		/// Assignment happens only inside the null check, so a non-null genericDamageAffected is
		/// never overwritten by a later lookup.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericDamageAffected
		{
			get
			{
				if (genericDamageAffected == null && Values != null)
				{
					genericDamageAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("3d362f6483f4f784cb5bcd4aa9e4695a");
				}
				return genericDamageAffected;
			}
		}
		
		/// <summary>
		/// The cast result is stored before it is returned, so the same object is handed out on
		/// this call and on every later one.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericDamageArea
		{
			get
			{
				if (genericDamageArea == null && Values != null)
				{
					genericDamageArea = (VisualEffectsPoolDataItem)Values.GetEnumItem("dadb832ee4dd7544ebed195437fad73c");
				}
				return genericDamageArea;
			}
		}
		
		/// <summary>
		/// Reading this while Values is unavailable returns null and leaves genericHealArea
		/// untouched for a later retry.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericHealArea
		{
			get
			{
				if (genericHealArea == null && Values != null)
				{
					genericHealArea = (VisualEffectsPoolDataItem)Values.GetEnumItem("f0833e96bdd5ec24c9031696459eddcd");
				}
				return genericHealArea;
			}
		}
		
		/// <summary>
		/// GetEnumItem on the controller held in values is the only path by which genericSpawnBolt
		/// gets filled.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericSpawnBolt
		{
			get
			{
				if (genericSpawnBolt == null && Values != null)
				{
					genericSpawnBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("b4e3271fee166dc4c99057e80cd76f0e");
				}
				return genericSpawnBolt;
			}
		}
		
		/// <summary>
		/// Has its own field; the only state it shares with other entries is the controller reached
		/// through Values.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericCommandArea
		{
			get
			{
				if (genericCommandArea == null && Values != null)
				{
					genericCommandArea = (VisualEffectsPoolDataItem)Values.GetEnumItem("f57a09573c1834148a7ac535a6eac1e4");
				}
				return genericCommandArea;
			}
		}
		
		/// <summary>
		/// A failed cast throws from the property getter itself, so the caller sees the exception
		/// at the point of access.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericCommandAffected
		{
			get
			{
				if (genericCommandAffected == null && Values != null)
				{
					genericCommandAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("6274e35d0c357a64b8939df01142d841");
				}
				return genericCommandAffected;
			}
		}
		
		/// <summary>
		/// Takes no parameters; the key is a literal, so every caller gets the entry stored under
		/// that one key.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericSpellBolt
		{
			get
			{
				if (genericSpellBolt == null && Values != null)
				{
					genericSpellBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("084695f83147a5e4f8e3ef919bf7b268");
				}
				return genericSpellBolt;
			}
		}
		
		/// <summary>
		/// Loaded separately from GenericConvert and GenericConvertAffected; each of the three has
		/// its own key and cache.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericConvertBolt
		{
			get
			{
				if (genericConvertBolt == null && Values != null)
				{
					genericConvertBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("24a4ff4914e1a7342b387c353c4eb545");
				}
				return genericConvertBolt;
			}
		}
		
		/// <summary>
		/// The first read after the controller appears fills this cache; earlier reads returned
		/// null and did no lookup.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericConvertAffected
		{
			get
			{
				if (genericConvertAffected == null && Values != null)
				{
					genericConvertAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("43266498271b0e7469e2a5ad31c8111f");
				}
				return genericConvertAffected;
			}
		}
		
		/// <summary>
		/// Since values is never cleared either, once this entry is cached both it and the
		/// controller stay fixed for the run.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericPoisonBolt
		{
			get
			{
				if (genericPoisonBolt == null && Values != null)
				{
					genericPoisonBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("f7ff973056a5a074bb874a8ac23fe796");
				}
				return genericPoisonBolt;
			}
		}
		
		/// <summary>
		/// The getter's explicit cast gives callers the derived type. The class derives from
		/// BaseStormboundPoolData, so the result can also be used wherever that base type is
		/// expected.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericPoisonAffected
		{
			get
			{
				if (genericPoisonAffected == null && Values != null)
				{
					genericPoisonAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("cf23b9f312885e646b9486654d381540");
				}
				return genericPoisonAffected;
			}
		}
		
		/// <summary>
		/// One of four shape entries, each fetched with a different key into a different field.
		/// None falls back to another when its lookup yields null.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericSpawnShape
		{
			get
			{
				if (genericSpawnShape == null && Values != null)
				{
					genericSpawnShape = (VisualEffectsPoolDataItem)Values.GetEnumItem("47a8771f2b8568644b008826ad6b3d75");
				}
				return genericSpawnShape;
			}
		}
		
		/// <summary>
		/// To the caller, a null lookup result looks the same as an unavailable controller: both
		/// give a null return.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericHealShape
		{
			get
			{
				if (genericHealShape == null && Values != null)
				{
					genericHealShape = (VisualEffectsPoolDataItem)Values.GetEnumItem("398cd4f64652635448027979650a01b6");
				}
				return genericHealShape;
			}
		}
		
		/// <summary>
		/// A distinct entry from GenericHealShape and GenericCommandArea; sharing words in the name
		/// shares no data.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericHealCommandShape
		{
			get
			{
				if (genericHealCommandShape == null && Values != null)
				{
					genericHealCommandShape = (VisualEffectsPoolDataItem)Values.GetEnumItem("b479dd96d460c8c469e94416abf1f6d2");
				}
				return genericHealCommandShape;
			}
		}
		
		/// <summary>
		/// Reads after the first successful lookup never touch the registry, so the cast cannot
		/// throw on them.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericDamageShape
		{
			get
			{
				if (genericDamageShape == null && Values != null)
				{
					genericDamageShape = (VisualEffectsPoolDataItem)Values.GetEnumItem("bac7d41a5e724c4459ee9d964c4bf619");
				}
				return genericDamageShape;
			}
		}
		
		/// <summary>
		/// Separate from PoisonStatusEffectActivated further down; the two caches fill
		/// independently.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericPoisonStatusEffect
		{
			get
			{
				if (genericPoisonStatusEffect == null && Values != null)
				{
					genericPoisonStatusEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("3ae40267fc0d3af4a965ad24b2712772");
				}
				return genericPoisonStatusEffect;
			}
		}
		
		/// <summary>
		/// If the item stored under this key is not a VisualEffectsPoolDataItem, every read throws,
		/// because a failed cast never fills the cache.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericAreaSpawn
		{
			get
			{
				if (genericAreaSpawn == null && Values != null)
				{
					genericAreaSpawn = (VisualEffectsPoolDataItem)Values.GetEnumItem("77252843a50fac24db92bce1851bb55e");
				}
				return genericAreaSpawn;
			}
		}
		
		/// <summary>
		/// Because loading is lazy, an entry that no code reads is never looked up, so a problem
		/// with its key can only show when this property is read.
		/// </summary>
		public static VisualEffectsPoolDataItem BladeStorm
		{
			get
			{
				if (bladeStorm == null && Values != null)
				{
					bladeStorm = (VisualEffectsPoolDataItem)Values.GetEnumItem("7ebd3a67fe3c77f4fbba46b4bf7dbedc");
				}
				return bladeStorm;
			}
		}
		
		/// <summary>
		/// Independent of RainOfFrogsToad and RainOfFrogsToadRemote, which use their own keys and
		/// caches.
		/// </summary>
		public static VisualEffectsPoolDataItem RainOfFrogs
		{
			get
			{
				if (rainOfFrogs == null && Values != null)
				{
					rainOfFrogs = (VisualEffectsPoolDataItem)Values.GetEnumItem("7ad9fda310bc12f40986944f8c9fc1ef");
				}
				return rainOfFrogs;
			}
		}
		
		/// <summary>
		/// Because the cache is static and holds a class reference, any change made to the object
		/// through one reference is visible through all.
		/// </summary>
		public static VisualEffectsPoolDataItem PotionOfGrowth
		{
			get
			{
				if (potionOfGrowth == null && Values != null)
				{
					potionOfGrowth = (VisualEffectsPoolDataItem)Values.GetEnumItem("87563c7b66ffaac4f992e7356211044c");
				}
				return potionOfGrowth;
			}
		}
		
		/// <summary>
		/// On the first read the condition may trigger the controller lookup in Values; later reads
		/// stop at the field test.
		/// </summary>
		public static VisualEffectsPoolDataItem BlessingOfLife
		{
			get
			{
				if (blessingOfLife == null && Values != null)
				{
					blessingOfLife = (VisualEffectsPoolDataItem)Values.GetEnumItem("70871c0518b95c240b5c47636f80e407");
				}
				return blessingOfLife;
			}
		}
		
		/// <summary>
		/// The getter returns whatever boostingElixer holds, which is null before a successful
		/// lookup.
		/// </summary>
		public static VisualEffectsPoolDataItem BoostingElixer
		{
			get
			{
				if (boostingElixer == null && Values != null)
				{
					boostingElixer = (VisualEffectsPoolDataItem)Values.GetEnumItem("4e038a3d4e5f8564c8e9751a0796b4bf");
				}
				return boostingElixer;
			}
		}
		
		/// <summary>
		/// FlamingCycloneAffected is a separate entry with its own key; reading one never fills the
		/// other.
		/// </summary>
		public static VisualEffectsPoolDataItem FlamingCyclone
		{
			get
			{
				if (flamingCyclone == null && Values != null)
				{
					flamingCyclone = (VisualEffectsPoolDataItem)Values.GetEnumItem("212838bc371354a42b2b4290266c4ce6");
				}
				return flamingCyclone;
			}
		}
		
		/// <summary>
		/// Separate from NailBomb01Bolt, NailBomb02Bolt and NailBomb03Bolt; the four entries are
		/// looked up one by one as each is read.
		/// </summary>
		public static VisualEffectsPoolDataItem NailBomb
		{
			get
			{
				if (nailBomb == null && Values != null)
				{
					nailBomb = (VisualEffectsPoolDataItem)Values.GetEnumItem("7dd74cc4b92585646a00df380596a2cd");
				}
				return nailBomb;
			}
		}
		
		/// <summary>
		/// Control passes from the field test to Values, which may call EnumRegistry, then to
		/// GetEnumItem, and finally to the cast and the store.
		/// </summary>
		public static VisualEffectsPoolDataItem CurseOfStrings
		{
			get
			{
				if (curseOfStrings == null && Values != null)
				{
					curseOfStrings = (VisualEffectsPoolDataItem)Values.GetEnumItem("515dfdb163368a94093dd449c114fccd");
				}
				return curseOfStrings;
			}
		}
		
		/// <summary>
		/// Loaded on its own; ToxicSacrificeAffected still needs its own lookup on first read.
		/// </summary>
		public static VisualEffectsPoolDataItem ToxicSacrificeBolt
		{
			get
			{
				if (toxicSacrificeBolt == null && Values != null)
				{
					toxicSacrificeBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("4508c71888a38bb42b20c20988eb43cd");
				}
				return toxicSacrificeBolt;
			}
		}
		
		/// <summary>
		/// After a null result, each further read repeats GetEnumItem with the same key until it
		/// returns an object.
		/// </summary>
		public static VisualEffectsPoolDataItem ToxicSacrificeAffected
		{
			get
			{
				if (toxicSacrificeAffected == null && Values != null)
				{
					toxicSacrificeAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("826d1303ebfd22e40a74b56254c9951c");
				}
				return toxicSacrificeAffected;
			}
		}
		
		/// <summary>
		/// A non-null cache makes this read independent of the controller, since Values is not even
		/// evaluated.
		/// </summary>
		public static VisualEffectsPoolDataItem CallForAidSource
		{
			get
			{
				if (callForAidSource == null && Values != null)
				{
					callForAidSource = (VisualEffectsPoolDataItem)Values.GetEnumItem("9bedf10b2e2b5be4ab142b1fecea0f53");
				}
				return callForAidSource;
			}
		}
		
		/// <summary>
		/// The explicit cast accepts null, so a lookup that finds nothing yields null rather than
		/// an exception.
		/// </summary>
		public static VisualEffectsPoolDataItem CallForAidAffected
		{
			get
			{
				if (callForAidAffected == null && Values != null)
				{
					callForAidAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("6dad063d682b6ac4ca76d28d33e20ae4");
				}
				return callForAidAffected;
			}
		}
		
		/// <summary>
		/// One of six entries whose names share this prefix; each has its own key, its own field
		/// and its own moment of loading.
		/// </summary>
		public static VisualEffectsPoolDataItem SwiftVengeanceAffected
		{
			get
			{
				if (swiftVengeanceAffected == null && Values != null)
				{
					swiftVengeanceAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("e55321bd8930e0048a5bfc4a2cb68cf6");
				}
				return swiftVengeanceAffected;
			}
		}
		
		/// <summary>
		/// Cached apart from SwiftVengeanceBaseBottom and SwiftVengeanceBase, so any of them can be
		/// loaded while the others remain null.
		/// </summary>
		public static VisualEffectsPoolDataItem SwiftVengeanceBaseTop
		{
			get
			{
				if (swiftVengeanceBaseTop == null && Values != null)
				{
					swiftVengeanceBaseTop = (VisualEffectsPoolDataItem)Values.GetEnumItem("29feca0a954e4b04ebcaf6c0deefc01a");
				}
				return swiftVengeanceBaseTop;
			}
		}
		
		/// <summary>
		/// Once swiftVengeanceBaseBottom is set, the cached reference is returned with no further
		/// checks.
		/// </summary>
		public static VisualEffectsPoolDataItem SwiftVengeanceBaseBottom
		{
			get
			{
				if (swiftVengeanceBaseBottom == null && Values != null)
				{
					swiftVengeanceBaseBottom = (VisualEffectsPoolDataItem)Values.GetEnumItem("f3cfedeba7e9b974ea40d273d0759896");
				}
				return swiftVengeanceBaseBottom;
			}
		}
		
		/// <summary>
		/// Loading this does not prepare KindredsGraceChain; each entry is fetched on its own first
		/// read.
		/// </summary>
		public static VisualEffectsPoolDataItem KindredsGraceSource
		{
			get
			{
				if (kindredsGraceSource == null && Values != null)
				{
					kindredsGraceSource = (VisualEffectsPoolDataItem)Values.GetEnumItem("40cb6b2bbe67ccb41a95ad596ead61f6");
				}
				return kindredsGraceSource;
			}
		}
		
		/// <summary>
		/// Stays null as long as Values is null and is filled on the first read after the
		/// controller becomes available.
		/// </summary>
		public static VisualEffectsPoolDataItem KindredsGraceChain
		{
			get
			{
				if (kindredsGraceChain == null && Values != null)
				{
					kindredsGraceChain = (VisualEffectsPoolDataItem)Values.GetEnumItem("71e40fac38663d841ab3f8c9a03304cc");
				}
				return kindredsGraceChain;
			}
		}
		
		/// <summary>
		/// The cache is written before the return, so even a caller that discards the result leaves
		/// rodentHeroAffected filled for later readers.
		/// </summary>
		public static VisualEffectsPoolDataItem RodentHeroAffected
		{
			get
			{
				if (rodentHeroAffected == null && Values != null)
				{
					rodentHeroAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("f5e4f376a8d34bc4c89350ea6d1040b9");
				}
				return rodentHeroAffected;
			}
		}
		
		/// <summary>
		/// SirenHeroCharmed is a separate entry; the two are looked up independently.
		/// </summary>
		public static VisualEffectsPoolDataItem SirenHeroAffected
		{
			get
			{
				if (sirenHeroAffected == null && Values != null)
				{
					sirenHeroAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("e53192e835f286f4397f18c11c65a796");
				}
				return sirenHeroAffected;
			}
		}
		
		/// <summary>
		/// The getter checks the returned item only through the cast, so any
		/// VisualEffectsPoolDataItem under the key is accepted.
		/// </summary>
		public static VisualEffectsPoolDataItem DwarfHeroBaseEffect
		{
			get
			{
				if (dwarfHeroBaseEffect == null && Values != null)
				{
					dwarfHeroBaseEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("cb9225ac6ea91e9468c074f93d04b5a2");
				}
				return dwarfHeroBaseEffect;
			}
		}
		
		/// <summary>
		/// One of six entries whose names share this prefix, all with separate keys. The heal,
		/// damage and spawn variants do not share caches.
		/// </summary>
		public static VisualEffectsPoolDataItem DragonHeroHealEffect
		{
			get
			{
				if (dragonHeroHealEffect == null && Values != null)
				{
					dragonHeroHealEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("2069a9c8c4e56fb448e05a48714c1644");
				}
				return dragonHeroHealEffect;
			}
		}
		
		/// <summary>
		/// If the controller is missing, the getter yields null without asking the registry for
		/// this key.
		/// </summary>
		public static VisualEffectsPoolDataItem DragonHeroDamageAffected
		{
			get
			{
				if (dragonHeroDamageAffected == null && Values != null)
				{
					dragonHeroDamageAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("2cbe31be48e3914428ce6c656b688eca");
				}
				return dragonHeroDamageAffected;
			}
		}
		
		/// <summary>
		/// Once cached, this getter only tests the field and returns it, so no cast or lookup runs.
		/// </summary>
		public static VisualEffectsPoolDataItem DragonHeroDamageBolt
		{
			get
			{
				if (dragonHeroDamageBolt == null && Values != null)
				{
					dragonHeroDamageBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("a58102d0b343e0942a09b52a1b924a9b");
				}
				return dragonHeroDamageBolt;
			}
		}
		
		/// <summary>
		/// Separate from DragonHeroSpawnBolt; loading the bolt does not load this entry.
		/// </summary>
		public static VisualEffectsPoolDataItem DragonHeroSpawnEffect
		{
			get
			{
				if (dragonHeroSpawnEffect == null && Values != null)
				{
					dragonHeroSpawnEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("0b413735cd0bd0a43bd6e8261c71fbda");
				}
				return dragonHeroSpawnEffect;
			}
		}
		
		/// <summary>
		/// First-access order does not matter, because whichever entry is read first causes Values
		/// to load the controller.
		/// </summary>
		public static VisualEffectsPoolDataItem HeraldsHymnAffected
		{
			get
			{
				if (heraldsHymnAffected == null && Values != null)
				{
					heraldsHymnAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("68fd3d8fdecd22c41814235057068864");
				}
				return heraldsHymnAffected;
			}
		}
		
		/// <summary>
		/// Never re-fetched once set, so whatever GetEnumItem returned first stays the answer for
		/// the run.
		/// </summary>
		public static VisualEffectsPoolDataItem RavenHeroAffected
		{
			get
			{
				if (ravenHeroAffected == null && Values != null)
				{
					ravenHeroAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("1f31b31a418b0fb498b4557b04610176");
				}
				return ravenHeroAffected;
			}
		}
		
		/// <summary>
		/// Separate key and field from BruteHeroAffected, so either may be null while the other is
		/// filled.
		/// </summary>
		public static VisualEffectsPoolDataItem BruteHeroBolt
		{
			get
			{
				if (bruteHeroBolt == null && Values != null)
				{
					bruteHeroBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("797143135b5456b40a7a5ad73265d0eb");
				}
				return bruteHeroBolt;
			}
		}
		
		/// <summary>
		/// A controller that answers with null leaves bruteHeroAffected empty, and the next read
		/// asks again with the same key.
		/// </summary>
		public static VisualEffectsPoolDataItem BruteHeroAffected
		{
			get
			{
				if (bruteHeroAffected == null && Values != null)
				{
					bruteHeroAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("13d0ad04e4c7d934e9c74d0b8e621361");
				}
				return bruteHeroAffected;
			}
		}
		
		/// <summary>
		/// Declared after DragonHeroHealEffect but independent of it; neither property reads the
		/// other's field.
		/// </summary>
		public static VisualEffectsPoolDataItem DragonHeroHealBolt
		{
			get
			{
				if (dragonHeroHealBolt == null && Values != null)
				{
					dragonHeroHealBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("d57336b761be94e46af97f4dc9e2763a");
				}
				return dragonHeroHealBolt;
			}
		}
		
		/// <summary>
		/// Returns null until both the controller and this key's item are available.
		/// </summary>
		public static VisualEffectsPoolDataItem DragonHeroSpawnBolt
		{
			get
			{
				if (dragonHeroSpawnBolt == null && Values != null)
				{
					dragonHeroSpawnBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("ebe304d4a8aa0ad4bbc527caefca41db");
				}
				return dragonHeroSpawnBolt;
			}
		}
		
		/// <summary>
		/// ConstructBuildingChain is a separate entry, and this getter never touches its field.
		/// </summary>
		public static VisualEffectsPoolDataItem ConstructHeroEffect
		{
			get
			{
				if (constructHeroEffect == null && Values != null)
				{
					constructHeroEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("da665d48c30a2fc4e84f1e178b388f90");
				}
				return constructHeroEffect;
			}
		}
		
		/// <summary>
		/// A cast failure surfaces here as InvalidCastException from the getter, with the field
		/// left null.
		/// </summary>
		public static VisualEffectsPoolDataItem ConstructBuildingChain
		{
			get
			{
				if (constructBuildingChain == null && Values != null)
				{
					constructBuildingChain = (VisualEffectsPoolDataItem)Values.GetEnumItem("aea200a944177514eaf1b6593cb4f79a");
				}
				return constructBuildingChain;
			}
		}
		
		/// <summary>
		/// Independent of UndeadBuildingBolt, which has its own key and is loaded only when read.
		/// </summary>
		public static VisualEffectsPoolDataItem UndeadBuildingBaseEffect
		{
			get
			{
				if (undeadBuildingBaseEffect == null && Values != null)
				{
					undeadBuildingBaseEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("5b009838996930a48995686a87662b8f");
				}
				return undeadBuildingBaseEffect;
			}
		}
		
		/// <summary>
		/// Its companion B002KnightBuildingAffected uses a different key, and neither getter fills
		/// the other.
		/// </summary>
		public static VisualEffectsPoolDataItem B002KnightBuildingArrow
		{
			get
			{
				if (b002KnightBuildingArrow == null && Values != null)
				{
					b002KnightBuildingArrow = (VisualEffectsPoolDataItem)Values.GetEnumItem("d643cbaa1070a2f4e8c89aa10f7660b3");
				}
				return b002KnightBuildingArrow;
			}
		}
		
		/// <summary>
		/// A read after a successful first one returns the same reference, even if GetEnumItem
		/// would now return another.
		/// </summary>
		public static VisualEffectsPoolDataItem B002KnightBuildingAffected
		{
			get
			{
				if (b002KnightBuildingAffected == null && Values != null)
				{
					b002KnightBuildingAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("3a3aae66f7a924e41838fd79bb39f314");
				}
				return b002KnightBuildingAffected;
			}
		}
		
		/// <summary>
		/// RodentBuildingAffected is a separate entry with its own key, filled on its own first
		/// read.
		/// </summary>
		public static VisualEffectsPoolDataItem RodentBuildingBolt
		{
			get
			{
				if (rodentBuildingBolt == null && Values != null)
				{
					rodentBuildingBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("a8a0ede22eff9634081598b8a4bfb814");
				}
				return rodentBuildingBolt;
			}
		}
		
		/// <summary>
		/// Null while the controller is unavailable; no default effect is substituted.
		/// </summary>
		public static VisualEffectsPoolDataItem RodentBuildingAffected
		{
			get
			{
				if (rodentBuildingAffected == null && Values != null)
				{
					rodentBuildingAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("4f7a9291db998c74a828961fbfcd2ced");
				}
				return rodentBuildingAffected;
			}
		}
		
		/// <summary>
		/// Only the first non-null lookup is stored, so the registry is asked only until it answers
		/// with an item.
		/// </summary>
		public static VisualEffectsPoolDataItem DwarfBuildingBolt
		{
			get
			{
				if (dwarfBuildingBolt == null && Values != null)
				{
					dwarfBuildingBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("61c5e4e162b308f4f96d4754279d2098");
				}
				return dwarfBuildingBolt;
			}
		}
		
		/// <summary>
		/// Separate from GenericDrainChains; each is fetched by its own key on first read.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericSpawnChains
		{
			get
			{
				if (genericSpawnChains == null && Values != null)
				{
					genericSpawnChains = (VisualEffectsPoolDataItem)Values.GetEnumItem("3c175ac12ebb02544a75c916003feb96");
				}
				return genericSpawnChains;
			}
		}
		
		/// <summary>
		/// Not derived from GenericDamageArea; it is a separate lookup with its own key and field.
		/// </summary>
		public static VisualEffectsPoolDataItem ReverseDamageArea
		{
			get
			{
				if (reverseDamageArea == null && Values != null)
				{
					reverseDamageArea = (VisualEffectsPoolDataItem)Values.GetEnumItem("ba3d826b2927fa345a5fb603ae003c80");
				}
				return reverseDamageArea;
			}
		}
		
		/// <summary>
		/// PushDamageHit is a distinct entry, and reading this one leaves that cache empty.
		/// </summary>
		public static VisualEffectsPoolDataItem PushGraphics
		{
			get
			{
				if (pushGraphics == null && Values != null)
				{
					pushGraphics = (VisualEffectsPoolDataItem)Values.GetEnumItem("524009392bd09594b83b7562a884cb83");
				}
				return pushGraphics;
			}
		}
		
		/// <summary>
		/// The Values read in the condition both tests for the controller and, on first use,
		/// triggers its loading.
		/// </summary>
		public static VisualEffectsPoolDataItem UndeadBuildingBolt
		{
			get
			{
				if (undeadBuildingBolt == null && Values != null)
				{
					undeadBuildingBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("cff0614cf16575445ba5bdc204d6836a");
				}
				return undeadBuildingBolt;
			}
		}
		
		/// <summary>
		/// Every read before a successful lookup repeats the GetEnumItem call, so reading it in a
		/// loop while the key yields nothing repeats the lookup each time.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericDrainChains
		{
			get
			{
				if (genericDrainChains == null && Values != null)
				{
					genericDrainChains = (VisualEffectsPoolDataItem)Values.GetEnumItem("88940d6f3b87c004a97b4f7dc43bfbc3");
				}
				return genericDrainChains;
			}
		}
		
		/// <summary>
		/// Independent of GenericHealArea; sharing a word in the name shares no cached state.
		/// </summary>
		public static VisualEffectsPoolDataItem ReverseHealArea
		{
			get
			{
				if (reverseHealArea == null && Values != null)
				{
					reverseHealArea = (VisualEffectsPoolDataItem)Values.GetEnumItem("58dbdce9825a2c642a219c50e4e09499");
				}
				return reverseHealArea;
			}
		}
		
		/// <summary>
		/// Loaded on its own, so GenericPoisonStatusEffect may still be null when this one is set.
		/// </summary>
		public static VisualEffectsPoolDataItem PoisonStatusEffectActivated
		{
			get
			{
				if (poisonStatusEffectActivated == null && Values != null)
				{
					poisonStatusEffectActivated = (VisualEffectsPoolDataItem)Values.GetEnumItem("68fd9c1fa66805c4b807181710a2b456");
				}
				return poisonStatusEffectActivated;
			}
		}
		
		/// <summary>
		/// A cached pushDamageHit bypasses the controller entirely, including the registry lookup
		/// inside Values.
		/// </summary>
		public static VisualEffectsPoolDataItem PushDamageHit
		{
			get
			{
				if (pushDamageHit == null && Values != null)
				{
					pushDamageHit = (VisualEffectsPoolDataItem)Values.GetEnumItem("6f82c785820a221498200819d3df9308");
				}
				return pushDamageHit;
			}
		}
		
		/// <summary>
		/// Distinct from GenericGainManaEffect, GenericManaGain and IncreaseManaEffect: four
		/// separate keys and caches.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericGainManaBolt
		{
			get
			{
				if (genericGainManaBolt == null && Values != null)
				{
					genericGainManaBolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("d41cd46fd8f26014faac53ad8307baca");
				}
				return genericGainManaBolt;
			}
		}
		
		/// <summary>
		/// The static field makes this one object for the whole program, shared by every reader.
		/// </summary>
		public static VisualEffectsPoolDataItem GiftOfTheWise
		{
			get
			{
				if (giftOfTheWise == null && Values != null)
				{
					giftOfTheWise = (VisualEffectsPoolDataItem)Values.GetEnumItem("365d3f19e49a73f4aae79b9a46ad07f5");
				}
				return giftOfTheWise;
			}
		}
		
		/// <summary>
		/// A null lookup result and an unavailable controller both produce a null return here, and
		/// callers cannot tell which happened.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericManaGain
		{
			get
			{
				if (genericManaGain == null && Values != null)
				{
					genericManaGain = (VisualEffectsPoolDataItem)Values.GetEnumItem("de2fba05ab269a7478a5052d6de67c2f");
				}
				return genericManaGain;
			}
		}
		
		/// <summary>
		/// The only input is the fixed key literal, so there are no arguments to check.
		/// </summary>
		public static VisualEffectsPoolDataItem IcicleBurst
		{
			get
			{
				if (icicleBurst == null && Values != null)
				{
					icicleBurst = (VisualEffectsPoolDataItem)Values.GetEnumItem("f0a1532441a648b44988148cc6162628");
				}
				return icicleBurst;
			}
		}
		
		/// <summary>
		/// Fetched separately from SirenHeroAffected; either may be cached without the other.
		/// </summary>
		public static VisualEffectsPoolDataItem SirenHeroCharmed
		{
			get
			{
				if (sirenHeroCharmed == null && Values != null)
				{
					sirenHeroCharmed = (VisualEffectsPoolDataItem)Values.GetEnumItem("2ecef91405dc35546b02094282440511");
				}
				return sirenHeroCharmed;
			}
		}
		
		/// <summary>
		/// One of three pawn entries; spawn, attack and death each use a separate key and field.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericPawnSpawn
		{
			get
			{
				if (genericPawnSpawn == null && Values != null)
				{
					genericPawnSpawn = (VisualEffectsPoolDataItem)Values.GetEnumItem("70f7a37e7e39c5540a51d252962e90fc");
				}
				return genericPawnSpawn;
			}
		}
		
		/// <summary>
		/// A failing cast here throws on every read, since the cache is written only after a
		/// successful cast.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericPawnAttack
		{
			get
			{
				if (genericPawnAttack == null && Values != null)
				{
					genericPawnAttack = (VisualEffectsPoolDataItem)Values.GetEnumItem("fde6cb2668374da4693f221fe491b8d5");
				}
				return genericPawnAttack;
			}
		}
		
		/// <summary>
		/// Once set, reads skip both Values and GetEnumItem and simply return genericPawnDeath.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericPawnDeath
		{
			get
			{
				if (genericPawnDeath == null && Values != null)
				{
					genericPawnDeath = (VisualEffectsPoolDataItem)Values.GetEnumItem("80a033c1a22ec10488ac6a6140c225e9");
				}
				return genericPawnDeath;
			}
		}
		
		/// <summary>
		/// One of three hero entries built like the pawn ones; none of them shares a field with the
		/// pawn entries.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericHeroSpawn
		{
			get
			{
				if (genericHeroSpawn == null && Values != null)
				{
					genericHeroSpawn = (VisualEffectsPoolDataItem)Values.GetEnumItem("6d5d133c778c16b44995e39a25268f61");
				}
				return genericHeroSpawn;
			}
		}
		
		/// <summary>
		/// Stays null until a read happens while the controller exists and the key yields an item.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericHeroAttack
		{
			get
			{
				if (genericHeroAttack == null && Values != null)
				{
					genericHeroAttack = (VisualEffectsPoolDataItem)Values.GetEnumItem("ce0cbbda40f6b724581ad6ec3a93ab65");
				}
				return genericHeroAttack;
			}
		}
		
		/// <summary>
		/// Independent of GenericPawnDeath; the two never share a cached object through this class.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericHeroDeath
		{
			get
			{
				if (genericHeroDeath == null && Values != null)
				{
					genericHeroDeath = (VisualEffectsPoolDataItem)Values.GetEnumItem("59aa6fce304997e43a952a25013403d6");
				}
				return genericHeroDeath;
			}
		}
		
		/// <summary>
		/// The only building entry with a generic name, fetched the same lazy way as every other
		/// entry.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericBuildingSpawn
		{
			get
			{
				if (genericBuildingSpawn == null && Values != null)
				{
					genericBuildingSpawn = (VisualEffectsPoolDataItem)Values.GetEnumItem("837d6f941912610478cc84309907af1b");
				}
				return genericBuildingSpawn;
			}
		}
		
		/// <summary>
		/// A separate lookup from FlamingCyclone; loading this entry does not load the main one.
		/// </summary>
		public static VisualEffectsPoolDataItem FlamingCycloneAffected
		{
			get
			{
				if (flamingCycloneAffected == null && Values != null)
				{
					flamingCycloneAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("7284801b810db7f46ba81ab169c2f129");
				}
				return flamingCycloneAffected;
			}
		}
		
		/// <summary>
		/// Separate from NailBomb02Bolt and NailBomb03Bolt, each with its own key; the code does
		/// not use the numbering.
		/// </summary>
		public static VisualEffectsPoolDataItem NailBomb01Bolt
		{
			get
			{
				if (nailBomb01Bolt == null && Values != null)
				{
					nailBomb01Bolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("e5137a77a632ebf43b91bee206f83054");
				}
				return nailBomb01Bolt;
			}
		}
		
		/// <summary>
		/// Its cache is independent, so one numbered bolt may be loaded while the others are still
		/// null.
		/// </summary>
		public static VisualEffectsPoolDataItem NailBomb02Bolt
		{
			get
			{
				if (nailBomb02Bolt == null && Values != null)
				{
					nailBomb02Bolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("222d0b2ae5b8a5c4cb23d52d7b749746");
				}
				return nailBomb02Bolt;
			}
		}
		
		/// <summary>
		/// Nothing here selects among the numbered bolts; callers pick a property by name.
		/// </summary>
		public static VisualEffectsPoolDataItem NailBomb03Bolt
		{
			get
			{
				if (nailBomb03Bolt == null && Values != null)
				{
					nailBomb03Bolt = (VisualEffectsPoolDataItem)Values.GetEnumItem("7df132d749e1f054e9c84829d7c8939b");
				}
				return nailBomb03Bolt;
			}
		}
		
		/// <summary>
		/// Filled lazily like every entry; this class has no method that preloads all entries at
		/// once.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericDestroyEffect
		{
			get
			{
				if (genericDestroyEffect == null && Values != null)
				{
					genericDestroyEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("e3c58d70b03333d478718f13bef296de");
				}
				return genericDestroyEffect;
			}
		}
		
		/// <summary>
		/// Not loaded by SwiftVengeanceAffected; each of the six entries with this prefix is
		/// fetched on its own first read.
		/// </summary>
		public static VisualEffectsPoolDataItem SwiftVengeanceHit
		{
			get
			{
				if (swiftVengeanceHit == null && Values != null)
				{
					swiftVengeanceHit = (VisualEffectsPoolDataItem)Values.GetEnumItem("a90471184e9a7544b9c9a0305dcd0603");
				}
				return swiftVengeanceHit;
			}
		}
		
		/// <summary>
		/// Distinct from SwiftVengeanceBaseTop, SwiftVengeanceBaseBottom and
		/// SwiftVengeanceBaseDamage, despite the shared prefix.
		/// </summary>
		public static VisualEffectsPoolDataItem SwiftVengeanceBase
		{
			get
			{
				if (swiftVengeanceBase == null && Values != null)
				{
					swiftVengeanceBase = (VisualEffectsPoolDataItem)Values.GetEnumItem("b34291981c2c7994195c2753e456ec5d");
				}
				return swiftVengeanceBase;
			}
		}
		
		/// <summary>
		/// If the controller is present but this lookup returns null, later reads keep retrying
		/// with the same key.
		/// </summary>
		public static VisualEffectsPoolDataItem SwiftVengeanceBaseDamage
		{
			get
			{
				if (swiftVengeanceBaseDamage == null && Values != null)
				{
					swiftVengeanceBaseDamage = (VisualEffectsPoolDataItem)Values.GetEnumItem("bccc0efd3376e024dbd22a52fe911f78");
				}
				return swiftVengeanceBaseDamage;
			}
		}
		
		/// <summary>
		/// Linked by name to RainOfFrogsToadRemote, but the two keys and fields are separate and
		/// the code never chooses between them.
		/// </summary>
		public static VisualEffectsPoolDataItem RainOfFrogsToad
		{
			get
			{
				if (rainOfFrogsToad == null && Values != null)
				{
					rainOfFrogsToad = (VisualEffectsPoolDataItem)Values.GetEnumItem("34171ecac3b2eae4499aecd3df3e0749");
				}
				return rainOfFrogsToad;
			}
		}
		
		/// <summary>
		/// Once loaded, every caller receives the same shared static reference.
		/// </summary>
		public static VisualEffectsPoolDataItem RainOfFrogsToadRemote
		{
			get
			{
				if (rainOfFrogsToadRemote == null && Values != null)
				{
					rainOfFrogsToadRemote = (VisualEffectsPoolDataItem)Values.GetEnumItem("6c3f6d045cb5eb248bbce964e6380ad7");
				}
				return rainOfFrogsToadRemote;
			}
		}
		
		/// <summary>
		/// Separate from GenericConvertBolt and GenericConvertAffected; loading this leaves those
		/// caches as they are.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericConvert
		{
			get
			{
				if (genericConvert == null && Values != null)
				{
					genericConvert = (VisualEffectsPoolDataItem)Values.GetEnumItem("36c0b28262c1809458b19d40266c57ce");
				}
				return genericConvert;
			}
		}
		
		/// <summary>
		/// The explicit cast is the only type check, so an item of another type throws here and is
		/// never stored.
		/// </summary>
		public static VisualEffectsPoolDataItem GenericCardEffect
		{
			get
			{
				if (genericCardEffect == null && Values != null)
				{
					genericCardEffect = (VisualEffectsPoolDataItem)Values.GetEnumItem("6fdcf5af1bc5fb0488146249b1d1885b");
				}
				return genericCardEffect;
			}
		}
		
		/// <summary>
		/// Read while Values is null, it returns null without recording the failure, so the next
		/// read tries again.
		/// </summary>
		public static VisualEffectsPoolDataItem MomentsPeaceAffected
		{
			get
			{
				if (momentsPeaceAffected == null && Values != null)
				{
					momentsPeaceAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("ae489564c24387b47933706345351330");
				}
				return momentsPeaceAffected;
			}
		}
		
		/// <summary>
		/// Once confinement is cached, a read is a null test and a return, with no registry access.
		/// </summary>
		public static VisualEffectsPoolDataItem Confinement
		{
			get
			{
				if (confinement == null && Values != null)
				{
					confinement = (VisualEffectsPoolDataItem)Values.GetEnumItem("da7e80fa9ab2be049af69f4b1bcf1c5c");
				}
				return confinement;
			}
		}
		
		/// <summary>
		/// SummonMilitiaAffected is a separate entry with its own key, and this getter never writes
		/// its field.
		/// </summary>
		public static VisualEffectsPoolDataItem SummonMilitia
		{
			get
			{
				if (summonMilitia == null && Values != null)
				{
					summonMilitia = (VisualEffectsPoolDataItem)Values.GetEnumItem("4f8bb2f8db331c44280923b12e97650a");
				}
				return summonMilitia;
			}
		}
		
		/// <summary>
		/// Stays null until it is read while the controller is available and its key yields an
		/// item.
		/// </summary>
		public static VisualEffectsPoolDataItem SummonMilitiaAffected
		{
			get
			{
				if (summonMilitiaAffected == null && Values != null)
				{
					summonMilitiaAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("347e54f23cf808b4586e3bc5ae76c9e6");
				}
				return summonMilitiaAffected;
			}
		}
		
		/// <summary>
		/// Independent of FloodingGatesAffected, which is fetched only when that property is read.
		/// </summary>
		public static VisualEffectsPoolDataItem FloodingGates
		{
			get
			{
				if (floodingGates == null && Values != null)
				{
					floodingGates = (VisualEffectsPoolDataItem)Values.GetEnumItem("ecbc10c2fb006a949bb276a6cd23f8ef");
				}
				return floodingGates;
			}
		}
		
		/// <summary>
		/// A failed cast throws from here each time, because the field is written only after the
		/// cast succeeds.
		/// </summary>
		public static VisualEffectsPoolDataItem FloodingGatesAffected
		{
			get
			{
				if (floodingGatesAffected == null && Values != null)
				{
					floodingGatesAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("ac1922ec42d67f443a3c2844c68b2975");
				}
				return floodingGatesAffected;
			}
		}
		
		/// <summary>
		/// Separate from DarkHarvestOdd; the code never picks between them, so callers read the one
		/// they want.
		/// </summary>
		public static VisualEffectsPoolDataItem DarkHarvestEven
		{
			get
			{
				if (darkHarvestEven == null && Values != null)
				{
					darkHarvestEven = (VisualEffectsPoolDataItem)Values.GetEnumItem("ff689ab6886f7004081a44b8a6e278b9");
				}
				return darkHarvestEven;
			}
		}
		
		/// <summary>
		/// Has its own key and cache, so reading DarkHarvestEven first does not fill this one.
		/// </summary>
		public static VisualEffectsPoolDataItem DarkHarvestOdd
		{
			get
			{
				if (darkHarvestOdd == null && Values != null)
				{
					darkHarvestOdd = (VisualEffectsPoolDataItem)Values.GetEnumItem("860e88d5fba6e044bafb0073453eeb5f");
				}
				return darkHarvestOdd;
			}
		}
		
		/// <summary>
		/// BrewOfFortAffected is a separate lookup; this getter fills only brewOfFortification.
		/// </summary>
		public static VisualEffectsPoolDataItem BrewOfFortification
		{
			get
			{
				if (brewOfFortification == null && Values != null)
				{
					brewOfFortification = (VisualEffectsPoolDataItem)Values.GetEnumItem("c01019859b10dd5428c8837767e60bbd");
				}
				return brewOfFortification;
			}
		}
		
		/// <summary>
		/// After its first successful read, this entry no longer depends on Values or the registry.
		/// </summary>
		public static VisualEffectsPoolDataItem BrewOfFortAffected
		{
			get
			{
				if (brewOfFortAffected == null && Values != null)
				{
					brewOfFortAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("67673a3de5774ee4ea0ff127976315b5");
				}
				return brewOfFortAffected;
			}
		}
		
		/// <summary>
		/// The last entry in the list; like the rest, it fills its static cache on the first read
		/// that finds both the controller and an item.
		/// </summary>
		public static VisualEffectsPoolDataItem MarkedAsPreyAffected
		{
			get
			{
				if (markedAsPreyAffected == null && Values != null)
				{
					markedAsPreyAffected = (VisualEffectsPoolDataItem)Values.GetEnumItem("23c671ccc3b1f9345bd36b63b6f5a2a5");
				}
				return markedAsPreyAffected;
			}
		}
	}
}
