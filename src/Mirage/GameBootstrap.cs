using System;
using System.Linq;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.TweakPanel;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Audio;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.GameActivities;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Obbetro;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Remote;
using Pelsara.SafeAreaPlugin;
using UnityEngine;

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
            Create<GameSceneActivationCheck>();
            MirageWindowsManager windows = Create<MirageWindowsManager>();
            windows.gameObject.AddComponent<Canvas>();
            CreateWindows(windows.transform);
        }

        private void Start()
        {
            SplashWindow.Show();
        }

        private T Create<T>() where T : Component
        {
            var owner = new GameObject(typeof(T).Name);
            owner.transform.SetParent(transform);
            T component = owner.AddComponent<T>();
            // The scene's serialized values of the object, where the game ships them.
            TextAsset values = UnityEngine.Resources.Load<TextAsset>("Scene/" + typeof(T).Name);
            if (values != null)
            {
                JsonUtility.FromJsonOverwrite(values.text, component);
            }
            return component;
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
                Type type = windowTypes.FirstOrDefault(t => t.Name == id.name || t.Name == id.name + "Window") ?? typeof(Window);
                var owner = new GameObject(id.name);
                owner.transform.SetParent(manager);
                if (type == typeof(CampaignStageWindow))
                {
                    owner.AddComponent<SetToSafeArea>();
                }
                ((Window)owner.AddComponent(type)).Setup(id, LayerOf(id.name));
            }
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
