/*
 * Cross-fades the scene background between textures chosen by a Background value, driving both a
 * skybox copy and an overlay material copy. Each request is queued. Playing one copies the current
 * texture into the blend slots, swaps in the new texture and tweens a "_Blend" float from 1 to 0
 * over 0.3 seconds. The tween's completion starts the next queued item, so rapid changes play in
 * order instead of overlapping. Start must run before any request plays, because it creates the
 * skybox copy that PlayItem writes to.
 */
using DG.Tweening;
using Pelsara.Framework.Attributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage.Camera
{
    public class BackgroundController : MonoBehaviour
    {
        /// <summary>
        /// Read by casting a Background value to int, so the array order must follow the enum
        /// order.
        /// </summary>
        [EnumAsIndex(typeof(Background))]
        [SerializeField]
        private Texture[] backgrounds;

        [SerializeField]
        private Material originalOverlay;

        private Material overlay;
        private Background activeBackground;
        private Material skybox;
        private Queue<Background> animationQueue = new Queue<Background>();
        private bool isPlaying;

        /// <summary>
        /// Copies the serialized material on first access, so texture and float changes affect only
        /// this instance and not the shared asset.
        /// </summary>
        public Material Overlay
        {
            get
            {
                if (overlay == null)
                {
                    overlay = new Material(originalOverlay);
                }

                return overlay;
            }
        }

        private void Start()
        {
            // Edits go to a copy, not to the project's skybox material. The activeSceneChanged
            // handler puts the copy back, because a scene change can replace
            // RenderSettings.skybox.
            skybox = new Material(RenderSettings.skybox);
            RenderSettings.skybox = skybox;

            // Unless SetBackground ran earlier, activeBackground still holds the enum's default
            // value here.
            Overlay.SetTexture("_Overlay", backgrounds[(int)activeBackground]);
            skybox.mainTexture = backgrounds[(int)activeBackground];

            SceneManager.activeSceneChanged += (scene, toscene) => { RenderSettings.skybox = skybox; };
        }

        public void SetBackground(Background background)
        {
            activeBackground = background;
            AddToQueue(background);
        }

        /// <summary>
        /// A layout not listed in the switch leaves activeBackground unchanged, so the previous
        /// background is queued again.
        /// </summary>
        public void SetBackground(Client.Board.BoardLayout boardLayout)
        {
            switch (boardLayout)
            {
                case Client.Board.BoardLayout.Neutral_4x5:
                    activeBackground = Background.StageNeutral;
                    break;
                case Client.Board.BoardLayout.Preserve_4x5:
                    activeBackground = Background.StagePreserve;
                    break;
                case Client.Board.BoardLayout.Swarm_4x5:
                    activeBackground = Background.StageRush;
                    break;
                case Client.Board.BoardLayout.Besiege_4x5:
                    activeBackground = Background.StageBesiege;
                    break;
                case Client.Board.BoardLayout.Counter_4x5:
                    activeBackground = Background.StageFlood;
                    break;
                case Client.Board.BoardLayout.Dragon_4x5:
                    activeBackground = Background.StageDragon;
                    break;
            }

            AddToQueue(activeBackground);
        }
        
        /// <summary>
        /// Starts playback only when nothing is playing. Otherwise the running tween's OnComplete
        /// drains the queue.
        /// </summary>
        private void AddToQueue(Background background)
        {
            animationQueue.Enqueue(background);

            if(!isPlaying)
            {
                PlayQueue();
            }
        }

        /// <summary>
        /// Runs after each finished tween. Clearing isPlaying when the queue is empty lets the next
        /// AddToQueue start playback again.
        /// </summary>
        private void PlayQueue()
        {
            if(animationQueue.Count == 0)
            {
                isPlaying = false;
                return;
            }

            isPlaying = true;
            PlayItem(animationQueue.Dequeue());
        }

        private void PlayItem(Background background)
        {
            Background nextBackground = background;

            activeBackground = nextBackground;
            // The outgoing texture is stored in the blend slots before the main texture is
            // replaced, so the materials can mix the old and new textures.
            Overlay.SetTexture("_OverlayBlend", skybox.mainTexture);
            skybox.SetTexture("_MainTexBlend", skybox.mainTexture);

            Overlay.SetTexture("_Overlay", backgrounds[(int)nextBackground]);
            skybox.mainTexture = backgrounds[(int)nextBackground];

            // Both materials start at _Blend 1 and are tweened to 0 over 0.3 seconds. Only the
            // overlay tween's completion calls PlayQueue, so this relies on the two durations
            // matching.
            skybox.SetFloat("_Blend", 1);
            skybox.DOFloat(0, "_Blend", 0.3f);

            Overlay.SetFloat("_Blend", 1);
            Overlay.DOFloat(0, "_Blend", 0.3f).OnComplete(PlayQueue);
        }
    }
}
