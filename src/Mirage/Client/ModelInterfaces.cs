namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Marks a model whose ability can be triggered: cards and board pieces.
    /// </summary>
    public interface ITriggerable
    {
    }

    /// <summary>
    /// Marks a model that can be targeted.
    /// </summary>
    public interface ITargetable
    {
    }
}
