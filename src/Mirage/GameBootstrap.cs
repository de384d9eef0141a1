using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.TweakPanel;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Deeplink;
using Pelsara.Mirage.Fabric;
using Pelsara.Mirage.GameActivities;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Mirage.UI.Windows.Options;
using Pelsara.Obbetro;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Remote;
using Pelsara.SafeAreaPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage
{
    /// <summary>
    /// The content of the game's first scene: registers each service under the interface the game
    /// reads it by, creates the scene objects and the window manager with one window per WindowID,
    /// then shows the splash, which runs the login flow.
    /// </summary>
    public class GameBootstrap : MonoBehaviour
    {
        private void Awake()
        {
            var localization = Create<StormboundLocalizationService>();
            Service<StormboundLocalizationService>.Register(localization);
            Service<ILocalizationService>.Register(localization);
            var remote = new RemoteService(PangaeaSettings.ResourceLoadSettings());
            Service<IRemoteService>.Register(remote);
            Service<IPangaeaClient>.Register(new PangaeaClient(remote));
            Service<IObbetroClient>.Register(Create<ObbetroMessageClient>());
            Service<IAudioService>.Register(new AudioService());
            Service<IMusicService>.Register(Create<MusicManager>());
            Service<ITweakPanelService>.Register(new TweakPanelService());
            Service<ICardConfigManager>.Register(new RemoteCardConfigManager());
            Service<ICardCollectionManager>.Register(new RemoteCardCollectionManager());
            Service<IDeckManager>.Register(new RemoteDeckManager());
            Service<IResourceService>.Register(new RemoteResourceService());
            Service<IShopService>.Register(new RemoteShopService());
            Service<IRankingService>.Register(new RankingService());
            Service<IStoreService>.Register(new UnityIAPStoreService());
            Service<IGameActivitiesProvider>.Register(new EditorGameActivitiesProvider());
            Service<IRewardedVideoManager>.Register(new RewardedVideoManager());
            Service<IGameService>.Register(new RemoteGameService());
            Service<IGrid>.Register(new SquareGrid { Scale = Vector3.one });
            Service<BackgroundController>.Register(Create<BackgroundController>());
            Create<AbilityEffectsService>();
            Create<AnimateCardOnGrid>();
            Create<VisualsManager>();
            Create<GameSceneActivationCheck>();
            Create<BackButtonController>();
            Service<DeeplinkService>.Register(Create<DeeplinkService>());
            Service<Friends.FriendsService>.Register(new Friends.FriendsService());
            Create<AnalyticsReporter>();
            Create<CrossPromotionManager>();
            Create<CrashlyticsManager>();
            if (Debug.isDebugBuild)
            {
                Create<TweakPanelView>();
            }
            // The tiles and the grid's side are set as a match starts, before its arena loads.
            Create<TileVisualsController>();
            Create<GridTransformController>();
            // The arena's camera, above the board's middle looking down, for what points at tiles (the
            // grid sits one column to the side).
            Create<CameraObject>().transform.SetPositionAndRotation(new Vector3(2.5f, 10f, 2f), Quaternion.Euler(90f, 0f, 0f));
            MirageWindowsManager windows = Create<MirageWindowsManager>();
            windows.gameObject.AddComponent<Canvas>();
            CreateWindows(windows.transform);
            FillContent();
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void Start()
        {
            SplashWindow.Show();
        }

        private T Create<T>() where T : Component
        {
            var owner = new GameObject(typeof(T).Name);
            owner.transform.SetParent(transform);
            return owner.AddComponent<T>();
        }

        /// <summary>
        /// One child per WindowID, carrying the Window class of the same name (or the name with
        /// "Window" added), else a plain Window; layers follow the window's kind.
        /// </summary>
        private static void CreateWindows(Transform manager)
        {
            Type[] windowTypes = typeof(GameBootstrap).Assembly.GetTypes().Where(t => typeof(Window).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
            foreach (WindowID id in WindowIDs.Values)
            {
                Type type = windowTypes.FirstOrDefault(t => t.Name == id.name || t.Name == id.name + "Window") ?? (id.name == "GameplayOptionsWindow" ? typeof(OptionsWindow) : typeof(Window));
                var owner = new GameObject(id.name);
                owner.transform.SetParent(manager);
                if (type == typeof(CampaignStageWindow))
                {
                    owner.AddComponent<SetToSafeArea>();
                }
                ((Window)owner.AddComponent(type)).Setup(id, LayerOf(id.name));
            }
        }

        /// <summary>
        /// Scene content that placeholders cannot give. Each object takes the values of
        /// Resources/Scene/&lt;its class or a base class&gt;.json; then Resources/Scene/Content.json
        /// gives per "Owner.field" (Owner: a class, or a window's name) its items: strings, asset
        /// paths (loaded as the class the file is named after), or the classes of the objects it
        /// references ("Owner." alone: children only; a Resources path: the classes the prefab
        /// there carries). A prefab field gets blank prefabs carrying them, whose objects take content
        /// too; another field gets children of the owner (inactive unless "active"), which take the
        /// owner's references of the same name (a game class's: else the owner itself, or its one
        /// reference of that class); either takes the values of Scene/Prefabs/&lt;name&gt;.json. An
        /// array gets one element per item. A sub-prefab field is not a prefab field; an arena's
        /// root (see OnSceneLoaded) is the Owner "Board".
        /// </summary>
        private void FillContent()
        {
            ContentEntry[] entries = Entries();
            foreach (ContentEntry prefab in entries.Where(e => e.field.Contains("/")))
            {
                Carry(UnityEngine.Resources.Load<GameObject>(prefab.field), prefab.items).ToList().ForEach(component => SetValues(component, "Scene/" + prefab.field));
            }
            FillContent(gameObject, entries);
        }

        private static ContentEntry[] Entries()
        {
            return JsonUtility.FromJson<SceneContent>(UnityEngine.Resources.Load<TextAsset>("Scene/Content").text).entries;
        }

        /// <summary>
        /// Fills the root's objects and the prefabs they make; the root itself goes by its name.
        /// </summary>
        private static void FillContent(GameObject root, ContentEntry[] entries)
        {
            int before = prefabs.Count;
            var done = new HashSet<Component>();
            Component[] owners;
            while ((owners = root.GetComponentsInChildren<Component>(true).Concat(prefabs.Skip(before).SelectMany(p => p.GetComponentsInChildren<Component>(true))).Where(done.Add).ToArray()).Length > 0)
            {
                foreach (Component owner in owners)
                {
                    for (Type type = owner.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                    {
                        SetValues(owner, "Scene/" + type.Name);
                    }
                    // A window goes by its WindowID's name, as plain windows share one class.
                    string key = owner is Window || owner == root.transform ? owner.name : owner.GetType().Name;
                    FillContent(owner, key, entries.Where(e => e.field.StartsWith(key + ".")));
                }
            }
        }

        private static readonly List<GameObject> prefabs = new List<GameObject>();

        private readonly Dictionary<int, GameObject> boards = new Dictionary<int, GameObject>();

        /// <summary>
        /// The content of an arena (a scene by build index loaded on top, see EnvironmentLoader): a
        /// root "Board" filled like the first scene's, before the scene's loaded callbacks.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Additive && scene.buildIndex > 0)
            {
                var board = new GameObject("Board");
                // Awake once all of it is there, as a scene's objects wake.
                board.SetActive(false);
                boards[scene.buildIndex] = board;
                FillContent(board, Entries());
                board.SetActive(true);
            }
        }

        /// <summary>
        /// The arena's content goes with its scene, which EnvironmentLoader unloads by build index.
        /// </summary>
        private void OnSceneUnloaded(Scene scene)
        {
            if (boards.TryGetValue(scene.buildIndex, out GameObject board))
            {
                boards.Remove(scene.buildIndex);
                Destroy(board);
            }
        }

        private static void FillContent(Component owner, string key, IEnumerable<ContentEntry> entries)
        {
            foreach (ContentEntry entry in entries)
            {
                FieldInfo field = FieldOf(owner.GetType(), entry.field.Substring(key.Length + 1));
                Type type = field == null ? typeof(Component) : field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                Array made = Array.CreateInstance(type, entry.items.Length);
                for (int i = 0; i < made.Length; i++)
                {
                    string item = entry.items[i];
                    made.SetValue(type == typeof(string) ? item : typeof(ScriptableObject).IsAssignableFrom(type) ? UnityEngine.Resources.Load(item, TypeNamed(item.Split('/').Last())) : Make(owner, item, type, field != null && field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && !type.Name.EndsWith("SubPrefab", StringComparison.Ordinal), entry.active), i);
                }
                // An object the scene starts inactive (a panel that its code shows when asked for).
                if (entry.inactive)
                {
                    made.OfType<Component>().ToList().ForEach(component => component.gameObject.SetActive(false));
                }
                if (field != null)
                {
                    Replace(owner, field, field.FieldType.IsArray ? made : made.GetValue(0));
                }
            }
        }

        /// <summary>
        /// The object of an item "Name=Class+Class" (the name defaults to the first class; "Child/Name"
        /// puts it under the owner's child; the owner's own name is the owner's object).
        /// </summary>
        private static object Make(Component owner, string item, Type fieldType, bool prefab, bool active)
        {
            string[] names = item.Split('=').Last().Split('+');
            string name = item.Split('=')[0].Split('+')[0];
            GameObject made = prefab ? UnityEngine.Resources.Load<GameObject>("Prefabs/" + name) : name == owner.name ? owner.gameObject : owner.transform.Find(name)?.gameObject;
            if (made == null)
            {
                made = new GameObject(name.Split('/').Last());
                made.SetActive(active);
                made.transform.SetParent(name.Contains("/") ? owner.transform.Find(name.Substring(0, name.LastIndexOf('/'))) : owner.transform, false);
            }
            Component[] components = Carry(made, names);
            // An object's own values: Scene/Prefabs/<its name>.
            components.ToList().ForEach(component => SetValues(component, "Scene/Prefabs/" + name));
            if (prefab)
            {
                prefabs.Add(made);
            }
            for (Type t = components[0].GetType(); !prefab && t.IsSubclassOf(typeof(MonoBehaviour)); t = t.BaseType)
            {
                foreach (FieldInfo shared in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    FieldInfo own = FieldOf(owner.GetType(), shared.Name);
                    bool game = shared.FieldType.Assembly == typeof(GameBootstrap).Assembly;
                    object found = own != null && own.FieldType == shared.FieldType ? own.GetValue(owner) : !game ? null : shared.FieldType.IsInstanceOfType(owner) ? owner : OnlyFieldOf(owner.GetType(), shared.FieldType)?.GetValue(owner);
                    if (found is UnityEngine.Object value && value)
                    {
                        Replace(components[0], shared, value);
                    }
                }
            }
            return fieldType == typeof(GameObject) ? made : (object)components[0];
        }

        private static Component[] Carry(GameObject owner, IEnumerable<string> classNames)
        {
            return classNames.Select(TypeNamed).Select(type => owner.GetComponent(type) ?? owner.AddComponent(type)).ToArray();
        }

        private static void SetValues(Component component, string path)
        {
            TextAsset values = UnityEngine.Resources.Load<TextAsset>(path);
            if (values != null)
            {
                JsonUtility.FromJsonOverwrite(values.text, component);
            }
        }

        private static Type TypeNamed(string name)
        {
            return new[] { typeof(GameBootstrap).Assembly, typeof(Component).Assembly }.SelectMany(a => a.GetTypes()).First(t => t.Name == name);
        }

        /// <summary>
        /// Sets the field, destroying at once the blank placeholder child it held (so that no window
        /// takes it up).
        /// </summary>
        private static void Replace(Component owner, FieldInfo field, object value)
        {
            if (field.GetValue(owner) is Component placeholder && placeholder && placeholder.transform.parent == owner.transform && !ReferenceEquals(placeholder, value))
            {
                DestroyImmediate(placeholder.gameObject);
            }
            field.SetValue(owner, value);
        }

        private static FieldInfo OnlyFieldOf(Type type, Type fieldType)
        {
            FieldInfo[] typed = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Where(f => f.FieldType == fieldType).ToArray();
            return typed.Length == 1 ? typed[0] : null;
        }

        private static FieldInfo FieldOf(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }

        [Serializable]
        private class SceneContent
        {
            public ContentEntry[] entries = null;
        }

        [Serializable]
        private class ContentEntry
        {
            public string field = null;
            public string[] items = null;
            public bool active = false;
            public bool inactive = false;
        }

        private static WindowLayer LayerOf(string window)
        {
            if (new[] { "Status", "Tutorial", "Cursor", "DonkeyKong" }.Any(window.StartsWith))
            {
                return WindowLayers.GetEnumItemByName("Overlay");
            }
            bool popup = window.Contains("Popup") || new[] { "UpdateMessage", "AdBlocker", "AccountSelection" }.Any(window.StartsWith);
            return popup ? WindowLayers.GetEnumItemByName("Popup") : null;
        }
    }
}
