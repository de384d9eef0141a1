/*
 * Defines an abstract base for ability effect result tasks that adds a create, initialize and
 * reset lifecycle on top of EnumItem and keeps a static catalogue of listener instances. Each
 * public lifecycle method only forwards to a virtual hook, so subclasses override the On methods
 * while callers use Create, Initialize and Reset. The catalogue starts from Values, which fetches
 * one AbilityEffectData enum from EnumRegistry by a fixed key and caches it in a static field.
 * Each listener property then asks Values for one item by its own fixed key, casts it to its
 * listener type and caches it, returning null while Values is unavailable.
 */
namespace Pelsara.Mirage.Client.Tasks
{
   using Pelsara.Framework.Enums;

   /// <summary>
   /// Static fields declared here belong to this one abstract type, so every subclass and every
   /// caller shares the same cached Values and listener instances; an instance cached by one reader
   /// is what all later readers get.
   /// </summary>
   public abstract class AbilityEffectResultTask : EnumItem
   {

      /// <summary>
      /// Exposes the order value inherited from EnumItem as the ability type number; no separate
      /// field is kept, so the two can never disagree.
      /// </summary>
      public int AbilityType
      {
         get
         {
            return this.order;
         }
      }

      /// <summary>
      /// Hook run by Create; empty by default, so a subclass overrides it only when it has creation
      /// work to do.
      /// </summary>
      protected virtual void OnCreate(){}

      /// <summary>
      /// Public entry point for creation; it adds nothing before or after the hook, so any ordering
      /// between Create, Initialize and Reset is left entirely to the caller.
      /// </summary>
      public void Create()
      {
         this.OnCreate();
      }

      /// <summary>
      /// Hook run by Initialize; empty unless a subclass overrides it.
      /// </summary>
      protected virtual void OnInitialize(){}

      /// <summary>
      /// Forwards to OnInitialize with no guard or flag, so calling it twice runs the hook twice.
      /// </summary>
      public void Initialize()
      {
         this.OnInitialize();
      }

      /// <summary>
      /// Reset hook; unlike the other two hooks it is public, so outside code can call it directly
      /// instead of Reset, which gives the same result while Reset only forwards.
      /// </summary>
      public virtual void OnReset(){}

      /// <summary>
      /// Runs OnReset once per call with no state check, so a subclass whose reset is called more
      /// than once must cope with repeated runs.
      /// </summary>
      public void Reset()
      {
         this.OnReset();
      }

      

      // Get the instance of Values
      //-------------------------------------------------------------------------------------------
      private static AbilityEffectData values;
      /// <summary>
      /// Lazily loaded AbilityEffectData shared by every listener property below; each of them
      /// reads it through this getter, so the first access to any listener also triggers this
      /// lookup.
      /// </summary>
      public static AbilityEffectData Values 
      {
         get 
         {
            // A null result is not remembered as a miss: if the registry has nothing for the key,
            // the field stays null and the next read asks EnumRegistry again.
            if(values == null)
            {
               // The explicit cast throws InvalidCastException if the registry returns an object
               // of another type under this key, and that exception reaches whoever first read
               // Values or any listener property.
               values = (AbilityEffectData)EnumRegistry.GetEnum("8da8c50826a1c0045b69f4b8c11b1fed");
            }
            return values;
         }
      }

