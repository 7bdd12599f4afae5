using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using EvriDor.PlayerBall;

namespace EvriDor.Managers
{
	public class SoundManager : WSingleton<SoundManager>
	{
		public enum AudioSourceType
		{
			BgMusic,
			SFX_Player,
			SFX_Grounds,
			SFX_Effects_1,
			SFX_Effects_2
		}

		public enum Clips
		{
			BgMusicMenu,
			BgMusicNormal,
			BgMusicStoryBeforeCombine,
			BgMusicStoryAfterCombine,
			CountDown3s,
			GameFailNormal,
			GameFailStory,
			GameWinNormal,
			GameWinStory,
			GroundBigSplit,
			GroundSmallSplit,
			PlayerJump,
			PropAcquiredUniversal,
			PropCombine
		}
		private ResourcesManager resManager;
		private DataManager dataManager;

		private Dictionary<string, List<AudioClip>> audioDict;
		private Dictionary<string, AudioSource> sourceDict;
		private string[] sourceTypeStrings;
		private GameObject sourcePrefab;

		public int pitchLevelAmount = 7;
		private float pitchPerLevel;
		private float basePitch;

		public SoundManager() { }

		public override void OnSingletonInit()
		{
			base.OnSingletonInit();
			Initialize();
		}

		private void Initialize()
		{
			resManager = ResourcesManager.Instance;
			dataManager = DataManager.Instance;
			LoadAudioClips();
			AddAudioSources();

			// Set ground SFX pitch.
			basePitch = sourceDict[AudioSourceType.SFX_Grounds.ToString()].pitch;
			pitchPerLevel = (3 - basePitch) / pitchLevelAmount; // Set the maximum multiple to be 3.
		}

		/// <summary>
		///  使用前使需要修改: Assets/Resources/Audios里的audio clip的名称. 
		///    
		///  Inside numbers have been reserved for crush sfx.
		/// </summary>
		private void LoadAudioClips()
		{
			audioDict = new Dictionary<string, List<AudioClip>>();
			AudioClip[] audioClips = resManager.GetAudioClips();

			string currentClipName = null;

			for (int i = 0; i < audioClips.Length; i++)
			{
				// Handle same name clips. (_number)
				if (audioClips[i].name.Contains("_"))
				{
					List<AudioClip> clips = new List<AudioClip>();
					string[] tempNames = audioClips[i].name.Split('_');
					currentClipName = tempNames[0]; // _number part excluded.

					while (i < audioClips.Length && audioClips[i].name.Split('_')[0] == currentClipName)
					{
						clips.Add(audioClips[i]);
						i++;
					}
					audioDict.Add(tempNames[0], clips);
					i--;    // Push back i since it's pushed up by while loop already.
				}
				else
				{
					List<AudioClip> clips = new List<AudioClip>();
					clips.Add(audioClips[i]);
					audioDict.Add(audioClips[i].name, clips);
				}
			}
		}

		/// <summary>
		///  使用前需要修改: Assets/Resources/Sources/AudioSource里的记忆体名称, AudioSourceType.cs. 
		/// </summary>
		private void AddAudioSources()
		{
			sourcePrefab = resManager.CreateGameObject("AudioSource_Default");
			sourceDict = new Dictionary<string, AudioSource>();
			sourceTypeStrings = System.Enum.GetNames(typeof(AudioSourceType));

			for (int i = 0; i < sourceTypeStrings.Length; i++)
			{
				GameObject source = GameObject.Instantiate(sourcePrefab);
				source.transform.SetParent(transform);
				source.name = sourceTypeStrings[i];
				sourceDict.Add(sourceTypeStrings[i], source.GetComponent<AudioSource>());
			}
		}

		/// <summary>
		/// Gets the default audio source volume based on its AudioSourceType.
		/// </summary>
		/// <returns>The default audio source volume.</returns>
		/// <param name="sourceType">Source type.</param>
		private float GetDefaultAudioSourceVolume(AudioSourceType sourceType)
		{
			if (sourceType == AudioSourceType.BgMusic)
			{
				return PlayerPrefs.GetFloat("SET_MUSIC");
			}
			else
			{
				return PlayerPrefs.GetFloat("SET_SOUND");
			}
		}

		/// <summary>
		/// Gets the length of the clip list.
		/// </summary>
		/// <returns>The audio source index.</returns>
		/// <param name="clipName">Clip name.</param>
		public int GetClipListLength(string clipName)
		{
			return audioDict[clipName].Count;
		}

		/// <summary>
		///  用clipName决定该路点的Audio Clip, 用sourceType决定该路点的Audio Source.
		///  Handle in-voice SFX only, the Bg audio source is probably not gonna change.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="clipName">Clip name.</param>
		/// <param name="isLoop">If set to <c>true</c> is loop.</param>
		public void PlaySfx(AudioSourceType sourceType, string clipName, bool isLoop)
		{
			AudioSource source = sourceDict[sourceType.ToString()];
			source.clip = audioDict[clipName][0];
			source.pitch = 1f;
			source.loop = isLoop;
			source.Play();
		}

		/// <summary>
		/// Plays the sfx with fading in effect.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="clipName">Clip name.</param>
		/// <param name="isLoop">If set to <c>true</c> is loop.</param>
		/// <param name="isFade">If set to <c>true</c> is fade.</param>
		public void PlaySfx(AudioSourceType sourceType, string clipName, bool isLoop, bool isFade)
		{
			StopAllCoroutines();
			AudioSource source = sourceDict[sourceType.ToString()];
			float originVolume = GetDefaultAudioSourceVolume(sourceType);
			if (isFade)
			{
				StartCoroutine(PlayFadeSfx(source, originVolume, clipName, isLoop));
			}
			else
			{
				source.volume = originVolume; // A fade stopped above may have left it partway.
				source.clip = audioDict[clipName][0];
				source.pitch = 1f;
				source.loop = isLoop;
				source.Play();
			}
		}

