/*
 * Base for components that show one data item and pass the lifecycle on to visualizers found among
 * their child objects. Create scans the hierarchy and wraps each child visualizer under the data
 * type it accepts. Initialize and Display then reach only those whose type fits the item's runtime
 * type, while Reset and Release reach all of them. A visualizer's own hooks run before its
 * children on Create, Initialize and Display, and after them on Reset and Release.
 */
using Pelsara.Framework.SubPrefab;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers
{
	public abstract class DataVisualizer<T> : MonoBehaviour, IDataVisualizer<T>
	{
		#region Instance Handling
		/// <summary>
		/// Serves as the key for child visualizers whose topmost type has no generic argument; they
		/// are always initialized and displayed but never given the item.
		/// </summary>
		private class NoType { }
		private Type noTypeType;
		private Type NoTypeType { get { return noTypeType == null ? noTypeType = typeof(NoType) : noTypeType; } }

		private Dictionary<Type, List<IVisualizerWrapper>> childVisualizersPerType = new Dictionary<Type, List<IVisualizerWrapper>>();
		#endregion Instance Handling

		#region Properties
		/// <summary>
		/// Set by Initialize and read by the OnDisplay overrides; it is null until then.
		/// </summary>
		public T Item { get; private set; }
		private Type itemType;
		#endregion Properties

		#region Visualizer Methods
		public void Create()
		{
			// Clearing first keeps a repeated Create from adding a second wrapper for each child.
			childVisualizersPerType.Clear();
			Action<Transform> setupChildVisualizers = null;
			setupChildVisualizers = (parentTransform) =>
			{
				var genericType = typeof(VisualizerWrapper<>);
				var iDataVisualizer = typeof(IDataVisualizer);

				for (int i = 0; i < parentTransform.childCount; i++)
				{
					var child = parentTransform.GetChild(i);
					var dataVisualizers = child.GetComponents<IDataVisualizer>();
					// Descends only through children with no visualizer; a child that has one
					// scans its own subtree when its Create runs.
					if (dataVisualizers.Length == 0) { setupChildVisualizers(child); continue; }

					for (int j = 0; j < dataVisualizers.Length; j++)
					{
						Type currentType = dataVisualizers[j].GetType();
						if (currentType == typeof(AnimateOnDisplay))
						{
							Debug.Log("Animate on display");
						}
						// Climbs to the topmost base that still implements IDataVisualizer. For
						// example, DataVisualizer<In, Out> ends at DataVisualizer<In>, whose
						// argument In becomes the key.
						while (currentType.BaseType != null && iDataVisualizer.IsAssignableFrom(currentType.BaseType))
						{
							currentType = currentType.BaseType;
						}
						if (currentType == null) { break; }
						Type[] genericArguments = currentType.GetGenericArguments();
						currentType = genericArguments.Length == 0 ? NoTypeType : genericArguments[0];
						List<IVisualizerWrapper> listForType;
						if (!childVisualizersPerType.TryGetValue(currentType, out listForType))
						{
							listForType = new List<IVisualizerWrapper>();
							childVisualizersPerType[currentType] = listForType;
						}
						
						IVisualizerWrapper newWrapper;

						if (currentType == NoTypeType)
						{
							newWrapper = new VisualizerWrapper(dataVisualizers[j]);
						}
						else
						{
							Type finalType = genericType.MakeGenericType(new Type[] { currentType });
							newWrapper = Activator.CreateInstance(finalType, new object[] { dataVisualizers[j] }) as IVisualizerWrapper;
						}

						listForType.Add(newWrapper);
						newWrapper.Create();
					}
				}
			};
			OnCreate();
			setupChildVisualizers(this.transform);
		}

		protected virtual void OnCreate() { }

		public void Initialize(T item)
		{
			Item = item;
			itemType = (item != null) ? item.GetType() : null;
			OnInitialize(item);
			foreach (var type in childVisualizersPerType.Keys)
			{
				// IsAssignableFrom(null) is false, so with a null item only NoType children are
				// initialized.
				bool shouldInitialize = type == NoTypeType || type.IsAssignableFrom(itemType);
				if (!shouldInitialize) { continue; }
				foreach (var childVisualizer in childVisualizersPerType[type])
				{
					childVisualizer.Initialize(item);
				}
			}
		}

		protected virtual void OnInitialize(T item) { }

		public void Display()
		{
			OnDisplay();
			foreach (var type in childVisualizersPerType.Keys)
			{
				bool shouldDisplay = type == NoTypeType || type.IsAssignableFrom(itemType);
				if (!shouldDisplay) { continue; }
				foreach (var childVisualizer in childVisualizersPerType[type])
				{
					childVisualizer.Display();
				}
			}
		}

		protected virtual void OnDisplay() { }

		public void Reset()
		{
			foreach (var type in childVisualizersPerType.Keys)
			{
				foreach (var childVisualizer in childVisualizersPerType[type])
				{
					childVisualizer.Reset();
				}
			}
			OnReset();
		}

		protected virtual void OnReset() { }

		public void Release()
		{
			foreach (var type in childVisualizersPerType.Keys)
			{
				foreach (var childVisualizer in childVisualizersPerType[type])
				{
					childVisualizer.Release();
				}
			}
			OnRelease();
		}

		protected virtual void OnRelease() { }
		#endregion Visualizer Methods
	}

	/// <summary>
	/// Adds a conversion step, while children are still keyed by IncomingType through the base-type
	/// climb in Create.
	/// </summary>
	public abstract class DataVisualizer<IncomingType, ConvertedType> : DataVisualizer<IncomingType>
	{
		public abstract ConvertedType ConvertItem();
	}
}
