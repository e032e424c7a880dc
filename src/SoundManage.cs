/*
 * Singleton that plays looped background music and one-shot effects, chosen by enum from
 * inspector-filled lists, through two AudioSources and an AudioMixer whose exposed parameters set
 * the levels. Volumes are kept on a 0 to 100 scale and each property setter converts its value to
 * a decibel mixer parameter. SaveSoundPrefs and LoadSoundPrefs persist the three values in
 * PlayerPrefs, and loading reapplies them to the mixer through the setters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class SoundManage : MonoSingletonBase<SoundManage>
{
    /// <summary>
    /// 音乐类型
    /// </summary>
    public enum BgmTypeEnum
    {
        Normal,
        Boss,
    }

    /// <summary>
    /// 声音类型
    /// </summary>
    public enum SoundTypeEnum
    {
        Click,
        VictoryWeapon,
        FailedWeapon
    }
    [Serializable]
    public class BgmSound{
        [SerializeField] private BgmTypeEnum bgmType = default;
        [SerializeField] private AudioClip bgmSoundClip = default;
        public  BgmTypeEnum BgmType {
            get { return bgmType; }
            set { bgmType = value; }
        }
        public  AudioClip BgmSoundClip {
            get { return bgmSoundClip; }
            set { bgmSoundClip = value; }
        }
    }

    [Serializable]
    public class EffectSound
    {      
        [SerializeField] private SoundTypeEnum  soundType;
    
        [SerializeField] private AudioClip effectSoundClip;

        public AudioClip EffectSoundClip {
            get { return effectSoundClip; }
            set { effectSoundClip = value; }
        }

        public SoundTypeEnum SoundType {
            get { return soundType; }
            set { soundType = value; }
        }
    }
    public List<BgmSound> bgms;
    public List<EffectSound> effectSounds;
    public AudioSource audioSourceBGM;
    public AudioSource audioSourceEffect;
    public AudioMixer audioMixer;

    /// <summary>
    /// These start at 0, but the mixer is untouched until a property is assigned, for example by
    /// LoadSoundPrefs.
    /// </summary>
    private float bgmVolume = 0;
    private float masterVolume = 0;
    private float effectVolume = 0;

    public float BgmVolume {
        get { return bgmVolume; }
        set {
            bgmVolume = value;
        // The 0 to 100 scale maps linearly onto -40 to 0 dB: 100 gives 0 and 50 gives -20; at 2.5
        // or below the result is -39 or lower and is forced to -80.
        float bgmV = -40 * (100 - BgmVolume) / 100;
            if (bgmV <= -39)
            {
                bgmV = -80;
            }
            // 设置混音器中名为bgmVolume的参数值
            audioMixer.SetFloat("bgmVolume", bgmV);
        }
    }
    public float MasterVolume {
        get { return masterVolume; }
        set {
            masterVolume = value;
            // Same 0 to 100 decibel mapping as BgmVolume.
            float masterV = -40 * (100 - MasterVolume) / 100;
            if (masterV <= -39)
            {
                masterV = -80;
            }

            // 设置混音器中名为masterVolume的参数值
            audioMixer.SetFloat("masterVolume", masterV);
        }
    }
    public float EffectVolume {
        get { return effectVolume; }
        set {
            effectVolume = value;
            float effectV = -40 * (100 - EffectVolume) / 100;
            if (effectV <= -39)
            {
                effectV = -80;
            }
            // 设置混音器中名为effectVolume的参数值
            audioMixer.SetFloat("effectVolume", effectV);
        }
    }
    [SerializeField] private float minDistance;
    [SerializeField] private float maxDiatance;



    /// <summary>
    /// 游戏开始时候会自动调用Awake() 方法，并且只被调用一次
    /// </summary>
    private void Awake()
    {
        // Both sources stay at full volume, so level changes come only from the mixer parameters;
        // music starts here with the Normal track.
        audioSourceBGM.loop = true;
        audioSourceBGM.volume = 1;
        PlayBgm(BgmTypeEnum.Normal);

        audioSourceEffect.loop = false;
        audioSourceEffect.volume = 1;
    }







    /// <summary>
    /// 播放背景声音
    /// </summary>
    /// <param name="bgmType"></param>
    public void PlayBgm(BgmTypeEnum bgmType)
    {
        // Takes the first entry whose type matches; unlike PlayOnceSound, this expects a matching
        // entry to exist.
        BgmSound currBgmSound = bgms.Find(x => x.BgmType == bgmType );
        audioSourceBGM.clip = currBgmSound.BgmSoundClip;
        audioSourceBGM.Play();
    }
    /// <summary>
    /// 播放一次声音
    /// </summary>
    /// <param name="_soundType"></param>
    public void PlayOnceSound(SoundTypeEnum _soundType)
    {
        // An effect type with no entry in effectSounds plays nothing; PlayOneShot lets effects
        // overlap on one source.
        EffectSound currEffect = effectSounds.Find(x => x.SoundType == _soundType );
        if (currEffect!=null)
        {
            audioSourceEffect.PlayOneShot(currEffect.EffectSoundClip);
        }
    }
    public void SaveSoundPrefs()
    {
        // These keys must match the ones read in LoadSoundPrefs.
        PlayerPrefs.SetFloat("MasterSound", MasterVolume);
        PlayerPrefs.SetFloat("BgmSound", BgmVolume);
        PlayerPrefs.SetFloat("EffectSound", EffectVolume);
    }
    public void LoadSoundPrefs()
    {
        // A missing key reads as 100, the settings' default, so the first launch is not silent.
        MasterVolume = PlayerPrefs.GetFloat("MasterSound", 100);
        BgmVolume = PlayerPrefs.GetFloat("BgmSound", 100);
        EffectVolume = PlayerPrefs.GetFloat("EffectSound", 100);
    }
}
