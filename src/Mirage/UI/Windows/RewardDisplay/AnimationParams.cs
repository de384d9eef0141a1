namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    /// <summary>
    /// Marks the serialized tween settings a CountableRewardGUI keeps per screen orientation.
    /// </summary>
    public interface AnimationParams { }
}
