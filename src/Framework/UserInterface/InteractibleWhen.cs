namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// When an InteractibleWidget lets the player interact with it.
    /// </summary>
    public enum InteractibleWhen
    {
        Shown,
        Focussed,
        Always
    }
}
