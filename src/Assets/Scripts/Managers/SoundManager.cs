/*
 * Plays short sounds on a fixed set of ChannelsCount AudioSource children made in Awake, plus one
 * looping source for music and one for ambience. PlaySFX takes the first channel not playing and
 * returns its index, which callers keep as a handle for StopSFX and for pitch and volume changes;
 * the same index can be handed out again once that sound ends. A channel's volume is the call's
 * volume times a user volume times the shared SFX and ambience level. Channels started with a
 * Transform follow its x each frame until they stop.
 */
using UnityEngine;

// MainCharacter's sounds: ids in SFXClipsArr that no other sound uses
public enum GameSounds
{
	LifeShoot = 7,
	LifeLand = 8,
	LifeHit0 = 9,
	LifeHit1 = 10,
	LifeJump = 11,
	LifeDoubleJump = 12,
	LifeHitHole = 13,
	LifeGodMode = 14,
	LifeDie = 17
}

public class SoundManager : MonoBehaviour
{
	public const int list_ClickInfoMenu = 3;
	public const int list_ClickBackMenu = 4;
	public const int list_Zipper = 18;

	private static SoundManager _reference = null;
	public static SoundManager Instance
	{
		get
		{
			return _reference;
		}
	}

	public int ChannelsCount = 16;
	public AudioClip[] SFXClipsArr;
	public AudioClip[] MusicClipsArr;
	// background ambience, by back scene id
	public AudioClip[] SENClipsArr;

	/// <summary>
	/// These arrays and the volume arrays below run in parallel, all indexed by channel.
	/// </summary>
	private AudioSource[] _channelsArr;
	private Transform[] _channelsTrArr;
	private Transform[] _followTrArr;
	private float[] _volumesArr;
	private float[] _userVolumesArr;
	private AudioSource _musicSource;
	private AudioSource _senSource;
	private float _sfxSenVolume;
	private float _musicVolume;

	private string _sfxSenVolumeString = "sfxSenVolume";
	private string _musicVolumeString = "musicVolume";

	public float SFX_SENVolume
	{
		get
		{
			return _sfxSenVolume;
		}
		set
		{
			_sfxSenVolume = value;
			PlayerPrefs.SetFloat(_sfxSenVolumeString, value);
			// Existing channels take the new level at once; the music source is not touched.
			for (int i = 0; i < _channelsArr.Length; i++)
			{
				updateVolume(i);
			}
			_senSource.volume = value;
		}
	}

	public float MusicVolume
	{
		get
		{
			return _musicVolume;
		}
		set
		{
			_musicVolume = value;
			PlayerPrefs.SetFloat(_musicVolumeString, value);
			_musicSource.volume = value;
		}
	}

	private void Awake()
	{
		_reference = this;
		// Both levels default to 1 when they were never saved.
		_sfxSenVolume = PlayerPrefs.GetFloat(_sfxSenVolumeString, 1f);
		_musicVolume = PlayerPrefs.GetFloat(_musicVolumeString, 1f);

		_channelsArr = new AudioSource[ChannelsCount];
		_channelsTrArr = new Transform[ChannelsCount];
		_followTrArr = new Transform[ChannelsCount];
		_volumesArr = new float[ChannelsCount];
		_userVolumesArr = new float[ChannelsCount];
		for (int i = 0; i < ChannelsCount; i++)
		{
			_channelsArr[i] = createSource("SFX" + i, false);
			_channelsTrArr[i] = _channelsArr[i].transform;
		}
		_musicSource = createSource("Music", true);
		_senSource = createSource("SEN", true);
	}

	private void Update()
	{
		// channels played for a Transform follow it while they play
		for (int i = 0; i < _followTrArr.Length; i++)
		{
			if (_followTrArr[i])
			{
				if (_channelsArr[i].isPlaying)
				{
					setChannelX(i, _followTrArr[i].position.x);
				}
				else
				{
					_followTrArr[i] = null;
				}
			}
		}
	}

