using System;
using System.Collections.Generic;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Pooling;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>
    /// <see cref="LayoutGroupExtensions"/> contains a set of extension methods that can be applied to objects of the
    /// <see cref="LayoutGroup"/> type. These methods are meant to help in the visualizing of situations where we have
    /// data that we need to display using a <see cref="LayoutGroup"/> on the UI.
    /// </summary>
    /// <remarks>
    /// <see cref="LayoutGroupExtensions"/> can be combined with any implementation of the
    /// <see cref="DataVisualizer{TData}"/> class. However, this class doesn't take any responsibility in its use. It's
    /// the responsibility of the user to ensure that prefabs and data are compatible.
    /// </remarks>
    public static class LayoutGroupExtensions
    {
        /// <summary>
        /// One cache entry per layout group. A repeated Populate replaces the entry, so only the
        /// most recent set of visualizers is ever tracked for a group.
        /// </summary>
        static Dictionary<LayoutGroup, CachedVisualizers> visualizersPerLayoutGroup = new Dictionary<LayoutGroup, CachedVisualizers>();

        /// <summary>
        /// Non-generic base, so the shared dictionary can hold entries of any data and visualizer
        /// type and the untyped Refresh and Clear can reach them.
        /// </summary>
        private abstract class CachedVisualizers
        {
            public abstract void Initialize();
            public abstract void Refresh();
            public abstract void Clear();
        }

        /// <summary>
        /// Pairs the items with their visualizers by index. Visualizer i displays item i, so both
        /// lists must stay the same length.
        /// </summary>
        private class CachedVisualizers<TData, TVisualizer> : CachedVisualizers where TVisualizer : IDataVisualizer<TData>
        {
            private List<TData> items;
            private List<TVisualizer> visualizers;
            /// <summary>
            /// Remembered from Populate so that Clear releases each view the same way it was
            /// created.
            /// </summary>
            private bool usePooling;

            public CachedVisualizers(List<TData> items, List<TVisualizer> visualizers, bool usePooling)
            {
                this.items = items;
                this.visualizers = visualizers;
                this.usePooling = usePooling;
            }

            public List<TVisualizer> GetVisualizers()
            {
                return visualizers;
            }

            public override void Initialize()
            {
                // Loops over the visualizer count and indexes into items. If items were shorter,
                // this would throw.
                for (int i = 0; i < visualizers.Count; i++)
                {
                    visualizers[i].Initialize(items[i]);
                }
            }

            public override void Refresh()
            {
                for (int i = 0; i < visualizers.Count; i++)
                {
                    visualizers[i].Display();
                }
            }

            public override void Clear()
            {
                Clear(null);
            }

            /// <summary>
            /// Matches the views to new items: the existing views are kept in order, kept ones
            /// are reset before Initialize runs on them again, missing ones are created and surplus
            /// ones are reset and released from the end.
            /// </summary>
            public void Update(List<TData> newItems, Func<TVisualizer> create, Action<TVisualizer> onResetCallback)
            {
                items = newItems;
                for (int i = 0; i < visualizers.Count && i < items.Count; i++)
                {
                    visualizers[i].Reset();
                }
                while (visualizers.Count < items.Count)
                {
                    visualizers.Add(create());
                }
                for (int i = visualizers.Count - 1; i >= items.Count; i--)
                {
                    DeleteVisualizer(visualizers[i], onResetCallback, usePooling);
                    visualizers.RemoveAt(i);
                }
            }

            /// <summary>
            /// Resets every visualizer and then destroys or despawns it. The lists themselves are
            /// left untouched, so the caller must also drop this entry from the dictionary.
            /// </summary>
            public void Clear(Action<TVisualizer> onResetCallback = null)
            {
                for (int i = 0; i < visualizers.Count; i++)
                {
                    DeleteVisualizer(visualizers[i], onResetCallback, usePooling);
                }
            }
        }

        /// <summary>
        /// Populate the given <see cref="LayoutGroup"/> with Game Objects containing <see cref="DataVisualizer{TData}"/>
        /// components in order to visualize a given list of data.
        /// </summary>
        /// <typeparam name="TData">Data type that should be visualized.</typeparam>
        /// <typeparam name="TVisualizer">
        /// Typed <see cref="DataVisualizer{TData}"/> implementation type that should be used for visualisation.
        /// </typeparam>
        /// <param name="layoutGroup">The <see cref="LayoutGroup"/> that will be used for visualisation.</param>
        /// <param name="items">List of items that will be visualized.</param>
        /// <param name="prefab">Prefab of a Game Object that should have a visualizer of the required type.</param>
        /// <param name="onCreatedCallback">Optional delegate function reference that will be performed on create.</param>
        /// <param name="usePooling">Whether the visualizer should use pooling or not.</param>
        /// <returns>The list of created <see cref="DataVisualizer{TData}"/>.</returns>
        public static List<TVisualizer> Populate<TData, TVisualizer>(
            this LayoutGroup layoutGroup,
            List<TData> items,
            GameObject prefab,
            Action<TVisualizer> onCreatedCallback = null,
            bool usePooling = true)
            where TVisualizer : DataVisualizer<TData>
        {
            // A null prefab or one without the visualizer component returns an empty list without
            // touching the group, so any earlier views stay in place.
            if (prefab == null)
            {
                Debug.LogWarning("No prefab found!");
                return new List<TVisualizer>();
            }

            if (prefab.GetComponent<TVisualizer>() == null)
            {
                Debug.LogErrorFormat(
                    "Missing DataVisualizer<{0}> on supplied prefab!",
                    typeof(TData).Name);
                return new List<TVisualizer>();
            }
            
            // Earlier views are released before new ones are made, otherwise they would stay in
            // the group untracked. This path goes through the untyped Clear, so no reset callback
            // runs here.
            if (visualizersPerLayoutGroup.ContainsKey(layoutGroup))
            {
                Clear(layoutGroup);
            }

            List<TVisualizer> createdVisualizers = new List<TVisualizer>();
            // One view is created per item. An empty list leaves the group empty but still
            // registered.
            for (var i = 0; i < items.Count; i++)
            {
                TVisualizer visualizer = CreateVisualizer(layoutGroup, prefab, onCreatedCallback, usePooling);
                createdVisualizers.Add(visualizer);
            }

            CachedVisualizers<TData, TVisualizer> cachedVisualizers = null;
            cachedVisualizers = new CachedVisualizers<TData, TVisualizer>(items, createdVisualizers, usePooling);
            visualizersPerLayoutGroup[layoutGroup] = cachedVisualizers;

            // Every view is created and its callback run before any of them is initialized and
            // displayed.
            cachedVisualizers.Initialize();
            cachedVisualizers.Refresh();

            return cachedVisualizers.GetVisualizers();
        }
        
        /// <summary>
        /// Like <see cref="Populate{TData, TVisualizer}"/>, but reuses the views the group already
        /// shows for the same types, so only the difference in count is created or released. A
        /// group not yet populated with these types is populated.
        /// </summary>
        /// <returns>The visualizers, one per item.</returns>
        public static List<TVisualizer> Update<TData, TVisualizer>(
            this LayoutGroup layoutGroup,
            List<TData> items,
            GameObject prefab,
            Action<TVisualizer> onCreatedCallback = null,
            Action<TVisualizer> onResetCallback = null,
            bool usePooling = true)
            where TVisualizer : DataVisualizer<TData>
        {
            CachedVisualizers cached;
            CachedVisualizers<TData, TVisualizer> cachedVisualizers = visualizersPerLayoutGroup.TryGetValue(layoutGroup, out cached)
                ? cached as CachedVisualizers<TData, TVisualizer>
                : null;
            if (cachedVisualizers == null)
            {
                return Populate(layoutGroup, items, prefab, onCreatedCallback, usePooling);
            }

            cachedVisualizers.Update(items, () => CreateVisualizer(layoutGroup, prefab, onCreatedCallback, usePooling), onResetCallback);
            cachedVisualizers.Initialize();
            cachedVisualizers.Refresh();

            return cachedVisualizers.GetVisualizers();
        }

        private static TVisualizer CreateVisualizer<TVisualizer>(
            LayoutGroup layoutGroup,
            GameObject prefab,
            Action<TVisualizer> onCreatedCallback = null,
            bool usePooling = true)
        {
            // With pooling, a despawned instance may be reused. It has already been Reset, so
            // Initialize must set all of its state again.
            GameObject visualElement = usePooling ? SimplePool.Spawn(prefab) : Object.Instantiate(prefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            visualElement.transform.SetParent(layoutGroup.transform, false);

            TVisualizer visualizer = visualElement.GetComponent<TVisualizer>();
            onCreatedCallback?.Invoke(visualizer);

            return visualizer;
        }

        private static void DeleteVisualizer<TVisualizer>(
            TVisualizer visualizer,
            Action<TVisualizer> onResetCallback = null,
            bool usePooling = true)
            where TVisualizer : IDataVisualizer
        {
            // Reset and the callback run before the object is destroyed or pooled, while it is
            // still valid.
            visualizer.Reset();
            onResetCallback?.Invoke(visualizer);

            if (!usePooling)
            {
                Object.Destroy(((object) visualizer as MonoBehaviour).gameObject);
                return;
            }

            PoolMember poolMember = ((object) visualizer as MonoBehaviour).GetComponent<PoolMember>();
            // A pooled instance without a PoolMember is left active under the group after reset.
            if (poolMember == null)
            {
                return;
            }

            poolMember.Despawn();
        }

        /// <summary>
        /// Refresh the set of elements and views.
        /// </summary>
        /// <param name="layoutGroup">The target <see cref="LayoutGroup"/> to refresh.</param>
        /// <remarks>
        /// Note that <see cref="Populate{TData, TVisualizer}"/> has to be called first before using this method.
        /// </remarks>
        public static void Refresh(this LayoutGroup layoutGroup)
        {
            CachedVisualizers cachedVisualizers;
            // Only groups that were populated and not yet cleared are known here. Any other group
            // logs an error and does nothing.
            if (!visualizersPerLayoutGroup.TryGetValue(layoutGroup, out cachedVisualizers))
            {
                Debug.LogErrorFormat(
                    "LayoutGroup {0} is not known. Please populate it first!",
                    layoutGroup);
                return;
            }

            cachedVisualizers.Refresh();
        }

        /// <summary>
        /// Deletes all elements associated with this layout.
        /// </summary>
        /// <param name="layoutGroup">The target <see cref="LayoutGroup"/> to clear.</param>
        /// <remarks>
        /// Note that <see cref="Populate{TData,TVisualizer}"/> has to be called first before using this method.
        /// </remarks>
        public static void Clear(this LayoutGroup layoutGroup)
        {
            CachedVisualizers cachedVisualizers;
            if (!visualizersPerLayoutGroup.TryGetValue(layoutGroup, out cachedVisualizers))
            {
                Debug.LogErrorFormat(
                    "LayoutGroup {0} is not known. Nothing to clear!",
                    layoutGroup);
                return;
            }

            cachedVisualizers.Clear();
            visualizersPerLayoutGroup.Remove(layoutGroup);
        }

        /// <summary>
        /// Deletes all elements associated with this layout.
        /// </summary>
        /// <param name="layoutGroup">The target <see cref="LayoutGroup"/> to clear.</param>
        /// <param name="onResetCallback">Delegate function reference which will be performed on reset.</param>
        /// <typeparam name="TData">Type of data that can be visualized.</typeparam>
        /// <typeparam name="TVisualizer">Visualizer used to reset.</typeparam>
        /// <remarks>
        /// Note that <see cref="Populate{TData,TVisualizer}"/> has to be called first before using this method.
        /// </remarks>
        public static void Clear<TData, TVisualizer>(
            this LayoutGroup layoutGroup,
            Action<TVisualizer> onResetCallback = null)
            where TVisualizer : IDataVisualizer<TData>
        {
            if (!visualizersPerLayoutGroup.ContainsKey(layoutGroup))
            {
                Debug.LogErrorFormat(
                    "LayoutGroup {0} is not known. Nothing to clear! Very sad. I'm trying to make sure that everything's cleared and it already is. That's definitely an error.",
                    layoutGroup);
                return;
            }

            // The cast yields null if the type arguments differ from those used in Populate, and
            // the next line would then throw.
            CachedVisualizers<TData, TVisualizer> cachedVisualizers =
                visualizersPerLayoutGroup[layoutGroup] as CachedVisualizers<TData, TVisualizer>;

            cachedVisualizers.Clear(onResetCallback);
            visualizersPerLayoutGroup.Remove(layoutGroup);
        }
    }
}
