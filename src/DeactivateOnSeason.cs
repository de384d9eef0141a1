/// <summary>
/// Deactivates its GameObject whenever its assigned window shows in season.
/// </summary>
public class DeactivateOnSeason : SeasonalBehaviour
{
	protected override void OnAssignedWindowShow()
	{
		if (SeasonService.IsSeason(season))
		{
			gameObject.SetActive(false);
		}
	}
}
