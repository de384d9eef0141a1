/*
 * Keeps one achievement's progress in PlayerPrefs as JSON and reports it to the game activities
 * provider. On game-scene start, Initialize picks the platform's achievement ID, derives the save
 * key from it, and loads or resets the AchievementData. Save, which subclasses extend, writes the
 * JSON and reports progress whenever the app pauses into the background or quits.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Framework.External;
using Scripts.Utilities;
using Promises;
using Pelsara.Pangaea.Client.Authentication;

namespace Pelsara.Mirage.GameActivities {
    public class Achievement : MonoBehaviour, IOnGameSceneStart {
        [Serializable]
        struct AchievementIDReference {
            public string bundleIdentifier;
            public string iOSAchievementID;
            public string AndroidAchievementID;
        }

        [SerializeField] private AchievementIDReference[] achievementIDReference;
        public string SteamAchievementID;
        public string WebGlAchievementID;

        private string saveKey;

        /// <summary>
        /// Creates fresh data on first access if Initialize hasn't loaded any yet, so this getter
        /// never returns null.
        /// </summary>
        public AchievementData Data {
            get {
                if (data == null) {
                    ResetData();
                }

                return data;
            }
        }

        private AchievementData data;

        public void OnGameSceneStart() {
            Initialize();
        }

        public virtual void Initialize() {
            // The key depends on the platform's ID, so each platform keeps its own saved record.
            saveKey = "Achievement_" + GetAchievementID();

            LoadData();
        }

        private void LoadData() {
            var success = false;
            var json = PlayerPrefs.GetString(saveKey, string.Empty);
            if (!string.IsNullOrEmpty(json)) {
                success = JsonWrapper.FromJson<AchievementData>(json, ref data);
            }
            // A missing key and JSON that fails to parse both end in fresh data.
            if (data == null || success == false) {
                ResetData();
            }
        }

        private void ResetData() {
            data = new AchievementData(GetAchievementID());
        }

        private string GetAchievementID() {
            // Mac and Windows players use the Steam ID and WebGL uses its own ID. Every other
            // platform falls through to the bundle lookup.
            switch (Application.platform) {
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    return SteamAchievementID;
                case RuntimePlatform.WebGLPlayer:
                    return WebGlAchievementID;
                default:
                    break;
            }

            // The first entry whose bundleIdentifier equals the running app's identifier wins, and
            // Android or iOS then picks the field. With no match, or on any other platform, the
            // result is an empty string.
            for (int i = 0; i < achievementIDReference.Length; i++) {
                AchievementIDReference idReference = achievementIDReference[i];
                if (idReference.bundleIdentifier == Application.identifier) {
                    switch (Application.platform) {
                        case RuntimePlatform.Android:
                            return idReference.AndroidAchievementID;
                        case RuntimePlatform.IPhonePlayer:
                            return idReference.iOSAchievementID;
                        default:
                            break;
                    }
                }
            }

            return string.Empty;
        }

        void OnApplicationPause(bool isPaused) {
            if (isPaused) {
                Save();
            }
        }
        void OnApplicationQuit() {
            Save();
        }

        protected virtual void Save() {
            var json = JsonWrapper.ToJson(data, true);
            PlayerPrefs.SetString(saveKey, json);
            // The no-op callback only fills the parameter; saving does not wait for the report.
            data.ReportProgress(_ => { });
        }
    }
}