      /// <summary>
      /// Backing field for the property below; it stays null until a lookup succeeds, after which
      /// the same instance is returned without touching Values again.
      /// </summary>
      private static UndeadBuildingAbilityEffectListener undeadBuildingAbilityEffectListener1;
      public static UndeadBuildingAbilityEffectListener UndeadBuildingAbilityEffectListener1 
      {
         get 
         {
            // Both conditions must hold before the lookup: a cached listener skips it, and a null
            // Values skips it so the getter returns null instead of dereferencing a missing enum.
            // Example: while the registry lacks the enum, a read returns null; once it supplies
            // it, the next read fetches and caches this item.
            if(undeadBuildingAbilityEffectListener1 == null && Values != null)
            {
               // GetEnumItem matches the fixed key string; the cast throws InvalidCastException if
               // the item found is not an UndeadBuildingAbilityEffectListener, while a null item
               // casts to null and is looked up again on the next read.
               undeadBuildingAbilityEffectListener1 = (UndeadBuildingAbilityEffectListener)Values.GetEnumItem("b547c90e72f0a8943824861bdaf25d7e");
            }
            return undeadBuildingAbilityEffectListener1;
         }
      }
      private static B002_KnightBuildingAbilityEffectListener knightBuildingEffectListenerBolt;
      /// <summary>
      /// Property name and type break the numbered naming of the others, but the getter follows the
      /// same cache, guard and cast steps with its own key.
      /// </summary>
      public static B002_KnightBuildingAbilityEffectListener KnightBuildingEffectListenerBolt 
      {
         get 
         {
            if(knightBuildingEffectListenerBolt == null && Values != null)
            {
               // Its key differs from the one read by KnightBuildingAbilityEffectListener64, so
               // the two knight building entries are separate items with different declared types.
               knightBuildingEffectListenerBolt = (B002_KnightBuildingAbilityEffectListener)Values.GetEnumItem("03a205a6f7ac38849bee735cf26110a0");
            }
            return knightBuildingEffectListenerBolt;
         }
      }
      private static BladestormEffectListener bladestormEffectListener3;
      public static BladestormEffectListener BladestormEffectListener3 
      {
         get 
         {
            // On a cache miss Values is read twice, once in the guard and once for GetEnumItem;
            // both reads return the same cached enum once it has loaded, so no second registry
            // lookup happens.
            if(bladestormEffectListener3 == null && Values != null)
            {
               bladestormEffectListener3 = (BladestormEffectListener)Values.GetEnumItem("10ee1fc16d10dbd4c9139d7900e9b90e");
            }
            return bladestormEffectListener3;
         }
      }
      private static BlessingOfLifeEffectListener blessingOfLifeEffectListener4;
      /// <summary>
      /// Returns null rather than throwing when Values is null or the item is missing, so callers
      /// must check the result before using it.
      /// </summary>
      public static BlessingOfLifeEffectListener BlessingOfLifeEffectListener4 
      {
         get 
         {
            if(blessingOfLifeEffectListener4 == null && Values != null)
            {
               blessingOfLifeEffectListener4 = (BlessingOfLifeEffectListener)Values.GetEnumItem("2c87ed229e370654e92552895e8e0a36");
            }
            return blessingOfLifeEffectListener4;
         }
      }
      private static BlizzardEffectListener blizzardEffectListener5;
      /// <summary>
      /// The cache test looks only at this field, so once set the listener is kept for the rest of
      /// the run; nothing in this class assigns these fields except their own getters.
      /// </summary>
      public static BlizzardEffectListener BlizzardEffectListener5 
      {
         get 
         {
            if(blizzardEffectListener5 == null && Values != null)
            {
               blizzardEffectListener5 = (BlizzardEffectListener)Values.GetEnumItem("fb6d660e7b4fd2f4db216f97ea6fb21f");
            }
            return blizzardEffectListener5;
         }
      }
      private static BoostingElixerEffectListener boostingElixerEffectListener6;
      /// <summary>
      /// The type and property names are used as declared; the lookup depends only on the key
      /// string passed to GetEnumItem, not on either name.
      /// </summary>
      public static BoostingElixerEffectListener BoostingElixerEffectListener6 
      {
         get 
         {
            if(boostingElixerEffectListener6 == null && Values != null)
            {
               boostingElixerEffectListener6 = (BoostingElixerEffectListener)Values.GetEnumItem("0a4c08359dab6724f9881a0743c73ad0");
            }
            return boostingElixerEffectListener6;
         }
      }
      private static CallForAidEffectListener callForAidEffectListener7;
      /// <summary>
      /// Each listener getter is independent: reading this one loads Values and this item only, and
      /// leaves every other listener field untouched.
      /// </summary>
      public static CallForAidEffectListener CallForAidEffectListener7 
      {
         get 
         {
            if(callForAidEffectListener7 == null && Values != null)
            {
               callForAidEffectListener7 = (CallForAidEffectListener)Values.GetEnumItem("43c95566e7816fa40a136919ec842f0f");
            }
            return callForAidEffectListener7;
         }
      }
      private static CleaveEffectListener cleaveEffectListener8;
      /// <summary>
      /// If the cast fails, the assignment never happens and the field stays null, so every later
      /// read repeats the lookup and throws again.
      /// </summary>
      public static CleaveEffectListener CleaveEffectListener8 
      {
         get 
         {
            if(cleaveEffectListener8 == null && Values != null)
            {
               cleaveEffectListener8 = (CleaveEffectListener)Values.GetEnumItem("e967fe92d4dbe6344a77cab67561a192");
            }
            return cleaveEffectListener8;
         }
      }
      private static ConstructBuildingAbilityEffectListener constructBuildingAbilityEffectListener9;
      /// <summary>
      /// Separate from ConstructHeroAbilityEffectListener49, which reads a different key into a
      /// different type, so caching one does not cache the other.
      /// </summary>
      public static ConstructBuildingAbilityEffectListener ConstructBuildingAbilityEffectListener9 
      {
         get 
         {
            if(constructBuildingAbilityEffectListener9 == null && Values != null)
            {
               constructBuildingAbilityEffectListener9 = (ConstructBuildingAbilityEffectListener)Values.GetEnumItem("f91e2f50f1ddf574096380c6177b7fd8");
            }
            return constructBuildingAbilityEffectListener9;
         }
      }
      private static CurseOfStringsEffectListener curseOfStringsEffectListener10;
      /// <summary>
      /// Follows the shared lazy pattern: a miss from GetEnumItem returns null to this caller and
      /// is retried on the next read.
      /// </summary>
      public static CurseOfStringsEffectListener CurseOfStringsEffectListener10 
      {
         get 
         {
            if(curseOfStringsEffectListener10 == null && Values != null)
            {
               curseOfStringsEffectListener10 = (CurseOfStringsEffectListener)Values.GetEnumItem("74e14bcdf5baf494a84c9dc1451a7eef");
            }
            return curseOfStringsEffectListener10;
         }
      }
      private static ChainsToSpawnBoltEffectListener chainsToSpawnBoltEffectListener11;
      /// <summary>
      /// Same cache, guard and cast steps as the listeners above, with its own key and its own
      /// field.
      /// </summary>
      public static ChainsToSpawnBoltEffectListener ChainsToSpawnBoltEffectListener11 
      {
         get 
         {
            if(chainsToSpawnBoltEffectListener11 == null && Values != null)
            {
               chainsToSpawnBoltEffectListener11 = (ChainsToSpawnBoltEffectListener)Values.GetEnumItem("3a0448df30388734cbdce96ae0d87d21");
            }
            return chainsToSpawnBoltEffectListener11;
         }
      }
      private static ReverseDamageAreaAbilityEffectListener reverseDamageAreaAbilityEffectListener12;
      /// <summary>
      /// Backing field and property share the name apart from case, unlike the property at 464, so
      /// the getter assigns and returns the field shown here.
      /// </summary>
      public static ReverseDamageAreaAbilityEffectListener ReverseDamageAreaAbilityEffectListener12 
      {
         get 
         {
            if(reverseDamageAreaAbilityEffectListener12 == null && Values != null)
            {
               reverseDamageAreaAbilityEffectListener12 = (ReverseDamageAreaAbilityEffectListener)Values.GetEnumItem("52a5d017b1d0247428a5594865d0da78");
            }
            return reverseDamageAreaAbilityEffectListener12;
         }
      }
      private static DirectDamageEffectListener directDamageEffectListener13;
      /// <summary>
      /// A successful first read fixes this instance for every later caller, because the null check
      /// on the field short-circuits before Values is consulted.
      /// </summary>
      public static DirectDamageEffectListener DirectDamageEffectListener13 
      {
         get 
         {
            if(directDamageEffectListener13 == null && Values != null)
            {
               directDamageEffectListener13 = (DirectDamageEffectListener)Values.GetEnumItem("7c00ca6129aeb514681d9d131ce5538e");
            }
            return directDamageEffectListener13;
         }
      }
      private static DwarfBuildingAbilityEffectListener dwarfBuildingAbilityEffectListener14;
      /// <summary>
      /// Separate from DwarfHeroAbilityEffectListener51; each has its own key and cache, so they
      /// never share an instance.
      /// </summary>
      public static DwarfBuildingAbilityEffectListener DwarfBuildingAbilityEffectListener14 
      {
         get 
         {
            if(dwarfBuildingAbilityEffectListener14 == null && Values != null)
            {
               dwarfBuildingAbilityEffectListener14 = (DwarfBuildingAbilityEffectListener)Values.GetEnumItem("f6f457c04a1078a4ba5c296ec0ea5a07");
            }
            return dwarfBuildingAbilityEffectListener14;
         }
      }
      private static FlamingCycloneEffectListener flamingCycloneEffectListener15;
      public static FlamingCycloneEffectListener FlamingCycloneEffectListener15 
      {
         get 
         {
            // When the field is already set, the && operator stops before evaluating Values, so
            // cached reads cost one null comparison and no registry access.
            if(flamingCycloneEffectListener15 == null && Values != null)
            {
               flamingCycloneEffectListener15 = (FlamingCycloneEffectListener)Values.GetEnumItem("48fc72f3c28611348b2d1cefd3b7c027");
            }
            return flamingCycloneEffectListener15;
         }
      }
      private static FreezeEffectListener freezeEffectListener16;
      public static FreezeEffectListener FreezeEffectListener16 
      {
         get 
         {
            // A missing Values leaves this field null without an attempt, so the item is first
            // fetched on the first read after the enum becomes available.
            if(freezeEffectListener16 == null && Values != null)
            {
               freezeEffectListener16 = (FreezeEffectListener)Values.GetEnumItem("7f2c53ee5f00303469b4c51388f7a6a2");
            }
            return freezeEffectListener16;
         }
      }
      private static GenericGainManaBoltEffectListener genericGainManaBoltEffectListener17;
      public static GenericGainManaBoltEffectListener GenericGainManaBoltEffectListener17 
      {
         get 
         {
            // Keys are compared only by GetEnumItem; two properties given the same key would cache
            // the same item, so a new entry needs a key unused here.
            if(genericGainManaBoltEffectListener17 == null && Values != null)
            {
               genericGainManaBoltEffectListener17 = (GenericGainManaBoltEffectListener)Values.GetEnumItem("cad856baea9c14644b4a79aed1cf45c5");
            }
            return genericGainManaBoltEffectListener17;
         }
      }
      private static DestroyDamageBoltListener destroyDamageBoltListener18;
      public static DestroyDamageBoltListener DestroyDamageBoltListener18 
      {
         get 
         {
            // This type name ends in BoltListener rather than EffectListener, but the getter is
            // built exactly like its neighbours.
            if(destroyDamageBoltListener18 == null && Values != null)
            {
               destroyDamageBoltListener18 = (DestroyDamageBoltListener)Values.GetEnumItem("334b0a4c768ea8d44a815cdee984bd53");
            }
            return destroyDamageBoltListener18;
         }
      }
      private static GenericAreaCommandListener genericAreaCommandListener19;
      public static GenericAreaCommandListener GenericAreaCommandListener19 
      {
         get 
         {
            // Generic area listeners at 271 to 307 each read their own key, so asking for one does
            // not preload the others.
            if(genericAreaCommandListener19 == null && Values != null)
            {
               genericAreaCommandListener19 = (GenericAreaCommandListener)Values.GetEnumItem("3a509d5ae531f87478c0e9c0f9c87443");
            }
            return genericAreaCommandListener19;
         }
      }
      private static GenericAreaDamageListener genericAreaDamageListener20;
      public static GenericAreaDamageListener GenericAreaDamageListener20 
      {
         get 
         {
            // Null item from GetEnumItem is cast to null without error and returned; the field
            // remains empty and the lookup runs again next time.
            if(genericAreaDamageListener20 == null && Values != null)
            {
               genericAreaDamageListener20 = (GenericAreaDamageListener)Values.GetEnumItem("89e5f61033768da4ba2da5d447ed58a4");
            }
            return genericAreaDamageListener20;
         }
      }
      private static GenericAreaDestroyListener genericAreaDestroyListener21;
      public static GenericAreaDestroyListener GenericAreaDestroyListener21 
      {
         get 
         {
            // Same lazy lookup as the others: one registry read through Values, one item lookup,
            // one cast, then a cached result.
            if(genericAreaDestroyListener21 == null && Values != null)
            {
               genericAreaDestroyListener21 = (GenericAreaDestroyListener)Values.GetEnumItem("c85dcc5595b0475489ebca78f6fe906f");
            }
            return genericAreaDestroyListener21;
         }
      }
      private static GenericAreaHealListener genericAreaHealListener22;
      public static GenericAreaHealListener GenericAreaHealListener22 
      {
         get 
         {
            // Cast target GenericAreaHealListener must match the item stored under this key, or
            // the first read throws InvalidCastException.
            if(genericAreaHealListener22 == null && Values != null)
            {
               genericAreaHealListener22 = (GenericAreaHealListener)Values.GetEnumItem("0513281afd0215b4cb67a564c5c71886");
            }
            return genericAreaHealListener22;
         }
      }
      private static GenericBoltAreaSpawnListener genericBoltAreaSpawnListener23;
      public static GenericBoltAreaSpawnListener GenericBoltAreaSpawnListener23 
      {
         get 
         {
            // Bolt listeners at 319 to 355 follow the identical cache, guard and cast steps, each
            // with its own key.
            if(genericBoltAreaSpawnListener23 == null && Values != null)
            {
               genericBoltAreaSpawnListener23 = (GenericBoltAreaSpawnListener)Values.GetEnumItem("8e6ef40cdbbc3724fadf32eedd367b15");
            }
            return genericBoltAreaSpawnListener23;
         }
      }
      private static GenericBoltDamageListener genericBoltDamageListener24;
      public static GenericBoltDamageListener GenericBoltDamageListener24 
      {
         get 
         {
            if(genericBoltDamageListener24 == null && Values != null)
            {
               genericBoltDamageListener24 = (GenericBoltDamageListener)Values.GetEnumItem("7af03bd6a5856d64f876e2ab2d22d24a");
            }
            return genericBoltDamageListener24;
         }
      }
      private static GenericBoltPoisonListener genericBoltPoisonListener25;
      public static GenericBoltPoisonListener GenericBoltPoisonListener25 
      {
         get 
         {
            // Once cached, this getter no longer depends on Values, so it keeps returning the
            // listener even if Values were later unavailable.
            if(genericBoltPoisonListener25 == null && Values != null)
            {
               genericBoltPoisonListener25 = (GenericBoltPoisonListener)Values.GetEnumItem("09d5a7697d3fc4e42b19f7542586ef86");
            }
            return genericBoltPoisonListener25;
         }
      }
      private static GenericBoltSpawnListener genericBoltSpawnListener26;
      public static GenericBoltSpawnListener GenericBoltSpawnListener26 
      {
         get 
         {
            if(genericBoltSpawnListener26 == null && Values != null)
            {
               genericBoltSpawnListener26 = (GenericBoltSpawnListener)Values.GetEnumItem("afc88a57ac260aa45ac734f37080f671");
            }
            return genericBoltSpawnListener26;
         }
      }
      private static GenericCommandHealListener genericCommandHealListener27;
      public static GenericCommandHealListener GenericCommandHealListener27 
      {
         get 
         {
            // Returns the same shared instance to every caller, so any state a caller changes on
            // the listener is seen by all other callers.
            if(genericCommandHealListener27 == null && Values != null)
            {
               genericCommandHealListener27 = (GenericCommandHealListener)Values.GetEnumItem("5659719119cc6e9448dea63b30515e0f");
            }
            return genericCommandHealListener27;
         }
      }
      private static GenericConvertBoltListener genericConvertBoltListener28;
      public static GenericConvertBoltListener GenericConvertBoltListener28 
      {
         get 
         {
            if(genericConvertBoltListener28 == null && Values != null)
            {
               genericConvertBoltListener28 = (GenericConvertBoltListener)Values.GetEnumItem("f587b1ae22f1dd746b740db3555f843a");
            }
            return genericConvertBoltListener28;
         }
      }
      private static GenericDestroyBoltListener genericDestroyBoltListener29;
      public static GenericDestroyBoltListener GenericDestroyBoltListener29 
      {
         get 
         {
            // Behaves like GenericConvertBoltListener28 above, differing only in field, cast type
            // and key.
            if(genericDestroyBoltListener29 == null && Values != null)
            {
               genericDestroyBoltListener29 = (GenericDestroyBoltListener)Values.GetEnumItem("5bb78fec5d2b549499c08849cdbaff84");
            }
            return genericDestroyBoltListener29;
         }
      }
      private static GenericDiscardListener genericDiscardListener30;
      public static GenericDiscardListener GenericDiscardListener30 
      {
         get 
         {
            // Card listeners at 403, 415 and 475 are fetched the same way as the combat listeners;
            // this class makes no distinction between them.
            if(genericDiscardListener30 == null && Values != null)
            {
               genericDiscardListener30 = (GenericDiscardListener)Values.GetEnumItem("0d73e10e74a054e45b5d5063475b7992");
            }
            return genericDiscardListener30;
         }
      }
      private static GenericDrawCardListener genericDrawCardListener31;
      public static GenericDrawCardListener GenericDrawCardListener31 
      {
         get 
         {
            if(genericDrawCardListener31 == null && Values != null)
            {
               genericDrawCardListener31 = (GenericDrawCardListener)Values.GetEnumItem("04f9731b0dddf0b45938533d747cdcf8");
            }
            return genericDrawCardListener31;
         }
      }
      private static GenericHealBoltEffectListener genericHealBoltEffectListener32;
      public static GenericHealBoltEffectListener GenericHealBoltEffectListener32 
      {
         get 
         {
            // First successful read caches the instance; reads before Values loads return null and
            // cache nothing.
            if(genericHealBoltEffectListener32 == null && Values != null)
            {
               genericHealBoltEffectListener32 = (GenericHealBoltEffectListener)Values.GetEnumItem("eb61ce32f0ae157469dd661b1a9b34b0");
            }
            return genericHealBoltEffectListener32;
         }
      }
      private static GenericHealDamageLinkListener genericHealDamageLinkListener33;
      public static GenericHealDamageLinkListener GenericHealDamageLinkListener33 
      {
         get 
         {
            if(genericHealDamageLinkListener33 == null && Values != null)
            {
               genericHealDamageLinkListener33 = (GenericHealDamageLinkListener)Values.GetEnumItem("4aa9b0894206529459241d91987bcb73");
            }
            return genericHealDamageLinkListener33;
         }
      }
      private static GenericHealLinkListener genericHealLinkListener34;
      public static GenericHealLinkListener GenericHealLinkListener34 
      {
         get 
         {
            // Separate from GenericHealDamageLinkListener33 just above; each link listener has its
            // own key and field.
            if(genericHealLinkListener34 == null && Values != null)
            {
               genericHealLinkListener34 = (GenericHealLinkListener)Values.GetEnumItem("5ef9490d893a700469a988d2b0611431");
            }
            return genericHealLinkListener34;
         }
      }
      private static PushPullDamageAbilityEffectListener pushPullDamageAbilityEffectListener35;
      /// <summary>
      /// The property name carries a Generic prefix that its field and type lack, so callers reach
      /// this listener only through the property name exactly as declared.
      /// </summary>
      public static PushPullDamageAbilityEffectListener GenericPushPullDamageAbilityEffectListener35 
      {
         get 
         {
            // The guard and assignment use the field name without the prefix; the getter otherwise
            // matches its neighbours.
            if(pushPullDamageAbilityEffectListener35 == null && Values != null)
            {
               pushPullDamageAbilityEffectListener35 = (PushPullDamageAbilityEffectListener)Values.GetEnumItem("340d671ccc2c25e4184c90c023af8b18");
            }
            return pushPullDamageAbilityEffectListener35;
         }
      }
      private static GenericReplaceCardListener genericReplaceCardListener36;
      public static GenericReplaceCardListener GenericReplaceCardListener36 
      {
         get 
         {
            if(genericReplaceCardListener36 == null && Values != null)
            {
               genericReplaceCardListener36 = (GenericReplaceCardListener)Values.GetEnumItem("376d4482d1711a545acff8b652b3fd7c");
            }
            return genericReplaceCardListener36;
         }
      }
      private static GenericShapeDamageListener genericShapeDamageListener37;
      public static GenericShapeDamageListener GenericShapeDamageListener37 
      {
         get 
         {
            // Shape listeners at 487 to 523 each cache on their own, so a null here says nothing
            // about the state of the others.
            if(genericShapeDamageListener37 == null && Values != null)
            {
               genericShapeDamageListener37 = (GenericShapeDamageListener)Values.GetEnumItem("4fd380a8b3113514aa12d08e5116daca");
            }
            return genericShapeDamageListener37;
         }
      }
      private static GenericShapeHealCommandListener genericShapeHealCommandListener38;
      public static GenericShapeHealCommandListener GenericShapeHealCommandListener38 
      {
         get 
         {
            if(genericShapeHealCommandListener38 == null && Values != null)
            {
               genericShapeHealCommandListener38 = (GenericShapeHealCommandListener)Values.GetEnumItem("f3a3254d25195af46abcf30fc24bb1d5");
            }
            return genericShapeHealCommandListener38;
         }
      }
      private static GenericShapeHealListener genericShapeHealListener39;
      public static GenericShapeHealListener GenericShapeHealListener39 
      {
         get 
         {
            // Cast type GenericShapeHealListener is distinct from
            // GenericShapeHealCommandListener38, and each key must resolve to the matching type.
            if(genericShapeHealListener39 == null && Values != null)
            {
               genericShapeHealListener39 = (GenericShapeHealListener)Values.GetEnumItem("33d002ccf9097e945afe8dc5ef12b452");
            }
            return genericShapeHealListener39;
         }
      }
      private static GenericShapeSpawnListener genericShapeSpawnListener40;
      public static GenericShapeSpawnListener GenericShapeSpawnListener40 
      {
         get 
         {
            if(genericShapeSpawnListener40 == null && Values != null)
            {
               genericShapeSpawnListener40 = (GenericShapeSpawnListener)Values.GetEnumItem("feca2558ce728ed42ac1383dcb689d30");
            }
            return genericShapeSpawnListener40;
         }
      }
      private static GenericSpellBoltListener genericSpellBoltListener41;
      public static GenericSpellBoltListener GenericSpellBoltListener41 
      {
         get 
         {
            // Same pattern: the first read after Values loads performs the item lookup; later
            // reads return the cached listener.
            if(genericSpellBoltListener41 == null && Values != null)
            {
               genericSpellBoltListener41 = (GenericSpellBoltListener)Values.GetEnumItem("6f8ab06561d34d94e92cf86ca44f2d06");
            }
            return genericSpellBoltListener41;
         }
      }
      private static GenericSpellBoltToHandListener genericSpellBoltToHandListener42;
      public static GenericSpellBoltToHandListener GenericSpellBoltToHandListener42 
      {
         get 
         {
            if(genericSpellBoltToHandListener42 == null && Values != null)
            {
               genericSpellBoltToHandListener42 = (GenericSpellBoltToHandListener)Values.GetEnumItem("b9bc1c7ccbfa0fc478f488bbcdfa3574");
            }
            return genericSpellBoltToHandListener42;
         }
      }
      private static RandomBoltDamageListener randomBoltDamageListener43;
      public static RandomBoltDamageListener RandomBoltDamageListener43 
      {
         get 
         {
            // Random bolt listeners at 559 and 571 are looked up by separate keys and cached
            // separately.
            if(randomBoltDamageListener43 == null && Values != null)
            {
               randomBoltDamageListener43 = (RandomBoltDamageListener)Values.GetEnumItem("642a118578c99174bb4eb9627835d7b5");
            }
            return randomBoltDamageListener43;
         }
      }
      private static RandomBoltHealListener randomBoltHealListener44;
      public static RandomBoltHealListener RandomBoltHealListener44 
      {
         get 
         {
            if(randomBoltHealListener44 == null && Values != null)
            {
               randomBoltHealListener44 = (RandomBoltHealListener)Values.GetEnumItem("a953d25f0ba9c7c4384392d36e6fa85a");
            }
            return randomBoltHealListener44;
         }
      }
      private static TestAbilityListener testAbilityListener45;
      public static TestAbilityListener TestAbilityListener45 
      {
         get 
         {
            // Fetched and cached like every other entry; the getter applies no special handling
            // because of its name.
            if(testAbilityListener45 == null && Values != null)
            {
               testAbilityListener45 = (TestAbilityListener)Values.GetEnumItem("38f1ad9aaca5c464b920d3c133e1d120");
            }
            return testAbilityListener45;
         }
      }
      private static GiftOfTheWiseEffectListener giftOfTheWiseEffectListener46;
      public static GiftOfTheWiseEffectListener GiftOfTheWiseEffectListener46 
      {
         get 
         {
            if(giftOfTheWiseEffectListener46 == null && Values != null)
            {
               giftOfTheWiseEffectListener46 = (GiftOfTheWiseEffectListener)Values.GetEnumItem("814aa74bacf2a9b4bae35e62658af608");
            }
            return giftOfTheWiseEffectListener46;
         }
      }
      private static HeraldsHymnEffectListener heraldsHymnEffectListener47;
      public static HeraldsHymnEffectListener HeraldsHymnEffectListener47 
      {
         get 
         {
            // A missing item returns null here and leaves the field empty, so the lookup is
            // repeated on each later read until it succeeds.
            if(heraldsHymnEffectListener47 == null && Values != null)
            {
               heraldsHymnEffectListener47 = (HeraldsHymnEffectListener)Values.GetEnumItem("12b955f798e5c0945b8f9e80f3348844");
            }
            return heraldsHymnEffectListener47;
         }
      }
      private static BruteHeroAbilityEffectListener bruteHeroAbilityEffectListener48;
      public static BruteHeroAbilityEffectListener BruteHeroAbilityEffectListener48 
      {
         get 
         {
            // Hero ability listeners at 619 to 763 share the pattern of one field, one key and a
            // null and Values guard.
            if(bruteHeroAbilityEffectListener48 == null && Values != null)
            {
               bruteHeroAbilityEffectListener48 = (BruteHeroAbilityEffectListener)Values.GetEnumItem("a4e0c32e303c17f49995fab32e4ffc86");
            }
            return bruteHeroAbilityEffectListener48;
         }
      }
      private static ConstructHeroAbilityEffectListener constructHeroAbilityEffectListener49;
      public static ConstructHeroAbilityEffectListener ConstructHeroAbilityEffectListener49 
      {
         get 
         {
            if(constructHeroAbilityEffectListener49 == null && Values != null)
            {
               constructHeroAbilityEffectListener49 = (ConstructHeroAbilityEffectListener)Values.GetEnumItem("5586ef16244789a40868d2eb6a9b1576");
            }
            return constructHeroAbilityEffectListener49;
         }
      }
      private static DragonHeroAbilityEffectListener dragonHeroAbilityEffectListener50;
      public static DragonHeroAbilityEffectListener DragonHeroAbilityEffectListener50 
      {
         get 
         {
            if(dragonHeroAbilityEffectListener50 == null && Values != null)
            {
               dragonHeroAbilityEffectListener50 = (DragonHeroAbilityEffectListener)Values.GetEnumItem("4ed358c9699b71c4f91d2fae36464b42");
            }
            return dragonHeroAbilityEffectListener50;
         }
      }
      private static DwarfHeroAbilityEffectListener dwarfHeroAbilityEffectListener51;
      public static DwarfHeroAbilityEffectListener DwarfHeroAbilityEffectListener51 
      {
         get 
         {
            // Separate from DwarfBuildingAbilityEffectListener14; each dwarf entry reads its own
            // key into its own type.
            if(dwarfHeroAbilityEffectListener51 == null && Values != null)
            {
               dwarfHeroAbilityEffectListener51 = (DwarfHeroAbilityEffectListener)Values.GetEnumItem("c4b1ef9773d0a3c419d33472b63095e8");
            }
            return dwarfHeroAbilityEffectListener51;
         }
      }
      private static LadyRimeAbiltiyEffectListener ladyRimeAbiltiyEffectListener52;
      /// <summary>
      /// Type and property names are spelled as declared, and code that uses this listener must use
      /// the same spelling.
      /// </summary>
      public static LadyRimeAbiltiyEffectListener LadyRimeAbiltiyEffectListener52 
      {
         get 
         {
            if(ladyRimeAbiltiyEffectListener52 == null && Values != null)
            {
               ladyRimeAbiltiyEffectListener52 = (LadyRimeAbiltiyEffectListener)Values.GetEnumItem("2da0e05a1c82b4b45b731f79cdca41c9");
            }
            return ladyRimeAbiltiyEffectListener52;
         }
      }
      private static RavenHeroAbilityEffectListener ravenHeroAbilityEffectListener53;
      public static RavenHeroAbilityEffectListener RavenHeroAbilityEffectListener53 
      {
         get 
         {
            if(ravenHeroAbilityEffectListener53 == null && Values != null)
            {
               ravenHeroAbilityEffectListener53 = (RavenHeroAbilityEffectListener)Values.GetEnumItem("28d9e03492f2d8049aba6a29bf4f9c14");
            }
            return ravenHeroAbilityEffectListener53;
         }
      }
      private static RecruitHeroAbilityEffectListener recruitHeroAbilityEffectListener54;
      public static RecruitHeroAbilityEffectListener RecruitHeroAbilityEffectListener54 
      {
         get 
         {
            if(recruitHeroAbilityEffectListener54 == null && Values != null)
            {
               recruitHeroAbilityEffectListener54 = (RecruitHeroAbilityEffectListener)Values.GetEnumItem("9fae00cd68a83db469902e8ca9c7de2e");
            }
            // Cached once found; with Values unavailable, reads return null and no item lookup is
            // attempted.
            return recruitHeroAbilityEffectListener54;
         }
      }
      private static RodentHeroAbilityEffectListener rodentHeroAbilityEffectListener55;
      public static RodentHeroAbilityEffectListener RodentHeroAbilityEffectListener55 
      {
         get 
         {
            if(rodentHeroAbilityEffectListener55 == null && Values != null)
            {
               rodentHeroAbilityEffectListener55 = (RodentHeroAbilityEffectListener)Values.GetEnumItem("874ab08b039fc8e41b51f603117da75c");
            }
            return rodentHeroAbilityEffectListener55;
         }
      }
      private static SatyrHeroAbilityEffectListener satyrHeroAbilityEffectListener56;
      public static SatyrHeroAbilityEffectListener SatyrHeroAbilityEffectListener56 
      {
         get 
         {
            if(satyrHeroAbilityEffectListener56 == null && Values != null)
            {
               satyrHeroAbilityEffectListener56 = (SatyrHeroAbilityEffectListener)Values.GetEnumItem("13a98922a7f239a4b9e70a6a6745cb27");
            }
            return satyrHeroAbilityEffectListener56;
         }
      }
      private static SirenHeroAbilityEffectListener sirenHeroAbilityEffectListener57;
      public static SirenHeroAbilityEffectListener SirenHeroAbilityEffectListener57 
      {
         get 
         {
            if(sirenHeroAbilityEffectListener57 == null && Values != null)
            {
               sirenHeroAbilityEffectListener57 = (SirenHeroAbilityEffectListener)Values.GetEnumItem("7b9223e2c85ae7941b7381f196d6745e");
            }
            // Same pattern as the other hero listeners, with its own key passed to GetEnumItem.
            return sirenHeroAbilityEffectListener57;
         }
      }
      private static SpellCasterAbilityEffectListener spellCasterAbilityEffectListener58;
      public static SpellCasterAbilityEffectListener SpellCasterAbilityEffectListener58 
      {
         get 
         {
            if(spellCasterAbilityEffectListener58 == null && Values != null)
            {
               spellCasterAbilityEffectListener58 = (SpellCasterAbilityEffectListener)Values.GetEnumItem("4ac6317b022556542855a099699e0d13");
            }
            return spellCasterAbilityEffectListener58;
         }
      }
      private static ToadHeroAbiltiyEffectListener toadHeroAbiltiyEffectListener59;
      public static ToadHeroAbiltiyEffectListener ToadHeroAbiltiyEffectListener59 
      {
         get 
         {
            if(toadHeroAbiltiyEffectListener59 == null && Values != null)
            {
               // Type and property names keep their declared spelling, as with
               // LadyRimeAbiltiyEffectListener52.
               toadHeroAbiltiyEffectListener59 = (ToadHeroAbiltiyEffectListener)Values.GetEnumItem("21df74b3f63a7844ebb9ac3ed0b40785");
            }
            return toadHeroAbiltiyEffectListener59;
         }
      }
      private static UndeadHeroAbilityEffectListener undeadHeroAbilityEffectListener60;
      public static UndeadHeroAbilityEffectListener UndeadHeroAbilityEffectListener60 
      {
         get 
         {
            if(undeadHeroAbilityEffectListener60 == null && Values != null)
            {
               undeadHeroAbilityEffectListener60 = (UndeadHeroAbilityEffectListener)Values.GetEnumItem("df846104b9e02554fb2f963ad23a9f49");
            }
            return undeadHeroAbilityEffectListener60;
         }
      }
      private static IcicleBurstEffectListener icicleBurstEffectListener61;
      public static IcicleBurstEffectListener IcicleBurstEffectListener61 
      {
         get 
         {
            if(icicleBurstEffectListener61 == null && Values != null)
            {
               icicleBurstEffectListener61 = (IcicleBurstEffectListener)Values.GetEnumItem("4a1387eb19e36bb45a4d47f2de5aaa5e");
            }
            // A failed cast here throws on every read until the key resolves to an
            // IcicleBurstEffectListener, since the field is set only after the cast succeeds.
            return icicleBurstEffectListener61;
         }
      }
      private static GenericBoostAbilityEffectListener genericBoostAbilityEffectListener62;
      public static GenericBoostAbilityEffectListener GenericBoostAbilityEffectListener62 
      {
         get 
         {
            if(genericBoostAbilityEffectListener62 == null && Values != null)
            {
               genericBoostAbilityEffectListener62 = (GenericBoostAbilityEffectListener)Values.GetEnumItem("abf099d8b1916de4b82064a8225d66ed");
            }
            return genericBoostAbilityEffectListener62;
         }
      }
      private static KindredsGraceEffectListener kindredsGraceEffectListener63;
      public static KindredsGraceEffectListener KindredsGraceEffectListener63 
      {
         get 
         {
            if(kindredsGraceEffectListener63 == null && Values != null)
            {
               kindredsGraceEffectListener63 = (KindredsGraceEffectListener)Values.GetEnumItem("8a1bc3272e271c846b78570d1c8c0851");
            }
            return kindredsGraceEffectListener63;
         }
      }
      private static KnightBuildingAbilityEffectListener knightBuildingAbilityEffectListener64;
      /// <summary>
      /// Separate from KnightBuildingEffectListenerBolt: this one reads another key and casts to
      /// KnightBuildingAbilityEffectListener, not to the B002 type.
      /// </summary>
      public static KnightBuildingAbilityEffectListener KnightBuildingAbilityEffectListener64 
      {
         get 
         {
            if(knightBuildingAbilityEffectListener64 == null && Values != null)
            {
               knightBuildingAbilityEffectListener64 = (KnightBuildingAbilityEffectListener)Values.GetEnumItem("d4eef80fe7615d0429a870ebb0457474");
            }
            return knightBuildingAbilityEffectListener64;
         }
      }
      private static NailBombEffectListener nailBombEffectListener65;
      public static NailBombEffectListener NailBombEffectListener65 
      {
         get 
         {
            if(nailBombEffectListener65 == null && Values != null)
            {
               nailBombEffectListener65 = (NailBombEffectListener)Values.GetEnumItem("dc8277e65ad04b1498c048ed9e11aaf9");
            }
            return nailBombEffectListener65;
         }
      }
      private static PotionOfGrowthEffectListiner potionOfGrowthEffectListiner66;
      /// <summary>
      /// Type and property names keep their declared spelling; the lookup relies only on the key
      /// string.
      /// </summary>
      public static PotionOfGrowthEffectListiner PotionOfGrowthEffectListiner66 
      {
         get 
         {
            if(potionOfGrowthEffectListiner66 == null && Values != null)
            {
               potionOfGrowthEffectListiner66 = (PotionOfGrowthEffectListiner)Values.GetEnumItem("89e9dcb3c137f924ea64a52da21bca6a");
            }
            return potionOfGrowthEffectListiner66;
         }
      }
      private static RainOfFrogsEffectListener rainOfFrogsEffectListener67;
      public static RainOfFrogsEffectListener RainOfFrogsEffectListener67 
      {
         get 
         {
            if(rainOfFrogsEffectListener67 == null && Values != null)
            {
               rainOfFrogsEffectListener67 = (RainOfFrogsEffectListener)Values.GetEnumItem("edbb1c5105e3dc249a0e08050895cf7e");
            }
            return rainOfFrogsEffectListener67;
         }
      }
      private static RodentBuildingAbilityEffectListener rodentBuildingAbilityEffectListener68;
      public static RodentBuildingAbilityEffectListener RodentBuildingAbilityEffectListener68 
      {
         get 
         {
            // Building listeners here and at 55, 151 and 211 are fetched by separate keys, so each
            // is loaded on its own first read.
            if(rodentBuildingAbilityEffectListener68 == null && Values != null)
            {
               rodentBuildingAbilityEffectListener68 = (RodentBuildingAbilityEffectListener)Values.GetEnumItem("afb0ab74a142c754bb66faa34806b5db");
            }
            return rodentBuildingAbilityEffectListener68;
         }
      }
      private static SatyrBuildingAbilityEffectListener satyrBuildingAbilityEffectListener69;
      public static SatyrBuildingAbilityEffectListener SatyrBuildingAbilityEffectListener69 
      {
         get 
         {
            if(satyrBuildingAbilityEffectListener69 == null && Values != null)
            {
               satyrBuildingAbilityEffectListener69 = (SatyrBuildingAbilityEffectListener)Values.GetEnumItem("6e5157825509b57489930d53a74e7c84");
            }
            return satyrBuildingAbilityEffectListener69;
         }
      }
      private static SwiftVengeanceEffectListener swiftVengeanceEffectListener70;
      public static SwiftVengeanceEffectListener SwiftVengeanceEffectListener70 
      {
         get 
         {
            // Same guard and cast steps as above; a null Values returns null without a lookup.
            if(swiftVengeanceEffectListener70 == null && Values != null)
            {
               swiftVengeanceEffectListener70 = (SwiftVengeanceEffectListener)Values.GetEnumItem("4e516cc7eb41e3f4298ec07a45794b1d");
            }
            return swiftVengeanceEffectListener70;
         }
      }
      private static ToxicSacrificeEffectListener toxicSacrificeEffectListener71;
      /// <summary>
      /// Last entry of the catalogue; a new listener added after it needs its own backing field, a
      /// property with the same null and Values guard, and a key not used by any other entry.
      /// </summary>
      public static ToxicSacrificeEffectListener ToxicSacrificeEffectListener71 
      {
         get 
         {
            if(toxicSacrificeEffectListener71 == null && Values != null)
            {
               toxicSacrificeEffectListener71 = (ToxicSacrificeEffectListener)Values.GetEnumItem("25ce1cea1b3cc564bad1454c0da476a6");
            }
            return toxicSacrificeEffectListener71;
         }
      }
   }
}