		/// <summary>
		/// Handle fading in/out clip change coroutine.
		/// </summary>
		/// <returns>The fade sfx.</returns>
		/// <param name="targetSource">Target source.</param>
		/// <param name="originVolume">Origin volume.</param>
		/// <param name="clipName">Clip name.</param>
		/// <param name="isLoop">If set to <c>true</c> is loop.</param>
		private IEnumerator PlayFadeSfx(AudioSource targetSource, float originVolume, string clipName, bool isLoop)
		{
			float fadeTime = 1; // Fade in & out time.
			float elaspedTime = 0;

			if (targetSource.isPlaying)
			{	// If the sound clip currently playing is not over, fade out this clip. (Otherwise transition abruptly.)
				while (elaspedTime < fadeTime)
				{	// Fading out progress.
					elaspedTime += Time.deltaTime;
					targetSource.volume = Mathf.Lerp(originVolume, 0, elaspedTime / fadeTime);

					yield return null;
				}
			}

			// Start the new sound clip.
			targetSource.clip = audioDict[clipName][0];
			targetSource.pitch = 1f;
			targetSource.loop = isLoop;
			targetSource.Play();

			// Reset elpasedTime.
			elaspedTime = 0;
			while (elaspedTime < fadeTime)
			{	// Fading in progress.
				elaspedTime += Time.deltaTime;

				targetSource.volume = Mathf.Lerp(0, originVolume, elaspedTime / fadeTime);
				yield return null;
			}
			targetSource.volume = originVolume;
		}

		/// <summary>
		///  用clipName和index决定该路点的Audio Clip, 用sourceType决定该路点的Audio Source.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="clipName">Clip name.</param>
		/// <param name="index">Index.</param>
		public void PlaySfx(AudioSourceType sourceType, string clipName, int index)
		{
			AudioSource source = sourceDict[sourceType.ToString()];
			if (index >= audioDict[clipName].Count)
			{
				index = audioDict[clipName].Count - 1;
				Debug.LogWarning("Input index for " + clipName + " List is out of range. Playing clip of the last index.");
			}
			source.clip = audioDict[clipName][index];
			source.pitch = 1f;
			source.Play();
		}

		/// <summary>
		/// Plays the sfx.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="clipName">Clip name.</param>
		/// <param name="index">Index.</param>
		/// <param name="pitch">Pitch.</param>
		public void PlaySfx(AudioSourceType sourceType, string clipName, int index, float pitch)
		{
			AudioSource source = sourceDict[sourceType.ToString()];
			if (index >= audioDict[clipName].Count)
			{
				index = audioDict[clipName].Count - 1;
				Debug.LogWarning("Input index for " + clipName + " List is out of range. Playing clip of the last index.");
			}
			source.clip = audioDict[clipName][index];
			source.pitch = pitch;
			source.Play();
		}

		/// <summary>
		/// 用sourceType决定该路点的Audio Source, 关闭音频源.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		public void StopSfx(AudioSourceType sourceType)
		{
			sourceDict[sourceType.ToString()].Stop();
		}

		/// <summary>
		/// 关闭所有路点的音频源.
		/// </summary>
		public void StopAllSfx()
		{
			for (int i = 0; i < sourceTypeStrings.Length; i++)
			{
				sourceDict[sourceTypeStrings[i]].Stop();
			}
		}

		/// <summary>
		/// 调节背景音乐音量.
		/// </summary>
		/// <param name="volume">Volume.</param>
		public void AdjustMusicVolume(float volume)
		{
			sourceDict[AudioSourceType.BgMusic.ToString()].volume = volume;
		}

		/// <summary>
		/// 启动SFX按钮的响应函数.
		/// </summary>
		/// <param name="volume">Volume.</param>
		public void AdjustSfxVolume(float volume)
		{
			for (int i = 0; i < sourceTypeStrings.Length; i++)
			{
				if (sourceTypeStrings[i] != AudioSourceType.BgMusic.ToString())
				{
					sourceDict[sourceTypeStrings[i]].volume = volume;
				}
			}
		}

		/// <summary>
		/// Adjust the audio source volume.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="volume">Volume.</param>
		public void AdjustAudioSourceVolume(AudioSourceType sourceType, float volume)
		{
			sourceDict[sourceType.ToString()].volume = volume;
		}

		/// <summary>
		/// 碰撞块SFX, 使用该方法来自动调节不同的音频. 
		/// </summary>
		public void PlayCrushSfx()
		{
			if (dataManager.CurrentComboBlockCount == 0)
			{   // 默认音效(音乐)
				PlaySfx(AudioSourceType.SFX_Grounds, Clips.GroundSmallSplit.ToString(), 0, basePitch);
			}
			else if (dataManager.CurrentComboBlockCount <= pitchLevelAmount)
			{   // 连击的时候
				PlaySfx(AudioSourceType.SFX_Grounds, Clips.GroundSmallSplit.ToString(), 0, sourceDict
				    [AudioSourceType.SFX_Grounds.ToString()].pitch + pitchPerLevel);
			}
			else
			{   // 连击达到极大值的时候.  
				PlaySfx(AudioSourceType.SFX_Grounds, Clips.GroundSmallSplit.ToString(), 0, sourceDict
				    [AudioSourceType.SFX_Grounds.ToString()].pitch);
			}
		}

	}

}
