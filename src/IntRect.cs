/*
 * Integer rectangle over IntVector2 grid coordinates, with an inclusive Min corner and an
 * exclusive Max corner. Contains tests a point against that half-open area, and Encapsulate
 * returns a grown copy that also covers a given point.
 */
using UnityEngine;

[System.Serializable]
public struct IntRect
{
	#region Fields

	[SerializeField]
	public int x;

	[SerializeField]
	public int y;

	[SerializeField]
	public int width;

	[SerializeField]
	public int height;

	#endregion

	#region Constructor

	public IntRect(int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	#endregion

	#region Properties

	public IntVector2 Min
	{
		get { return new IntVector2(this.x, this.y); }
	}

	public IntVector2 Max
	{
		get { return new IntVector2(this.x + this.width, this.y + this.height); }
	}

	#endregion

	#region Functions

	/// <summary>
	/// This is a half-open test: with x=0 and width=3, columns 0, 1 and 2 pass and column 3 fails.
	/// A zero or negative width contains nothing.
	/// </summary>
	public bool Contains(IntVector2 coordinates)
	{
		return 
			coordinates.x >= this.x && coordinates.x < this.x + this.width &&
			coordinates.y >= this.y && coordinates.y < this.y + this.height;
	}

	/// <summary>
	/// Works on a copy and leaves this rect unchanged. For example, (0,0,2,2) with point (3,1)
	/// gives deltaWidth 3-2+1=2, so width 4 covers columns 0..3. Point (-2,0) moves x to -2 and
	/// adds 2 to width, so the right edge stays at 2.
	/// </summary>
	public IntRect Encapsulate(IntVector2 coordinates)
	{
		IntRect rect = new IntRect(this.x, this.y, this.width, this.height);
		int deltaWidth = 0;
		int deltaHeight = 0;

		if (coordinates.x < this.x)
		{
			deltaWidth = x - coordinates.x;
			rect.x = coordinates.x;
		}
		else if (coordinates.x >= this.x + this.width)
		{
			deltaWidth = coordinates.x - (x + width) + 1;
		}

		if (coordinates.y < this.y)
		{
			deltaHeight = y - coordinates.y;
			rect.y = coordinates.y;
		}
		else if (coordinates.y >= this.y + this.height)
		{
			deltaHeight = coordinates.y - (y + height) + 1;
		}

		rect.width += deltaWidth;
		rect.height += deltaHeight;

		return rect;
	}

	public override string ToString()
	{
		return string.Format("IntRect: [x:{0}, y:{1}, w:{2}, h:{3}]", x, y, width, height);
	}

	#endregion
}
