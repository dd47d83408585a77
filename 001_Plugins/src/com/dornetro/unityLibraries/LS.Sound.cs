/*
 * Plays one background track and sound effects on five channels, all as AudioSources on one
 * created object, and applies a saved on/off setting as mute. Initialize must run before any other
 * method, because every method uses the sources it creates.
 */
using UnityEngine;

namespace com.dornetro.unityLibraries {
	public static partial class LS {
		//BGM1つと効果音チャンネル0～4
		public static class Sound {
			private const string ENABLE_KEY = "LS_SoundEnable";
			private static AudioSource bgm;
			private static AudioSource[] se;
			private static float bgmVolume = 1f;
			private static float bgmClipVolume = 1f;

			public static void Initialize() {
				GameObject soundObject = new GameObject("LS_Sound");
				bgm = soundObject.AddComponent<AudioSource>();
				se = new AudioSource[5];
				for (int i = 0; i < se.Length; i++) {
					se[i] = soundObject.AddComponent<AudioSource>();
				}
				// Applies the saved setting at start; a missing setting counts as enabled.
				ApplyMute();
			}

			public static void SetBGMVolume(float volume) {
				bgmVolume = volume;
				// The effective volume is the clip volume times this master volume: 0.5 and 0.8
				// give 0.4.
				bgm.volume = bgmClipVolume * bgmVolume;
			}

			//同じ曲が鳴っていればそのまま
			public static void PlayBGM(string path, bool loop, float volume) {
				AudioClip clip = Resources.Load<AudioClip>(path);
				// Only the clip name is compared. If the same track is requested while it plays,
				// it keeps playing and the new loop and volume arguments are ignored.
				if (bgm.isPlaying && bgm.clip.name == clip.name) {
					return;
				}
				bgm.clip = clip;
				bgm.loop = loop;
				bgmClipVolume = volume;
				bgm.volume = bgmClipVolume * bgmVolume;
				bgm.Play();
			}

			public static void StopBGM() {
				bgm.Stop();
			}

			public static void PlaySE(string path, int channel, float volume) {
				// channel must be 0 to 4; any other value throws IndexOutOfRangeException.
				se[channel].clip = Resources.Load<AudioClip>(path);
				se[channel].volume = volume;
				se[channel].Play();
			}

			public static void StopSE(int channel) {
				se[channel].Stop();
			}

			public static bool IsPlayingSE(int channel) {
				return se[channel].isPlaying;
			}

			//refreshOnlyでなければ音のON/OFFを切り替えて保存し、ボタンの画像を合わせる
			public static void SoundEnableToggle(GameObject button, string onSpriteName, string offSpriteName, bool refreshOnly) {
				if (!refreshOnly) {
					// Writes the flipped value, then mutes or unmutes every source to match.
					PlayerPrefs.SetInt(ENABLE_KEY, IsEnabled() ? 0 : 1);
					ApplyMute();
				}
				button.GetComponent<UISprite>().spriteName = IsEnabled() ? onSpriteName : offSpriteName;
			}

			private static bool IsEnabled() {
				return PlayerPrefs.GetInt(ENABLE_KEY, 1) == 1;
			}

			private static void ApplyMute() {
				bgm.mute = !IsEnabled();
				foreach (AudioSource source in se) {
					source.mute = !IsEnabled();
				}
			}
		}
	}
}
