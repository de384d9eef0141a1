namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// Lifecycle of a UI part that shows data: Create once, then Display, Reset and Release as the
	/// owner reuses or drops it.
	/// </summary>
	public interface IDataVisualizer
	{
		void Create();
		void Display();
		void Reset();
		void Release();
	}

	/// <summary>
	/// A visualizer that is given an item of type T to show before Display.
	/// </summary>
	public interface IDataVisualizer<T> : IDataVisualizer
	{
		void Initialize(T item);
	}
}
