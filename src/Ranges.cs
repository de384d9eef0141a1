/*
 * Serializable ranges for inspector tuning: FloatRange and IntRange pick values between min and
 * max either uniformly or through an easing curve, and RangeSlider carries bounds for a field
 * attribute.
 */
using UnityEngine;

[System.Serializable]
public class FloatRange
{
	public float min;
	public float max = 1f;

	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

	public FloatRange() { }

	public FloatRange(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public float Lerp(float t)
	{
		// The curve remaps t before interpolating. With the default linear curve, min 0, max 10
		// and t 0.25 give 2.5.
		return Mathf.Lerp(min, max, curve.Evaluate(t));
	}

	public float InverseLerp(float t)
	{
		// This ignores the curve, so it is the inverse of Lerp only for a linear curve.
		return Mathf.InverseLerp(min, max, t);
	}

	public float Random()
	{
		return UnityEngine.Random.Range(min, max);
	}

	public float RandomLerp()
	{
		return Lerp(UnityEngine.Random.Range(0f, 1f));
	}

	public float Random(System.Random random)
	{
		return min + (float) random.NextDouble() * (max - min);
	}
}

[System.Serializable]
public class IntRange
{
	public int min;
	public int max = 100;

	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

	public IntRange() { }

	public IntRange(int min, int max)
	{
		this.min = min;
		this.max = max;
	}

	public bool Contains(int value)
	{
		// Both ends count here, unlike the integer Random overloads, which exclude max: 0 to 100
		// yields 0 through 99.
		return value >= min && value <= max;
	}

	public int Lerp(float t)
	{
		return Mathf.RoundToInt(Mathf.Lerp(min, max, curve.Evaluate(t)));
	}

	public int Random()
	{
		return UnityEngine.Random.Range(min, max);
	}

	public int RandomLerp()
	{
		return Lerp(UnityEngine.Random.Range(0f, 1f));
	}

	public int Random(System.Random random)
	{
		return random.Next(min, max);
	}
}

[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class RangeSlider : PropertyAttribute
{
	public float min;
	public float max;

	public RangeSlider(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}
