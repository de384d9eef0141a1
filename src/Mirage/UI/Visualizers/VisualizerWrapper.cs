/*
 * Adapters that let DataVisualizer drive child visualizers through one untyped interface. The
 * plain wrapper forwards every call except Initialize, and the generic one also casts the item to
 * its data type.
 */
namespace Pelsara.Mirage.UI.Visualizers
{
	public class VisualizerWrapper : IVisualizerWrapper
	{
		#region Instance Handling
		private IDataVisualizer visualizer;
		public VisualizerWrapper(IDataVisualizer visualizer) { this.visualizer = visualizer; }
		#endregion Instance Handling

		#region Interface Handling
		public void Create()
		{
			visualizer.Create();
		}

		/// <summary>
		/// Visualizers without a data type receive no item; this call does nothing.
		/// </summary>
		public void Initialize(object data)
		{ }

		public void Display()
		{
			visualizer.Display();
		}

		public void Reset()
		{
			visualizer.Reset();
		}

		public void Release()
		{
			visualizer.Release();
		}
		#endregion Interface Handling
	}

	public class VisualizerWrapper<TVisualizerData> : IVisualizerWrapper
	{
		#region Instance Handling
		private IDataVisualizer<TVisualizerData> visualizer;
		public VisualizerWrapper(IDataVisualizer<TVisualizerData> visualizer) { this.visualizer = visualizer; }
		#endregion Instance Handling

		#region Interface Handling
		public void Create()
		{
			visualizer.Create();
		}

		public void Initialize(object data)
		{
			// The cast throws if data has the wrong type; DataVisualizer only calls this when the
			// key type fits the item.
			visualizer.Initialize((TVisualizerData)data);
		}

		public void Display()
		{
			visualizer.Display();
		}

		public void Reset()
		{
			visualizer.Reset();
		}

		public void Release()
		{
			visualizer.Release();
		}
		#endregion Interface Handling
	}
}
