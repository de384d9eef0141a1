namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// Untyped handle on a child visualizer, so a DataVisualizer can forward calls to children of
	/// any data type.
	/// </summary>
	public interface IVisualizerWrapper
	{
		void Create();
		void Initialize(object data);
		void Display();
		void Reset();
		void Release();
	}
}
