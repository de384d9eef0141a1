using System.Collections.Generic;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// A result about one board piece; listeners filter on it without knowing the result type.
    /// </summary>
    public interface ITileObjectResult
    {
        TileObject TileObject { get; }
    }

    /// <summary>
    /// A result about one tile.
    /// </summary>
    public interface ITileResult
    {
        Tile Tile { get; }
    }

    /// <summary>
    /// A result about a unit; Unit is null when the piece is not one.
    /// </summary>
    public interface IUnitResult
    {
        Unit Unit { get; }
    }

    /// <summary>
    /// A result about a building; Building is null when the piece is not one.
    /// </summary>
    public interface IBuildingResult
    {
        Building Building { get; }
    }

    /// <summary>
    /// A result about a hero; Hero is null when the piece is not one.
    /// </summary>
    public interface IHeroResult
    {
        Hero Hero { get; }
    }

    /// <summary>
    /// A result about what one player did.
    /// </summary>
    public interface IPlayerResult
    {
        Player Player { get; }
    }

    /// <summary>
    /// A result about one card and the player who owns it.
    /// </summary>
    public interface ICardResult
    {
        Card Card { get; }
        Player Owner { get; }
    }

    /// <summary>
    /// Marks the results of an activated ability.
    /// </summary>
    public interface IAbilityEffectResult
    {
    }

    /// <summary>
    /// One effect of an activated ability: the tiles it came from, the tiles it hit and the amount
    /// for each.
    /// </summary>
    public interface IAbilityEffectData
    {
        AbilityEffectType EffectType { get; }
        List<Tile> SourceTiles { get; }
        Tile FirstSourceTile { get; }
        List<Tile> AffectedTiles { get; }
        Tile FirstAffectedTile { get; }
        int GetAmount(Tile tile);
        int GetAmount(int index);
        int GenericAmount { get; }
        string GenericValue { get; }
    }
}
