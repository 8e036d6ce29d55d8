/*
 * Plays background music with a crossfade and short sound effects, with volumes read from
 * Document.Instance.UserSetting as whole numbers times 0.01. Play_BGM moves CurrentBG into PrevBG
 * and sets FadeLeft and FadeTime, and LateUpdate then shifts volume from PrevBG to CurrentBG until
 * FadeLeft runs out and PrevBG stops. An index of -1, or music that Util.Platform reports as
 * playing, fades the current track out instead of starting one. Focus and pause events replay
 * CurrentBGMIndex, and Play_BGM does nothing while IsPauseBGM is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Manager_Sound : MonoBehaviour
{
	public bool IsOff = false;

	public List<AudioSource> BGMs = new List<AudioSource>();
	public List<AudioSource> Effects = new List<AudioSource>();

	public AudioSource CurrentBG;
	public AudioSource PrevBG;
	public int CurrentBGMIndex = -1;
	
	/// <summary>
	/// FadeLeft is the seconds left in the crossfade and FadeTime its full length. LateUpdate mixes
	/// volumes only while FadeLeft is above zero.
	/// </summary>
	float FadeLeft = 0;
	float FadeTime = 0;

	public float Volume_BGM => Document.Instance.UserSetting.Volume_BGM * 0.01f;
	public float Volume_Effect => Document.Instance.UserSetting.Volume_Effect * 0.01f;

	public bool IsPauseBGM = false;

	public static Manager_Sound Instance { get { return m_this; } }
	static Manager_Sound m_this = null;


	/// <summary>
	/// Runs on gaining and on losing focus alike. Replaying the same index restarts a stopped
	/// track, or only resets its volume.
	/// </summary>
	void OnApplicationFocus(bool isFocus)
	{
		Play_BGM(CurrentBGMIndex);
	}
	void OnApplicationPause(bool isPause)
	{
		Play_BGM(CurrentBGMIndex);
	}

	public void Play_BGM(int nIndex)
	{
		Play_BGM(nIndex, 1f);
	}

	public void PauseBGM(bool isPause)
	{
		Debug.Log($"PauseBGM : {isPause}");
		IsPauseBGM = isPause;
		
		if (PrevBG != null)
		{
			PrevBG.Stop();
			PrevBG = null;
		}

		if (isPause)
		{
			// Pauses only a track that is playing with volume above zero. Resuming is delayed by
			// one second through Invoke.
			if ( CurrentBG != null && Volume_BGM > 0 && CurrentBG.isPlaying)
			{
				CurrentBG.Pause();
			}
		}
		else
		{
			if (CurrentBG != null)
			{
				Invoke("Invoke_ResumeBGM", 1f);
			}
		}
	}
	void Invoke_ResumeBGM()
	{
		Debug.Log("6");

		// Resumes only a track that is not already playing, and only while the music volume is
		// above zero.
		if ( CurrentBG != null && Volume_BGM > 0 && !CurrentBG.isPlaying )
		{
			Debug.Log("7");
			CurrentBG.UnPause();
		}
	}

	public void Play_BGM(int nIndex, float fadeTime)
	{
		if (IsPauseBGM)
			return;

        if (nIndex == -1 || Util.Platform.IsMusicPlaying())
        {
			// The index asked for is kept, so focus and pause bring back only that.
			CurrentBGMIndex = nIndex;
			// With a fade, the current track becomes PrevBG and fades out in LateUpdate while
			// nothing fades in. With no fade, the current track stops at once.
			if (fadeTime > 0)
			{
				if (PrevBG != null)
				{
					PrevBG.Stop();
				}

				PrevBG = CurrentBG;
				FadeTime = FadeLeft = fadeTime;
				CurrentBG = null;
			}
			else
			{
				if (CurrentBG != null)
				{
					CurrentBG.Stop();
					CurrentBG = null;
				}
			}
        }
        else
        {
			if (PrevBG != null)
			{
				PrevBG.volume = 0;
				PrevBG.Stop();
			}

			if (Volume_BGM <= 0 && CurrentBG != null)
			{
				CurrentBG.volume = 0;
			}

			// Asking for the track that is already current cancels any fade, restores its volume
			// and starts it if it has stopped.
			if (CurrentBG == BGMs[nIndex])
			{
				PrevBG = null;
				FadeTime = FadeLeft = 0;
				CurrentBG = BGMs[nIndex];
				CurrentBG.volume = Volume_BGM;

				if (!CurrentBG.isPlaying)
				{
					CurrentBG.Play();
				}

				return;
			}
			else
			{
				// The new track starts at volume 0 and LateUpdate raises it. For example, with
				// fadeTime 1 and a music volume of 1, after 0.25 s the mix is 0.75, so the old
				// track plays at 0.75 and the new one at 0.25.
				PrevBG = CurrentBG;
				FadeTime = FadeLeft = fadeTime;
				CurrentBG = BGMs[nIndex];
				CurrentBG.volume = 0;

				// With no fade time the switch is at once.
				if (fadeTime <= 0)
				{
					if (PrevBG != null)
					{
						PrevBG.Stop();
					}
					CurrentBG.volume = Volume_BGM;
				}
			}

			CurrentBG.Play();
			CurrentBGMIndex = nIndex;
        }
	}

	public void SetBGMVolume()
	{
		if (CurrentBG != null)
			CurrentBG.volume = Volume_BGM;
	}

	void Play_Effect_Delay(int effectIndex, float fDelay)
	{
		// A zero effect volume mutes the source instead of skipping the sound. The volume is read
		// again when the delay ends.
		if (Volume_Effect > 0) Effects[effectIndex].mute = false;
		else Effects[effectIndex].mute = true;

		if (effectIndex != -1)
			StartCoroutine(PlayDeleayed_Effect(effectIndex, fDelay));
	}
	IEnumerator PlayDeleayed_Effect(int effectIndex, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);

		Effects[effectIndex].volume = Volume_Effect;
		Effects[effectIndex].Play();
	}

	public void Play_Effect(eSound_Effect effect)
	{
		Play_Effect((int)effect);
	}
	public void Play_Effect_Delay(eSound_Effect effect, float fDelay)
	{
		Play_Effect_Delay((int)effect, fDelay);
	}

	void Play_Effect(int nEffectIndex)
	{
		if (IsOff) return;

		// IsOff or an effect volume of exactly zero skips the sound.
		if (Volume_Effect.Equals(0)) return;

		Effects[nEffectIndex].volume = Volume_Effect;
		Effects[nEffectIndex].Play();
	}

	public void StopSound(int effectIndex)
	{
		if (effectIndex != -1)
			Effects[effectIndex].Stop();
	}

	private void LateUpdate()
	{
		if (FadeLeft > 0)
		{
			FadeLeft -= Time.deltaTime;

			// Once FadeLeft drops below zero, PrevBG stops. On later frames FadeLeft is no longer
			// above zero, so volumes are left alone until the next Play_BGM.
			if (FadeLeft < 0)
			{
				if (PrevBG != null)
				{
					PrevBG.Stop();
				}

				PrevBG = null;
			}

			float mix = FadeLeft / FadeTime;

			if (PrevBG != null)
			{
				PrevBG.volume = mix * Volume_BGM;
			}
			if (CurrentBG != null)
			{
				CurrentBG.volume = (1f - mix) * Volume_BGM;
			}
		}
	}

	private void Awake()
	{
		// The first instance keeps the static reference, and later ones return without taking it.
		if (m_this != null)
			return;

		m_this = this;
	}
}
