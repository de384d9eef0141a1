using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

/// <summary>
/// Reward animation GUI for Gold, Diamonds & Wildcards. This class simply turns on those gold, diamond or wildcard graphics in a series of steps to
/// play a little animation.
/// </summary>
public class RewardStackGUI : MonoBehaviour
{
	[SerializeField] private GameObject[] rewardObjects = null;
	private int nActive = 0;
	[SerializeField, RangeSlider(0, 10)] private FloatRange duration;

	[SerializeField, RangeSlider(0, 1)] private FloatRange timeBetweenObjects;

	// Glow that appears on the top of the coinstack
	[SerializeField] private GameObject glowObject = null;
	[SerializeField, RangeSlider(0, 10)] private FloatRange glowSize; // This is the scale of the to bright scaleup animation
	
	[SerializeField] private int minRewardedObjects = 5; // We show a minimum no of stars in a winning sequence
	[SerializeField] private int maxRewardedObjects = 50; // We show a maxiumum no of stacs in a winning sequence regardless of how many you actually won

	[SerializeField] private bool rotateRandomly = true; // Rotate the objects randomly, so it looks different everytime you earn this reward
	
	public void DisableAllStackObjects()
	{
		for (int i = 0; i < rewardObjects.Length; i++)
		{
			rewardObjects[i].SetActive(false);
		}
		
		nActive = 0;

		if (glowObject != null)
		{
			// Turn off the glow object at the top of the star stack
			glowObject.SetActive(false);
			// Set it to scale zero so I can scale it up to show this effect
			glowObject.transform.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// Requests beyond the remaining slots are clamped. Amounts above rewardObjects.Length are
	/// shown as a full stack.
	/// </summary>
	public void AddStackObjects(int amount)
	{
		if (nActive + amount > rewardObjects.Length)
		{
			amount = rewardObjects.Length - nActive;
		}
		
		StartCoroutine(EnableStackObjectsRoutine(nActive, amount));
		// Advanced immediately, not when the routine finishes, so the next call appends after
		// these slots even while this animation is still running.
		nActive += amount;
	}

	// FIgure out how long the animation should take based on how many objects you won.
	public float CalculateAnimationDuration(int amount)
	{
		// Calculate a normalized float value to determine how quickly to show this animation sequence
		float normalizedValue = Mathf.InverseLerp(minRewardedObjects, maxRewardedObjects, amount);
		return duration.Lerp(normalizedValue);
	}
	
	private IEnumerator EnableStackObjectsRoutine(int nActivated, int amount)
	{ 
		if (glowObject != null)
		{
			glowObject.SetActive(true);
		}

		float avgDuration = CalculateAnimationDuration(amount);
		float avgTimePerObject = avgDuration / amount;

		for (int i = 0; i < amount; i++)
		{
			GameObject rewardedObject = rewardObjects[nActivated + i];
			
			// Rotate the object randomly by a little bit, that way it looks different from the others
			if (rotateRandomly)
			{
				rewardedObject.transform.localEulerAngles = (Random.Range(-45f, 45f) * Vector3.up);
			}
			
			rewardedObject.SetActive(true);

			float waitTime = avgTimePerObject;
			// The per-object share is scaled by twice the timeBetweenObjects value at this point
			// in the run, then jittered by ±33%.
			waitTime *= 2f * timeBetweenObjects.Lerp((float)i / amount);
			waitTime *= Random.Range(0.67f, 1.33f);

			if (glowObject != null)
			{
				// Calculate a normalized float value to determine how much to scalet the glow objects by
				float normalizedValue = Mathf.InverseLerp(minRewardedObjects, maxRewardedObjects, nActivated + i);
				glowObject.transform.DOScale(glowSize.Lerp(normalizedValue) * Vector3.one, waitTime);
			}
			
			yield return new WaitForSeconds(waitTime);
		}
	}

	// Works out the offset based off position in stack
	public void MoveObjects(float maxOffset, float duration)
	{
		for (int i = 0; i < rewardObjects.Length; i++)
		{
			float xOffset = Mathf.Lerp(0, maxOffset, (float)i / rewardObjects.Length);
			// Each reward object needs at least one child. The child moves while the parent stays
			// put.
			Transform objectTransform = rewardObjects[i].transform.GetChild(0);
			objectTransform.DOLocalMoveX(xOffset, duration).SetEase(Ease.InCubic);
		}
	}
}
