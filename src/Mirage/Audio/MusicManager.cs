/*
 * Plays background music and per-board ambient sound through the audio service. Tracks switch when
 * the game state machine enters the menu or gameplay state and when an environment finishes
 * loading, and ambient stops on game over. Music and sound-effect volume and mute settings are
 * kept in options storage and pushed to two exposed mixer parameters whenever they change. One
 * music context and one ambient context are tracked at a time, and starting a new one stops the
 * previous one.
 */
using Pelsara.Framework.Audio;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.StateMachine.Game;
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.UI.Windows.Options;

namespace Pelsara.Mirage.Audio
{
	public class MusicManager : MonoBehaviour, IMusicService, IOnRegister
	{
		private const string MUSIC_VOLUME_PARAMETER = "MusicVolume";
		private const string SFX_VOLUME_PARAMETER = "SFXVolume";

		ServiceReference<IAudioService> audioManager;
		ServiceReference<GameStateMachine> stateMachine;

		[Header("Master Mixer")]
		[SerializeField] AudioMixer audioMixer;

		[Header("Music AudioContexts")]
		[SerializeField] AudioContext mainMenuMusic;
		[SerializeField] AudioContext battleMusic;

		[Header("Ambient AudioContexts")]
		[SerializeField] [EnumAsIndex(typeof(BoardLayout))]AudioContext[] ambients;

		AudioPlayer musicPlayer = null;
		AudioContext currentMusic = null;

		AudioPlayer ambientPlayer = null;
		AudioContext currentAmbient = null;

		void IOnRegister.OnRegister()
		{
			stateMachine.Reference.GetState<MenuGameState>().OnEnterEvent += PlayMenuMusic;
			stateMachine.Reference.GetState<GameplayState>().OnEnterEvent += PlayGameMusic;

			EnvironmentLoader.onLoadedCallBack += PlaySceneAmbient;
			stateMachine.Reference.GetState<GameOverGameState>().OnEnterEvent += StopAmbient;

			// Mixer values are first applied one frame after registration, not during it.
			StartCoroutine(InitializeAudioMixerAfterFrameRoutine());
		}

		public bool IsMusicMuted
		{
			get
			{
				return DataStorage<OptionsDataKey>.GetData<bool>(OptionsDataKey.MusicMuted, false);
			}
			set
			{
				DataStorage<OptionsDataKey>.SetData<bool>(OptionsDataKey.MusicMuted, value);
				UpdateMusicVolume();
			}
		}

		public bool IsSoundMuted
		{
			get
			{
				return DataStorage<OptionsDataKey>.GetData<bool>(OptionsDataKey.SoundFXMuted, false);
			}
			set
			{
				DataStorage<OptionsDataKey>.SetData<bool>(OptionsDataKey.SoundFXMuted, value);
				UpdateSoundVolume();
			}
		}

		public float MusicVolume
		{
			get
			{
				return DataStorage<OptionsDataKey>.GetData<float>(OptionsDataKey.MusicVolume, 1f);
			}
			set
			{
				DataStorage<OptionsDataKey>.SetData<float>(OptionsDataKey.MusicVolume, value);
				UpdateMusicVolume();
			}
		}

		public float SoundVolume
		{
			get
			{
				return DataStorage<OptionsDataKey>.GetData<float>(OptionsDataKey.SoundFXVolume, 1f);
			}
			set
			{
				DataStorage<OptionsDataKey>.SetData<float>(OptionsDataKey.SoundFXVolume, value);
				UpdateSoundVolume();
			}
		}

		private void UpdateMusicVolume()
		{
			// When muted, 0 goes through the conversion in place of the stored volume, so the
			// saved volume is kept across a mute toggle.
			SetVolume(!IsMusicMuted ? MusicVolume : 0, MUSIC_VOLUME_PARAMETER);
		}

		private void UpdateSoundVolume()
		{
			SetVolume(!IsSoundMuted ? SoundVolume : 0, SFX_VOLUME_PARAMETER);
		}

		private IEnumerator InitializeAudioMixerAfterFrameRoutine()
		{
			yield return null;

			UpdateMusicVolume();
			UpdateSoundVolume();
		}

		public void PlayMusic(AudioContext context, double delay = 0f)
		{
			if (currentMusic != null)
			{
				// The previous track is stopped before it is replaced, so state changes never
				// layer two music contexts.
				audioManager.Reference.StopPlayingSound(currentMusic, true);
			}

			currentMusic = context;
			musicPlayer = audioManager.Reference.PlaySound(context);
		}

		public void PlaySceneAmbient(BoardLayout board)
		{
			// Boards outside the array or with an empty slot are ignored, and whatever ambient was
			// already playing continues.
			if ((int)board >= 0 && (int)board < ambients.Length && ambients[(int)board] != null)
				PlayAmbient(ambients[(int)board]);
		}

		public void PlayAmbient(AudioContext context, double delay = 0f)
		{
			if (currentAmbient != null)
			{
				audioManager.Reference.StopPlayingSound(currentAmbient, true);
			}

			currentAmbient = context;
			ambientPlayer = audioManager.Reference.PlaySound(context);
		}

		public void StopAmbient()
		{
			if (currentAmbient != null)
			{
				audioManager.Reference.StopPlayingSound(currentAmbient, true);
			}

			ambientPlayer = null;
		}

		private void PlayMenuMusic()
		{
			PlayMusic(mainMenuMusic);
		}

		private void PlayGameMusic()
		{
			PlayMusic(battleMusic);
		}

		public void PauseMusic()
		{
			// musicPlayer is only set by PlayMusic, so pause and resume do nothing before the
			// first track or after StopMusic.
			if (musicPlayer != null)
			{
				musicPlayer.Pause();
			}
		}

		public void ResumeMusic()
		{
			if (musicPlayer != null)
			{
				musicPlayer.Resume();
			}
		}

		private void StopMusic()
		{
			if (currentMusic != null)
			{
				audioManager.Reference.StopPlayingSound(currentMusic, true);
			}

			musicPlayer = null;
		}

		private float GetVolumeDecibel(float factor)
		{
			// Computes -(1/80)^(1.25*factor - 1). Factor 0 gives -80, factor 0.8 gives -1, and
			// factor 1 gives about -0.33. This value is written to the mixer parameter as is.
			return -1 * Mathf.Pow(1f / Mathf.Abs(-80), factor * 1.25f - 1);
		}

		private void SetVolume(float volume, string parameterName)
		{
			audioMixer.SetFloat(parameterName, GetVolumeDecibel(volume));
		}
	}
}
