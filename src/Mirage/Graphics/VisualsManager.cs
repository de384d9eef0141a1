/*
 * Hands out pooled visual objects for cards, tiles, units, heroes and buildings, looked up by
 * their data objects, along with the two base visuals and one shared target visual. Start
 * registers the pool controllers. OnGameSceneStart registers the manager as a service, builds one
 * VisualsCollection per kind and creates the target visual, so Get and Release calls only work
 * after it has run. Each VisualsCollection keeps a queue of inactive instances under its own pool
 * object, a map from data to persistent visuals, and a list of instances in use. Releasing resets
 * an instance, parks it under the pool object, deactivates it and queues it again.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

using Building = Pelsara.Mirage.Client.Board.Building;
using Card = Pelsara.Mirage.UI.Visualizers.CardVisuals;
using Unit = Pelsara.Mirage.Client.Board.Unit;

namespace Pelsara.Mirage.Graphics
{
    using Pelsara.Mirage.SceneManagement;
    using Pelsara.Pooling;

    public class VisualsManager : MonoBehaviour, IOnGameSceneStart
    {
        [SerializeField] private CardVisuals cardVisualsPrefab;
        private VisualsCollection<IVisualizableAsCard, CardVisuals> cardVisuals;

        [SerializeField] private TileVisuals tileVisualsPrefab;
        private VisualsCollection<Tile, TileVisuals> tileVisuals;

        private BaseVisuals localBaseVisuals;
        private BaseVisuals remoteBaseVisuals;

        [SerializeField] private UnitVisuals unitVisualsPrefab;
        private VisualsCollection<Unit, UnitVisuals> unitVisuals;

        [SerializeField] private HeroVisuals heroVisualsPrefab;
        private VisualsCollection<Hero, HeroVisuals> heroVisuals;

        [SerializeField] private BuildingVisuals buildingVisualsPrefab;
        private VisualsCollection<Building, BuildingVisuals> buildingVisuals;

        [SerializeField] private TargetVisuals targetVisualsPrefab;
        private TargetVisuals targetVisuals;

        /// <summary>
        /// Every entry must implement IPoolController; any other asset casts to null, and the
        /// Register call below then throws.
        /// </summary>
        [SerializeField] private ScriptableObject[] poolControllers;

        private void Start()
        {
            for(int i = 0; i < poolControllers.Length; i++)
            {
                var controller = poolControllers[i] as IPoolController;
                controller.Register();
            }
        }

        public void OnGameSceneStart()
        {
            // Once registered, other code can reach this manager through ServiceLocator; OnDestroy
            // unregisters it.
            ServiceLocator.Service<VisualsManager>.Register(this, true);

            cardVisuals = new VisualsCollection<IVisualizableAsCard, CardVisuals>(transform, cardVisualsPrefab);
            tileVisuals = new VisualsCollection<Tile, TileVisuals>(transform, tileVisualsPrefab);
            unitVisuals = new VisualsCollection<Unit, UnitVisuals>(transform, unitVisualsPrefab);
            heroVisuals = new VisualsCollection<Hero, HeroVisuals>(transform, heroVisualsPrefab);
            buildingVisuals = new VisualsCollection<Building, BuildingVisuals>(transform, buildingVisualsPrefab);

            targetVisuals = Instantiate(targetVisualsPrefab);
            // A single target instance is shared by all callers and starts hidden.
            targetVisuals.Hide();
        }

        private void OnDestroy()
        {
            ServiceLocator.Service<VisualsManager>.Unregister();
        }

        #region Card Visuals

        /// <summary>
        /// Persistent lookup: the same data returns the same instance until that instance is
        /// released.
        /// </summary>
        public Card GetPersistentCardVisuals(IVisualizableAsCard data)
        {
            var visualizer = cardVisuals.GetPersistentVisuals(data);
            return visualizer;
        }

        public Card GetPersistentCardVisuals(IVisualizableAsCard data, Card.Size size)
        {
            var visualizer = GetPersistentCardVisuals(data);
            visualizer.SetGraphicsSize(size);
            return visualizer;
        }

        /// <summary>
        /// Each call takes a fresh pooled instance that is not keyed by the data. The caller must
        /// hand it back through ReleaseCardVisuals, or it is reclaimed by ReleaseAllCardVisuals.
        /// </summary>
        public Card GetCardVisuals(IVisualizableAsCard data, Card.Size size = Card.Size.Small)
        {
            var visualizer = cardVisuals.GetVisuals(data);
            visualizer.SetGraphicsSize(size);
            return visualizer;
        }

        public void ReleaseCardVisuals(Card visualizer)
        {
            cardVisuals.ReleaseVisuals(visualizer);
        }

        public void ReleaseAllCardVisuals()
        {
            cardVisuals.ReleaseAllVisuals();
        }

        #endregion

        #region Unit Visuals

        public UnitVisuals GetUnitVisuals(Unit unit)
        {
            return unitVisuals.GetPersistentVisuals(unit);
        }

        public void ReleaseUnitVisuals(Unit unit)
        {
            unitVisuals.ReleasePersistentVisuals(unit);
        }

        public void ReleaseAllUnitVisuals()
        {
            unitVisuals.ReleaseAllVisuals();
        }

        #endregion

        #region Hero Visuals

        public HeroVisuals GetHeroVisuals(Hero hero)
        {
            return heroVisuals.GetPersistentVisuals(hero);
        }

        public void ReleaseHeroVisual(Hero hero)
        {
            heroVisuals.ReleasePersistentVisuals(hero);
        }

        public void ReleaseAllHeroVisuals()
        {
            heroVisuals.ReleaseAllVisuals();
        }

        #endregion

        #region Building Visuals

        public BuildingVisuals GetBuildingVisuals(Building building)
        {
            return buildingVisuals.GetPersistentVisuals(building);
        }

        public void ReleaseBuildingBisuals(Building building)
        {
            buildingVisuals.ReleasePersistentVisuals(building);
        }

        public void ReleaseAllBuildingVisuals()
        {
            buildingVisuals.ReleaseAllVisuals();
        }

        #endregion

        #region Base Visuals

        /// <summary>
        /// Resolves the base through its controller's player type. The result is null for other
        /// player types, or when SetBaseVisuals has not stored one yet.
        /// </summary>
        public BaseVisuals GetBaseVisuals(Base baseObject)
        {
            var player = baseObject.Controller;
            return GetBaseVisuals(player.GetPlayerType());
        }

        public BaseVisuals GetBaseVisuals(Configs.Players.PlayerType playerType)
        {
            switch(playerType)
            {
                case Configs.Players.PlayerType.LocalPlayer:
                    return localBaseVisuals;

                case Configs.Players.PlayerType.RemotePlayer:
                    return remoteBaseVisuals;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Base visuals are not pooled; they are supplied from outside, and player types other than
        /// local and remote are ignored.
        /// </summary>
        public void SetBaseVisuals(BaseVisuals baseVisual, Configs.Players.PlayerType playerType)
        {
            switch(playerType)
            {
                case Configs.Players.PlayerType.LocalPlayer:
                    localBaseVisuals = baseVisual;
                    break;

                case Configs.Players.PlayerType.RemotePlayer:
                    remoteBaseVisuals = baseVisual;
                    break;
            }
        }

        #endregion

        #region Tiles

        public TileVisuals GetTileVisuals(Tile tile)
        {
            return tileVisuals.GetPersistentVisuals(tile);
        }

        public void ReleaseTileVisuals(Tile tile)
        {
            tileVisuals.ReleasePersistentVisuals(tile);
        }

        /// <summary>
        /// Releases by instance. If the instance is also mapped as persistent, its map entry is
        /// removed as well.
        /// </summary>
        public void ReleaseTileVisuals(TileVisuals visualizer)
        {
            tileVisuals.ReleaseVisuals(visualizer);
        }

        public void ReleaseAllTileVisuals()
        {
            tileVisuals.ReleaseAllVisuals();
        }

        #endregion

        #region Placement

        public TargetVisuals GetTargetVisuals()
        {
            return targetVisuals;
        }

        #endregion

        /// <summary>
        /// Pool for one kind of visual. Each instance sits either in the queue or in
        /// usedVisualisers, and persistent ones are also mapped from their data. The DataVisualizer
        /// constraint supplies Create, Initialize, Display, Reset, Release and Item.
        /// </summary>
        private class VisualsCollection<TData, TVisualizer> where TData : class where TVisualizer : DataVisualizer<TData>
        {
            private TVisualizer visualizerPrefab;
            private GameObject poolRoot;
            /// <summary>
            /// Maps data to its persistent visual; visuals from GetVisuals appear only in
            /// usedVisualisers.
            /// </summary>
            private Dictionary<TData, TVisualizer> visualsCollection = new Dictionary<TData, TVisualizer>();
            private Queue<TVisualizer> pool = new Queue<TVisualizer>();

            private List<TVisualizer> usedVisualisers = new List<TVisualizer>();

            public VisualsCollection(Transform root, TVisualizer visualizerPrefab)
            {
                this.visualizerPrefab = visualizerPrefab;
                poolRoot = new GameObject();
                poolRoot.name = typeof(TVisualizer).Name + "_pool";
                poolRoot.transform.parent = root;
                poolRoot.transform.localPosition = Vector3.zero;

                pool.Clear();
                // Pre-fills the pool with ten instances, each created and then parked without a
                // reset.
                for(int i = 0; i < 10; i++)
                {
                    CreateNewVisualizer();
                }
            }

            private TVisualizer CreateNewVisualizer()
            {
                var instance = (TVisualizer)Instantiate(visualizerPrefab);
                instance.Create();

                // The reset is skipped because a freshly created instance holds no data yet.
                ReleaseVisuals(instance, false);
                return instance;
            }

            public TVisualizer GetPersistentVisuals(TData item)
            {
                TVisualizer visuals;
                // On a miss it takes a pooled instance, records it under the item and initializes
                // it. On a hit it returns the existing instance without initializing it again.
                if(!visualsCollection.TryGetValue(item, out visuals))
                {
                    visuals = CreateVisualsInstance();
                    visualsCollection[item] = visuals;
                    InitializeVisuals(visuals, item);
                }

                return visuals;
            }

            private TVisualizer CreateVisualsInstance()
            {
                // When the queue is empty the pool grows by one; CreateNewVisualizer enqueues the
                // new instance, so the Dequeue below receives it.
                if(pool.Count <= 0)
                {
                    CreateNewVisualizer();
                }

                var visual = pool.Dequeue();
                usedVisualisers.Add(visual);

                return visual;
            }

            public TVisualizer GetVisuals(TData item)
            {
                var visual = CreateVisualsInstance();
                InitializeVisuals(visual, item);

                return visual;
            }

            public void InitializeVisuals(TVisualizer visuals, TData item)
            {
                visuals.Initialize(item);

                var visualsTransform = visuals.transform;
                // The instance stays parented under the pool object, so this zeroes its position
                // relative to that object; callers place it afterwards. It is activated before
                // Display runs.
                visualsTransform.localPosition = Vector3.zero;

                visuals.gameObject.SetActive(true);
                visuals.Display();
            }

            public void ReleasePersistentVisuals(TData item)
            {
                TVisualizer visualizer;
                if(!visualsCollection.TryGetValue(item, out visualizer))
                {
                    return;
                }

                ReleaseVisuals(visualizer);
            }

            public void ReleaseVisuals(TVisualizer visualizer, bool reset = true)
            {
                if(visualizer == null)
                {
                    return;
                }

                if(usedVisualisers.Contains(visualizer))
                {
                    usedVisualisers.Remove(visualizer);
                }

                // The entry is removed using visualizer.Item as the key, so Item must still be the
                // data the visual was stored under.
                if(visualsCollection.ContainsValue(visualizer))
                {
                    visualsCollection.Remove(visualizer.Item);
                }

                if(reset)
                {
                    visualizer.Reset();
                }

                visualizer.Release();

                var visualizerTransform = visualizer.transform;

                // worldPositionStays is false, so the instance takes on the pool object's space
                // directly.
                visualizerTransform.SetParent(poolRoot.transform, false);
                visualizerTransform.localPosition = Vector3.zero;

                visualizer.gameObject.SetActive(false);

                // This check keeps an instance that is released twice from entering the queue
                // twice.
                if(!pool.Contains(visualizer))
                {
                    pool.Enqueue(visualizer);
                }
            }

            public void ReleaseAllVisuals()
            {
                // The loop runs backwards because ReleaseVisuals removes entries from
                // usedVisualisers during the loop.
                for(int i = usedVisualisers.Count - 1; i >= 0; i--)
                {
                    ReleaseVisuals(usedVisualisers[i]);
                }

                // Keys are copied because ReleasePersistentVisuals changes the dictionary. This
                // loop catches any mapped visual that the first loop left behind.
                var keys = visualsCollection.Keys.ToList();
                for(int i = keys.Count - 1; i >= 0; i--)
                {
                    ReleasePersistentVisuals(keys[i]);
                }
            }

            /// <summary>
            /// Destroys the GameObjects of mapped visuals and empties the map; the queue and the
            /// used list are left as they are.
            /// </summary>
            public void Clear()
            {
                foreach (TVisualizer child in visualsCollection.Values)
                {
                    // Unity's overloaded equality treats a destroyed object as null, which is what
                    // sends already destroyed visuals to the log branch.
                    if(child != null)
                    {
                        Destroy(child.gameObject);
                    } else
                    {
                        Debug.Log("Trying to destroy a visual that was already destroyed!");
                    }
                }

                visualsCollection.Clear();
            }
        }
    }
}