	private AudioSource createSource(string name, bool loop)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		go.transform.localPosition = CoreManager.Vector3Zero;
		AudioSource source = go.AddComponent<AudioSource>();
		source.loop = loop;
		return source;
	}

	private void updateVolume(int index)
	{
		// For example, volume 0.5, user volume 1 and level 0.8 give 0.4.
		_channelsArr[index].volume = _volumesArr[index] * _userVolumesArr[index] * _sfxSenVolume;
	}

	private void setChannelX(int index, float x)
	{
		Vector3 pos = _channelsTrArr[index].position;
		pos.x = x;
		_channelsTrArr[index].position = pos;
	}

	// returns the channel index, -1 when nothing plays (silent, no clip or no free channel)
	public int PlaySFX(int id, float volume = 1f)
	{
		if (_sfxSenVolume <= 0f || volume <= 0f || id < 0 || id >= SFXClipsArr.Length || SFXClipsArr[id] == null)
		{
			return -1;
		}
		for (int i = 0; i < _channelsArr.Length; i++)
		{
			if (!_channelsArr[i].isPlaying)
			{
				// A free channel is reset in full (follow target, user volume, position and
				// pitch), so nothing carries over from its last sound.
				_followTrArr[i] = null;
				_volumesArr[i] = volume;
				_userVolumesArr[i] = 1f;
				updateVolume(i);
				_channelsTrArr[i].localPosition = CoreManager.Vector3Zero;
				_channelsArr[i].pitch = 1f;
				_channelsArr[i].clip = SFXClipsArr[id];
				_channelsArr[i].Play();
				return i;
			}
		}
		return -1;
	}

	public int PlaySFX(int id, float volume, float x)
	{
		int index = PlaySFX(id, volume);
		if (index >= 0)
		{
			setChannelX(index, x);
		}
		return index;
	}

	public int PlaySFX(int id, float volume, Transform follow)
	{
		// Starts at the follow target's current x, and Update moves it from then on.
		int index = PlaySFX(id, volume, follow.position.x);
		if (index >= 0)
		{
			_followTrArr[index] = follow;
		}
		return index;
	}

	/// <summary>
	/// A negative handle is ignored, and clearing the follow target stops Update from moving the
	/// channel.
	/// </summary>
	public void StopSFX(int index)
	{
		if (index < 0)
		{
			return;
		}
		_channelsArr[index].Stop();
		_followTrArr[index] = null;
	}

	public bool IsPlayingSFX(int index)
	{
		// A -1 from a failed PlaySFX reads as not playing.
		return index >= 0 && _channelsArr[index].isPlaying;
	}

	public void SetSFXPitch(int index, float pitch)
	{
		if (index >= 0)
		{
			_channelsArr[index].pitch = pitch;
		}
	}

	public void SetSFXUserVolume(int index, float volume)
	{
		if (index >= 0)
		{
			_userVolumesArr[index] = volume;
			updateVolume(index);
		}
	}

	public void PlayMusic(int id)
	{
		playLoop(_musicSource, MusicClipsArr, id, _musicVolume);
	}

	public void StopMusic()
	{
		_musicSource.Stop();
	}

	public void PlaySEN(int backSceneId)
	{
		playLoop(_senSource, SENClipsArr, backSceneId, _sfxSenVolume);
	}

	// music and ambience: one source each, a clip already playing goes on
	private void playLoop(AudioSource source, AudioClip[] clips, int id, float volume)
	{
		// With the level at 0 or the id out of range the call returns, and whatever the source is
		// playing goes on.
		if (volume <= 0f || id < 0 || id >= clips.Length)
		{
			return;
		}
		// Compared by clip, so calling again with the same id leaves the loop running without a
		// restart.
		if (source.isPlaying && source.clip == clips[id])
		{
			return;
		}
		source.clip = clips[id];
		source.volume = volume;
		source.Play();
	}

	public void StopSEN()
	{
		_senSource.Stop();
	}
}
