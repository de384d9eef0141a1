namespace Pelsara.Mirage.Pooling
{
	/// <summary>
	/// Pooled feedforward sprites. Values come in blocks of 10: a value ending in 0 is the certain
	/// sprite and the value after it the variant shown for steps that may not happen.
	/// </summary>
	public enum FeedforwardVisualsPoolType
	{
		None = 0, NoneUncertain = 1,
		IconMove = 10, IconMoveUncertain = 11,
		IconMoveNoBottomPotentially = 20, IconMoveNoBottomPotentiallyUncertain = 21,
		IconPlaceBuilding = 30, IconPlaceBuildingUncertain = 31,
		IconAttack = 40, IconAttackUncertain = 41,
		IconAttackNoBottomPotentially = 50, IconAttackNoBottomPotentiallyUncertain = 51,
		IconAttackBase = 60, IconAttackBaseUncertain = 61,
		LineStraightUp = 70, LineStraightUpUncertain = 71,
		LineStraightLeft = 80, LineStraightLeftUncertain = 81,
		LineStraightRight = 90, LineStraightRightUncertain = 91,
		LineCornerForwardToLeft = 100, LineCornerForwardToLeftUncertain = 101,
		LineCornerForwardToRight = 110, LineCornerForwardToRightUncertain = 111,
		IconPlaceSpell = 120,
	}
}
