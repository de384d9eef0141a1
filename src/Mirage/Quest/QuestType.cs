namespace Pelsara.Mirage.Quest
{
    /// <summary>
    /// The kind of a quest, named as the server sends it.
    /// </summary>
    public enum QuestType
    {
        NORMAL,
        HEROIC,
        UNIQUE,
    }
}
