/*
 * Declares RewardSequenceData as a class with no fields, properties or methods.
 */
using Pelsara.Mirage.Rewards;

public class RewardSequenceData
{
}
