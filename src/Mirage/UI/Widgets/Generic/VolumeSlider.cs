/*
 * Binds a slider to either the sound or the music volume of IMusicService. It reads the volume
 * when enabled, writes it back on each slider change and plays an optional confirm sound. AMBIENT
 * is accepted but neither reads nor writes a volume, so its slider starts at 0.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class VolumeSlider : MonoBehaviour
    {
        private enum VolumeType
        {
            SFX,
            MUSIC,
            AMBIENT
        }

        [SerializeField]
        private AudioGroup confirmGroup;

        [SerializeField]
        private Slider slider;

        [SerializeField]
        private VolumeType volumeType;

        private void Start()
        {
            // OnEnable runs before Start on the first enable, so the initial slider value is set
            // before this listener exists and does not write back or play the confirm sound.
            slider.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnEnable()
        {
            float currentVolume = 0f;
            switch (this.volumeType)
            {
                case VolumeType.SFX:
                    currentVolume = Service<IMusicService>.Instance.SoundVolume;
                    break;
                case VolumeType.MUSIC:
                    currentVolume = Service<IMusicService>.Instance.MusicVolume;
                    break;
                case VolumeType.AMBIENT:
                    break;
            }

            slider.value = currentVolume;
        }

        private void OnValueChanged(float value)
        {
            switch (volumeType)
            {
                case VolumeType.SFX:
                    Service<IMusicService>.Instance.SoundVolume = value;
                    break;
                case VolumeType.MUSIC:
                    Service<IMusicService>.Instance.MusicVolume = value;
                    break;
                case VolumeType.AMBIENT:
                    break;
            }

            if (confirmGroup != null)
            {
                // Plays a random clip from the confirm group on every value change, including each
                // step of a drag, when a group is assigned.
                confirmGroup.PlayRandom();
            }

        }

    }
}
