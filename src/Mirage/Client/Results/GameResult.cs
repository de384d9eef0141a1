/*
 * Defines the client-side result events, one class per kind, each tagged with the serialized
 * result name it is paired with. Every constructor takes plain ids and numbers and turns them into
 * live client objects at once through the ClientModel lookups. After that, the properties only
 * hand back those stored references. The properties named Unit, Hero and Building narrow a stored
 * tile object or model with an 'as' cast, so each returns null when the object is of another kind.
 * Card results differ: drawn and played cards are looked up by id and, when absent, created from
 * their template, owner and level.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.Client.Results {
    /// <summary>
    /// The string in this attribute, not the class name, is what pairs the class with a serialized
    /// result. The two do not always match further down, so search by the attribute string when
    /// tracing where a result comes from.
    /// </summary>
    [GameResultTypeForSerializedType("CardDrawnResult")]
    public class CardDrawn : GameResult, ICardResult {

        /// <summary>
        /// Cached card. SetCard fills it in the constructor, and the Card getter calls SetCard
        /// again on any read that still finds it null.
        /// </summary>
        Card card;
        /// <summary>
        /// The raw ids and level are kept after construction so that SetCard can repeat the lookup
        /// or the creation later from the same inputs.
        /// </summary>
        string playerId;
        string templateId;
        string cardId;
        int level;

        /// <summary>
        /// All four values are stored before SetCard runs, because SetCard reads them. If the call
        /// moved above the assignments, it would look up and create with null ids and level 0, the
        /// field defaults.
        /// </summary>
        public CardDrawn(string playerId, string templateId, string cardId, int level) {
            this.playerId = playerId;
            this.templateId = templateId;
            this.cardId = cardId;
            this.level = level;
            SetCard();
        }

        /// <summary>
        /// When the cached card is still null, SetCard runs again. Each read therefore repeats the
        /// attempt until a card is held, instead of returning null for good.
        /// </summary>
        public Client.Cards.Card Card {
            get {
                if (card == null) {
                    SetCard();
                }
                return card;
            }
        }

        /// <summary>
        /// Reads through the Card property rather than the field, so a card that is not yet cached
        /// is resolved before its owner is taken.
        /// </summary>
        public Player Owner {
            get {
                return Card.Owner;
            }
        }

        /// <summary>
        /// Prefers an existing client card with this id. TryGetFromId writes its out value either
        /// way, and only when it reports false is that value replaced by a new instance built from
        /// the stored ids and level.
        /// </summary>
        private void SetCard() {
            if (!ClientModel<Card>.TryGetFromId(cardId, out card)) {
                card = Card.CreateInstance(cardId, templateId, playerId, level);
            }
        }
    }

    /// <summary>
    /// Uses the same look-up-or-create step as CardDrawn, but only once, in the constructor. No ids
    /// are kept and nothing is retried later.
    /// </summary>
    [GameResultTypeForSerializedType("CardPlayedResult")]
    public class CardPlayed : GameResult, ICardResult, IPlayerResult, ITileResult {

        Card card;
        Tile tile;

        /// <summary>
        /// The parameter order differs from CardDrawn: card id and tile id come first, then player
        /// id, template id and level. Callers must follow this order and not the one used for drawn
        /// cards.
        /// </summary>
        public CardPlayed(string cardId, string tileId, string playerId, string templateId, int level) {
            if (!ClientModel<Card>.TryGetFromId(cardId, out card)) {
                card = Client.Cards.Card.CreateInstance(cardId, templateId, playerId, level);
            }
            // The tile is resolved after the card by a plain FromId, with no fallback to creating
            // one.
            tile = ClientModel<Tile>.FromId(tileId);
        }

        public Card Card {
            get {
                return card;
            }
        }

        /// <summary>
        /// Player and Owner are both read through the card on each access rather than stored, so at
        /// any moment they return the same player.
        /// </summary>
        public Player Player {
            get {
                return card.Owner;
            }
        }

        public Player Owner {
            get {
                return card.Owner;
            }
        }

        public Tile Tile {
            get {
                return tile;
            }
        }
    }

    /// <summary>
    /// Recycled cards are resolved with FromId only and never created here. This differs from the
    /// drawn and played results, which build a card when the lookup fails.
    /// </summary>
    [GameResultTypeForSerializedType("CardRecycledResult")]
    public class CardRecycled : GameResult, ICardResult {

        Card card;

        /// <summary>
        /// The card is looked up once, when the result is built, and the same reference is returned
        /// from then on.
        /// </summary>
        public CardRecycled(string cardId) {
            card = ClientModel<Card>.FromId(cardId);
        }

        public Card Card {
            get {
                return card;
            }
        }

        /// <summary>
        /// Owner is read from the card on every access, not captured at construction.
        /// </summary>
        public Player Owner {
            get {
                return card.Owner;
            }
        }
    }

    /// <summary>
    /// Same shape as CardRecycled: the card is resolved by id only and the owner is read through
    /// it. Only the paired serialized name differs.
    /// </summary>
    [GameResultTypeForSerializedType("CardReturnedResult")]
    public class CardReturned : GameResult, ICardResult {

        Card card;

        public CardReturned(string cardId) {
            card = ClientModel<Card>.FromId(cardId);
        }

        public Card Card {
            get {
                return card;
            }
        }

        

        public Player Owner {
            get {
                return card.Owner;
            }
        }
    }

    /// <summary>
    /// Carries no data. The constructor takes no arguments, and the class adds no members to what
    /// GameResult provides.
    /// </summary>
    [GameResultTypeForSerializedType("BlizzardAbilityActivatedResult")]
    public class BlizzardAbilityActivated : GameResult, IAbilityEffectResult {
        public BlizzardAbilityActivated() { }
    }

    /// <summary>
    /// Holds a single target tile, resolved from its id when the result is built.
    /// </summary>
    [GameResultTypeForSerializedType("CleaveAbilityActivatedResult")]
    public class CleaveAbilityActivated : GameResult, IAbilityEffectResult {

        Tile targetTile;

        public CleaveAbilityActivated(string targetTileId) {
            targetTile = ClientModel<Tile>.FromId(targetTileId);
        }

        public Tile TargetTile {
            get {
                return targetTile;
            }
        }
    }

    /// <summary>
    /// The target is kept as one TileObject and offered through three narrowing views. Unit, Hero
    /// and Building each cast that same object, so callers learn its kind by checking which view is
    /// non-null.
    /// </summary>
    [GameResultTypeForSerializedType("DirectDamageAbilityActivatedResult")]
    public class DirectDamageAbilityActivated : GameResult, IAbilityEffectResult {

        TileObject tileObject;
        Player player;

        /// <summary>
        /// The arguments arrive as player id and then tile object id, but the tile object is
        /// resolved first. Neither lookup uses the other's result.
        /// </summary>
        public DirectDamageAbilityActivated(string playerId, string tileObjectId) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            player = ClientModel<Player>.FromId(playerId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        /// <summary>
        /// Null when the target is not a Unit. Hero and Building below follow the same pattern over
        /// the same field.
        /// </summary>
        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        public Player Player {
            get {
                return player;
            }
        }
    }

    /// <summary>
    /// One centre tile plus the list of tiles the effect reaches. The two are resolved separately
    /// and nothing here links them, so the target may or may not also appear in AffectedTiles.
    /// </summary>
    [GameResultTypeForSerializedType("FreezeAbilityActivatedResult")]
    public class FreezeAbilityActivated : GameResult, IAbilityEffectResult {

        Tile targetTile;
        Tile[] affectedTiles;

        /// <summary>
        /// affectedTileIds must not be null, because its Length is read at once. An empty array
        /// gives an empty AffectedTiles.
        /// </summary>
        public FreezeAbilityActivated(string targetTileId, string[] affectedTileIds) {
            targetTile = ClientModel<Tile>.FromId(targetTileId);
            affectedTiles = new Tile[affectedTileIds.Length];
            // Each id maps to the tile at the same index, so input order and duplicates are kept.
            // For example, ids {a, b, a} give three entries, and the first and third are both
            // looked up from a.
            for (int i = 0; i < affectedTileIds.Length; i++) {
                affectedTiles[i] = ClientModel<Tile>.FromId(affectedTileIds[i]);
            }
        }

        public Tile TargetTile {
            get {
                return targetTile;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so a caller that writes into it changes what every
        /// later reader of this result sees.
        /// </summary>
        public Tile[] AffectedTiles {
            get {
                return affectedTiles;
            }
        }


    }

    /// <summary>
    /// Source and targets are handled apart. Unit, Hero and Building narrow only the source, while
    /// the targets stay plain TileObject entries.
    /// </summary>
    [GameResultTypeForSerializedType("HealAbilityActivatedResult")]
    public class HealAbilityActivated : GameResult, IAbilityEffectResult {

        TileObject sourceTileObject;
        TileObject[] targetTileObjects;

        /// <summary>
        /// As with the freeze result, the id array must be non-null. It is mapped index by index
        /// into a new array of the same length, keeping order and repeats.
        /// </summary>
        public HealAbilityActivated(string sourceTileObjectId, string[] targetTileObjectIds) {
            sourceTileObject = ClientModel<TileObject>.FromId(sourceTileObjectId);
            targetTileObjects = new TileObject[targetTileObjectIds.Length];
            for (int i = 0; i < targetTileObjectIds.Length; i++) {
                targetTileObjects[i] = ClientModel<TileObject>.FromId(targetTileObjectIds[i]);
            }
        }

        public TileObject SourceTileObject {
            get {
                return sourceTileObject;
            }
        }

        public Unit Unit {
            get {
                return sourceTileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return sourceTileObject as Hero;
            }
        }

        public Building Building {
            get {
                return sourceTileObject as Building;
            }
        }

        public TileObject[] TargetTileObjects {
            get {
                return targetTileObjects;
            }
        }


    }

    /// <summary>
    /// Paired with the Boost serialized name although the class is named for strength. Amount is
    /// stored as received, with no sign or range check.
    /// </summary>
    [GameResultTypeForSerializedType("BoostAbilityActivatedResult")]
    public class IncreaseStrengthAbilityActivated : GameResult, IAbilityEffectResult {

        TileObject tileObject;
        int amount;

        public IncreaseStrengthAbilityActivated(string tileObjectId, int amount) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.amount = amount;
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        public int Amount {
            get {
                return amount;
            }
        }
    }

    /// <summary>
    /// Unlike the other single-target ability results, this one offers only a Hero view. A Unit or
    /// Building target can be reached only through TileObject.
    /// </summary>
    [GameResultTypeForSerializedType("LadyRimeAbilityActivatedResult")]
    public class LadyRimeAbilityActivated : GameResult, IAbilityEffectResult {

        TileObject tileObject;
        int amount;

        public LadyRimeAbilityActivated(string tileObjectId, int amount) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.amount = amount;
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public int Amount {
            get {
                return amount;
            }
        }
    }

    /// <summary>
    /// The source id goes through the non-generic ClientModel lookup, so the source is not limited
    /// to tile objects. Each typed property casts that one stored model and returns null when the
    /// model is not an instance of its type.
    /// </summary>
    [GameResultTypeForSerializedType("GainManaAbilityActivatedResult")]
    public class ManaGainActivated : GameResult, IAbilityEffectResult {

        ClientModel clientModel;
        int amount;

        /// <summary>
        /// Because every view casts the same model, whichever of Card, TileObject, Unit, Hero or
        /// Building the source is not an instance of comes back null. Callers test the views to
        /// find where the mana came from.
        /// </summary>
        public ManaGainActivated(string sourceId, int amount) {
            clientModel = ClientModel.FromId(sourceId);
            this.amount = amount;
        }

        public TileObject TileObject {
            get {
                return clientModel as TileObject;
            }
        }

        public Card Card {
            get {
                return clientModel as Card;
            }
        }

        public Unit Unit {
            get {
                return clientModel as Unit;
            }
        }

        public Hero Hero {
            get {
                return clientModel as Hero;
            }
        }

        public Building Building {
            get {
                return clientModel as Building;
            }
        }

        public int Amount {
            get {
                return amount;
            }
        }
    }

    /// <summary>
    /// Same layout as IncreaseStrengthAbilityActivated: one tile object resolved by id with three
    /// narrowing views, and an amount kept as given.
    /// </summary>
    [GameResultTypeForSerializedType("IncreaseManaAbilityActivatedResult")]
    public class ManaIncreaseAbilityActivated : GameResult, IAbilityEffectResult {

        TileObject tileObject;
        int amount;

        public ManaIncreaseAbilityActivated(string tileObjectId, int amount) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.amount = amount;
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        

        public int Amount {
            get {
                return amount;
            }
        }
    }

    /// <summary>
    /// The trigger results share one shape: a single tile object resolved once, with Unit and
    /// Building views. This one has no Hero view, so a hero source appears only through TileObject.
    /// </summary>
    [GameResultTypeForSerializedType("OnActivateTriggeredResult")]
    public class OnActivateTriggeredResult : GameResult, ITileObjectResult, IUnitResult, IBuildingResult {

        TileObject tileObject;

        public OnActivateTriggeredResult(string tileObjectId) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        

    }

    /// <summary>
    /// Identical in shape to OnActivateTriggeredResult, with no Hero view either. Only the paired
    /// name differs.
    /// </summary>
    [GameResultTypeForSerializedType("OnCombatTriggeredResult")]
    public class OnCombatTriggeredResult : GameResult, ITileObjectResult, IUnitResult, IBuildingResult {

        TileObject tileObject;

        public OnCombatTriggeredResult(string tileObjectId) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        

    }

    /// <summary>
    /// Same shape as the other trigger results: one resolved tile object with Unit and Building
    /// views and no Hero view.
    /// </summary>
    [GameResultTypeForSerializedType("OnDeathTriggeredResult")]
    public class OnDeathTriggeredResult : GameResult, ITileObjectResult, IUnitResult, IBuildingResult {

        TileObject tileObject;

        public OnDeathTriggeredResult(string tileObjectId) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        

    }

    /// <summary>
    /// The only trigger result that also offers a Hero view alongside Unit and Building.
    /// </summary>
    [GameResultTypeForSerializedType("OnSpawnTriggeredResult")]
    public class OnSpawnTriggeredResult : GameResult, ITileObjectResult, IUnitResult, IHeroResult, IBuildingResult {

        TileObject tileObject;

        public OnSpawnTriggeredResult(string tileObjectId) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }
        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        
    }

    /// <summary>
    /// The explicit base() call is the same as the implicit parameterless base call made by the
    /// results that omit it.
    /// </summary>
    [GameResultTypeForSerializedType("GameEndedResult")]
    public class GameEnded : GameResult {

        Player winningPlayer;

        public GameEnded(string winningPlayerId) : base() {
            // The winner is resolved once, when the result is built.
            this.winningPlayer = ClientModel<Player>.FromId(winningPlayerId);
        }

        public Player WinningPlayer {
            get {
                return winningPlayer;
            }
        }
    }

    /// <summary>
    /// Carries no data beyond the result itself.
    /// </summary>
    [GameResultTypeForSerializedType("GameResumedResult")]
    public class GameResumed : GameResult {

        public GameResumed() : base() {

        }
    }

    /// <summary>
    /// Carries no data beyond the result itself.
    /// </summary>
    [GameResultTypeForSerializedType("GameStartedResult")]
    public class GameStarted : GameResult {

        public GameStarted() : base() {

        }
    }

    /// <summary>
    /// Unlike the other tile object results, the hero is not looked up but built new here from the
    /// given values. The tile is resolved before the hero is constructed.
    /// </summary>
    [GameResultTypeForSerializedType("HeroSpawnedResult")]
    public class HeroSpawned : GameResult, ITileObjectResult, IHeroResult, ITileResult {

        Hero hero;
        Tile tile;

        /// <summary>
        /// strength defaults to -1 when the caller leaves it out, and that value is passed to the
        /// Hero constructor unchanged.
        /// </summary>
        public HeroSpawned(string heroId, string templateId, int level, string playerId, string tileId, int strength = -1) {
            tile = ClientModel<Tile>.FromId(tileId);
            // The owner is resolved from the player id inline. The fifth argument is passed as
            // null, and the status effect passed is StatusEffect.None.
            hero = new Hero(heroId, templateId, level, ClientModel<Player>.FromId(playerId), null, strength, Pelsara.Mirage.Configs.StatusEffect.None);
        }

        public Hero Hero {
            get {
                return hero;
            }
        }

        /// <summary>
        /// Returns the same hero, so code that handles any tile object result sees the spawned hero
        /// through it.
        /// </summary>
        public TileObject TileObject {
            get {
                return hero;
            }
        }


        public Tile Tile {
            get {
                return tile;
            }
        }
    }

    

    /// <summary>
    /// Paired with the DeckReset serialized name. The deck size is kept exactly as received and
    /// exposed as NewDeckSize.
    /// </summary>
    [GameResultTypeForSerializedType("DeckResetResult")]
    public class DeckShuffled : GameResult, IPlayerResult {

        Player player;
        int newDeckSize;

        public DeckShuffled(string playerId, int deckSize) : base() {
            this.player = ClientModel<Player>.FromId(playerId);
            this.newDeckSize = deckSize;
        }

        

        public Player Player {
            get {
                return player;
            }
        }

        public int NewDeckSize {
            get {
                return newDeckSize;
            }
        }
    }

    [GameResultTypeForSerializedType("ManaChangedResult")]
    public class ManaChanged : GameResult, IPlayerResult {

        Player player;
        int newValue;

        /// <summary>
        /// newValue is stored unchanged. Nothing here compares it with the player's earlier mana or
        /// checks its range.
        /// </summary>
        public ManaChanged(string playerId, int newValue) : base() {
            this.player = ClientModel<Player>.FromId(playerId);
            this.newValue = newValue;
        }

        public Player Player {
            get {
                return player;
            }
        }

        public int NewValue {
            get {
                return newValue;
            }
        }
    }

    [GameResultTypeForSerializedType("MaxManaChangedResult")]
    public class MaxManaChanged : GameResult, IPlayerResult {

        Player player;
        int newValue;

        /// <summary>
        /// Same shape as ManaChanged. This constructor leaves out the explicit base() call, which
        /// changes nothing.
        /// </summary>
        public MaxManaChanged(string playerId, int newValue) {
            this.player = ClientModel<Player>.FromId(playerId);
            this.newValue = newValue;
        }

        public Player Player {
            get {
                return player;
            }
        }

        public int NewValue {
            get {
                return newValue;
            }
        }
    }

    [GameResultTypeForSerializedType("TurnEndedResult")]
    public class TurnEnded : GameResult, IPlayerResult {

        Player player;

        /// <summary>
        /// The player is resolved once, when the result is built.
        /// </summary>
        public TurnEnded(string playerId) : base() {
            this.player = ClientModel<Player>.FromId(playerId);
        }

        

        public Player Player {
            get {
                return player;
            }
        }
    }

    [GameResultTypeForSerializedType("TurnStartedResult")]
    public class TurnStarted : GameResult, IPlayerResult {

        Player player;

        /// <summary>
        /// Mirrors TurnEnded: one player resolved once from its id.
        /// </summary>
        public TurnStarted(string playerId) : base() {
            this.player = ClientModel<Player>.FromId(playerId);
        }

        

        public Player Player {
            get {
                return player;
            }
        }
    }

    /// <summary>
    /// These two carry no serialization attribute, so no serialized name is paired with them, and
    /// neither holds any data.
    /// </summary>
    public class ResultQueueFinished : GameResult {
        public ResultQueueFinished() { }
    }

    public class ResultQueueStarted : GameResult {
        public ResultQueueStarted() { }
    }


    /// <summary>
    /// Its paired name lacks the Result suffix the other names carry. It offers Unit and Hero views
    /// but no Building view.
    /// </summary>
    [GameResultTypeForSerializedType("TileObjectActivationCompleted")]
    public class TileObjectActivationCompleted : GameResult, ITileObjectResult, IHeroResult, IUnitResult {

        TileObject tileObject;

        public TileObjectActivationCompleted(string tileObjectId) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }
    }

    [GameResultTypeForSerializedType("TileObjectAdvancedResult")]
    public class TileObjectAdvanced : GameResult, ITileObjectResult, IHeroResult, IUnitResult, IBuildingResult, ITileResult {

        TileObject tileObject;
        Tile tile;

        /// <summary>
        /// targetId is looked up as a Tile, not a tile object. The moving object and the
        /// destination are resolved separately, once, at construction.
        /// </summary>
        public TileObjectAdvanced(string tileObjectId, string targetId) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            tile = ClientModel<Tile>.FromId(targetId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        

        public Tile Tile {
            get {
                return tile;
            }
        }
    }

    /// <summary>
    /// TileObject, Unit and Hero all describe the attacker. The defender can be reached only
    /// through Defender, and there is no Building view of either.
    /// </summary>
    [GameResultTypeForSerializedType("TileObjectAttackedResult")]
    public class TileObjectAttacked : GameResult, IUnitResult, IHeroResult, ITileObjectResult {

        TileObject attacker;
        TileObject defender;

        /// <summary>
        /// Both sides are resolved through the same TileObject lookup, so attacker and defender can
        /// each be any kind of tile object.
        /// </summary>
        public TileObjectAttacked(string attackerId, string defenderId) {
            attacker = ClientModel<TileObject>.FromId(attackerId);
            defender = ClientModel<TileObject>.FromId(defenderId);
        }

        public TileObject TileObject {
            get {
                return attacker;
            }
        }

        public Unit Unit {
            get {
                return attacker as Unit;
            }
        }

        public Hero Hero {
            get {
                return attacker as Hero;
            }
        }

        public TileObject Defender {
            get {
                return defender;
            }
        }

        
    }

    [GameResultTypeForSerializedType("TileObjectConvertedResult")]
    public class TileObjectConverted : GameResult, ITileObjectResult, IHeroResult, IUnitResult, IBuildingResult, ITileResult {

        TileObject tileObject;
        Player newController;

        /// <summary>
        /// The new controller is resolved once and stored. The tile, by contrast, is not captured
        /// here.
        /// </summary>
        public TileObjectConverted(string tileObjectId, string newControllerId) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.newController = ClientModel<Player>.FromId(newControllerId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        

        /// <summary>
        /// Not stored: it reads the object's LastTile on each access. It therefore reports whatever
        /// tile the object holds when read, not when the conversion result was built.
        /// </summary>
        public Tile Tile {
            get {
                return tileObject.LastTile;
            }
        }

        public Player NewController {
            get {
                return newController;
            }
        }
    }

    /// <summary>
    /// Offers Unit and Building views but no Hero view. Amount is kept as given, with no check.
    /// </summary>
    [GameResultTypeForSerializedType("TileObjectDamagedResult")]
    public class TileObjectDamaged : GameResult, IUnitResult, IBuildingResult, ITileObjectResult {

        TileObject tileObject;
        int amount;

        public TileObjectDamaged(string tileObjectId, int amount) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.amount = amount;
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }


        

        public int Amount {
            get {
                return amount;
            }
        }
    }

    /// <summary>
    /// Declares IUnitResult but not IHeroResult, yet still has a Hero property that casts the same
    /// object.
    /// </summary>
    [GameResultTypeForSerializedType("TileObjectDefrozeResult")]
    public class TileObjectDefroze : GameResult, ITileObjectResult, IUnitResult {

        TileObject tileObject;

        public TileObjectDefroze(string tileObjectId) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }
    }

    /// <summary>
    /// Offers all three narrowing views, Unit, Hero and Building, over one object resolved when the
    /// result is built.
    /// </summary>
    [GameResultTypeForSerializedType("TileObjectDestroyedResult")]
    public class TileObjectDestroyed : GameResult, ITileObjectResult, IUnitResult, IHeroResult, IBuildingResult {
        TileObject tileObject;
        public TileObjectDestroyed(string tileObjectId) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }
    }

    /// <summary>
    /// Unit and Hero views only, with no Building view. A building target is reachable only through
    /// TileObject.
    /// </summary>
    [GameResultTypeForSerializedType("TileObjectFrozeResult")]
    public class TileObjectFroze : GameResult, ITileObjectResult, IUnitResult, IHeroResult {

        TileObject tileObject;

        public TileObjectFroze(string tileObjectId) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }
    }

    /// <summary>
    /// Same shape as TileObjectFroze: one resolved object with Unit and Hero views and no Building
    /// view.
    /// </summary>
    [GameResultTypeForSerializedType("TileObjectPoisonedResult")]
    public class TileObjectPoisoned : GameResult, ITileObjectResult, IUnitResult, IHeroResult {

        TileObject tileObject;

        public TileObjectPoisoned(string tileObjectId) {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }
    }

    [GameResultTypeForSerializedType("TileObjectPushedResult")]
    public class TileObjectPushed : GameResult, ITileObjectResult, IHeroResult, IUnitResult, IBuildingResult, ITileResult {

        TileObject tileObject;
        Tile tile;

        /// <summary>
        /// Like TileObjectAdvanced, targetId is resolved as a destination Tile, separately from the
        /// pushed object.
        /// </summary>
        public TileObjectPushed(string tileObjectId, string targetId) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.tile = ClientModel<Tile>.FromId(targetId);
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        

        public Tile Tile {
            get {
                return tile;
            }
        }
    }

    /// <summary>
    /// Paired with the StrengthChanged name. Strength holds the value as received, with no check,
    /// and all three views narrow the same object.
    /// </summary>
    [GameResultTypeForSerializedType("StrengthChangedResult")]
    public class TileObjectStrengthChanged : GameResult, ITileObjectResult, IUnitResult, IHeroResult, IBuildingResult {

        TileObject tileObject;
        int strength;

        public TileObjectStrengthChanged(string tileObjectId, int strength) {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.strength = strength;
        }

        public TileObject TileObject {
            get {
                return tileObject;
            }
        }

        public Unit Unit {
            get {
                return tileObject as Unit;
            }
        }

        public Hero Hero {
            get {
                return tileObject as Hero;
            }
        }

        public Building Building {
            get {
                return tileObject as Building;
            }
        }

        public int Strength {
            get {
                return strength;
            }
        }
    }

}
