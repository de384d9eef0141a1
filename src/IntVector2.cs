/*
 * Integer 2D vector with componentwise arithmetic against other IntVector2 values, ints, floats
 * and Unity Vector2 values. Float factors are rounded back to ints, while mixing with a Vector2
 * yields a float Vector2. IntRect uses it for its corners and for the points it tests.
 */
using UnityEngine;

[System.Serializable]
public struct IntVector2
{
	#region Public readonly variables

	public static IntVector2 zero = new IntVector2(0,0);
	public static IntVector2 one = new IntVector2(1,1);
	
	/// <summary>
	/// Forward points along +y and Left along -x, so these grid directions treat y as the forward
	/// axis.
	/// </summary>
	public static IntVector2 Forward = new IntVector2(0,1);
	public static IntVector2 Left = new IntVector2(-1,0);
	public static IntVector2 Back = new IntVector2(0,-1);
	public static IntVector2 Right = new IntVector2(1,0);

	#endregion
	#region Variables
	public int x;
	public int y;

	#endregion
	#region Functions

	public IntVector2 (int x, int y)
	{
		this.x = x;
		this.y = y;
	}
	
	/// <summary>
	/// The int cast truncates toward zero, so (1.7, -1.7) becomes (1, -1), not (2, -2).
	/// </summary>
	public IntVector2(Vector2 vector2)
	{
		this.x = (int) vector2.x;
		this.y = (int) vector2.y;
	}

	// These methods allow you to convert a IntVector2 to a Vector2
	public Vector2 Vector2()
	{
		return new Vector2(this.x, this.y);
	}

	public IntVector2 Normalized
	{
		get
		{
			// Clamps each component separately, so (5, -3) gives (1, -1) and (0, 4) gives (0, 1).
			// The result is a sign per axis, not a unit-length vector; (1,1) stays (1,1).
			return new IntVector2(Mathf.Clamp(x,-1,1), Mathf.Clamp(y,-1,1));
		}
	} 
	
	#endregion
	#region Operator overloads
// ## vector op vector ##
	
	public static IntVector2 operator +(IntVector2 c1, IntVector2 c2)
	{
		return new IntVector2(c1.x + c2.x, c1.y + c2.y);
	}
	
	public static IntVector2 operator -(IntVector2 c1, IntVector2 c2)
	{
		return new IntVector2(c1.x - c2.x, c1.y - c2.y);
	}
	
	public static IntVector2 operator -(IntVector2 c1)
	{
		return new IntVector2(-c1.x, -c1.y);
	}
	
	public static IntVector2 operator *(IntVector2 c1, IntVector2 c2)
	{
		return new IntVector2(c1.x * c2.x, c1.y * c2.y);
	}
	
	public static IntVector2 operator /(IntVector2 c1, IntVector2 c2)
	{
		// Integer division truncates toward zero per component, so (7,-7)/(2,2) gives (3,-3). A
		// zero component in c2 throws DivideByZeroException.
		return new IntVector2(c1.x / c2.x, c1.y / c2.y);
	}
    
// ## vector op float ##

	public static IntVector2 operator *(float f, IntVector2 c)
	{
		// Mathf.RoundToInt sends halves to the even integer, so 0.5 * (3,5) gives (1.5,2.5) and
		// then (2,2). The same rounding applies to the other float operators below.
		return new IntVector2(Mathf.RoundToInt(f * c.x), Mathf.RoundToInt(f * c.y));
	}

	public static IntVector2 operator *(IntVector2 c, float f)
	{
		return new IntVector2(Mathf.RoundToInt(f * c.x), Mathf.RoundToInt(f * c.y));
	}
	
	public static IntVector2 operator /(IntVector2 c, float f)
	{
		return new IntVector2(Mathf.RoundToInt(c.x / f), Mathf.RoundToInt(c.y / f));
	}
		
// ## vector2 op vector ##

	public static Vector2 operator *(Vector2 v, IntVector2 c)
	{
		// Componentwise product kept as floats with no rounding, unlike the float-scalar operators
		// above.
		return new Vector2(v.x * c.x, v.y * c.y);
	}

	public static Vector2 operator *(IntVector2 c, Vector2 v)
	{
		return new Vector2(v.x * c.x, v.y * c.y);
	}

	public static Vector2 operator /(Vector2 v, IntVector2 c)
	{
		return new Vector2(v.x / c.x, v.y / c.y);
	}

	public static Vector2 operator /(IntVector2 c, Vector2 v)
	{
		return new Vector2(c.x / v.x, c.y / v.y);
	}
	
// ## int op vector ##
	
	public static IntVector2 operator *(int i, IntVector2 c)
	{
		return new IntVector2(i * c.x, i * c.y);
	}

	public static IntVector2 operator *(IntVector2 c, int i)
	{
		return new IntVector2(i * c.x, i * c.y);
	}

// ## boolean statements ##
	
	public static bool operator !=(IntVector2 c1, IntVector2 c2)
	{
		return c1.x != c2.x || c1.y != c2.y;
	}

	public static bool operator ==(IntVector2 c1, IntVector2 c2)
	{
		// Equality is exact per component. Equals below delegates here for boxed IntVector2 values
		// and returns false for any other type.
		return c1.x == c2.x && c1.y == c2.y;
	}
    
	public override bool Equals(object obj)
	{
		return obj is IntVector2 && (this == (IntVector2)obj) ? true : false;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override string ToString()
	{
		return this.Vector2().ToString();
	}

	#endregion
}
