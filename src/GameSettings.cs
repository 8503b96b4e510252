/*
 * Keeps audio volumes, a run counter and a rating flag in PlayerPrefs, reached through one shared
 * instance made on first use. Each volume setter stores the value and then pushes it to every
 * VolumeControl in the scene with the matching type, so sounds already playing change at once.
 * Getters fall back to the defaults when no key is stored. Run-count and rating writes call Save
 * straight away, while volume writes are only flushed by a later Save call.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettings
{
  [NonSerialized]
  static GameSettings instance;
  
  string BGM_VOL_KEY = "BGM_VOL_KEY";
  string EFFECTS_VOL_KEY = "EFFECTS_VOL_KEY";
  string RUN_COUNT_KEY = "RUN_COUNT_KEY";
  string RATING_RECD_KEY = "RATING_RECD_KEY";
  float DEFAULT_BGM_VOL = 0.1f;
  float DEFAULT_EFFECTS_VOL = 1f;
  
  public static GameSettings Instance()
  {
    if (instance == null)
    {
      instance = new GameSettings();
    }
    return instance;
  }
  
  public virtual void SetBGMVolume(float volume)
  {
    PlayerPrefs.SetFloat(BGM_VOL_KEY, volume);
    UpdateBGMAudioSourceVolume(volume);
  }
  
  public virtual float GetBGMVolume()
  {
    return PlayerPrefs.GetFloat(BGM_VOL_KEY, DEFAULT_BGM_VOL);
  }
  
  public virtual void SetEffectsVolume(float volume)
  {
    PlayerPrefs.SetFloat(EFFECTS_VOL_KEY, volume);
    UpdateEffectsAudioSourceVolume(volume);
  }
  
  public virtual float GetEffectsVolume()
  {
    return PlayerPrefs.GetFloat(EFFECTS_VOL_KEY, DEFAULT_EFFECTS_VOL);
  }
  
  public virtual void SetDefaultBGMVolume()
  {
    SetBGMVolume(DEFAULT_BGM_VOL);
  }
  
  public virtual void SetDefaultEffectsVolume()
  {
    SetEffectsVolume(DEFAULT_EFFECTS_VOL);
  }
  
  public virtual int GetRunCount()
  {
    return PlayerPrefs.GetInt (RUN_COUNT_KEY, 0);
  }
  
  public virtual void IncrementRunCount()
  {
    // A missing key reads as 0, so the first call stores 1; a stored 3 becomes 4.
    PlayerPrefs.SetInt (RUN_COUNT_KEY, GetRunCount() + 1);
    Save();
  }
  
  public virtual bool IsRatingReceived()
  {
    // Any stored value above zero counts as received, so a missing key means false.
    int val = PlayerPrefs.GetInt (RATING_RECD_KEY, 0);
    bool status = false;
    if (val > 0)
    {
      status = true;
    }
    return status;
  }
  
  public virtual void SetRatingReceived()
  {
    PlayerPrefs.SetInt (RATING_RECD_KEY, 1);
    Save();
  }
  
  public virtual void Save()
  {
    PlayerPrefs.Save();
  }
  
  void UpdateBGMAudioSourceVolume(float bgmVolume)
  {
    // Only active VolumeControl objects are found, so inactive ones keep their old volume.
    foreach (VolumeControl volControl in UnityEngine.Object.FindObjectsOfType(typeof(VolumeControl)))
    {
      if(volControl.type == AudioPlayerType.BGM)
      {
        volControl.SetVolume(bgmVolume);
      }
    }
  }
  
  void UpdateEffectsAudioSourceVolume(float effectsVolume)
  {
    foreach (VolumeControl volControl in UnityEngine.Object.FindObjectsOfType(typeof(VolumeControl)))
    {
      if(volControl.type == AudioPlayerType.Effects)
      {
        volControl.SetVolume(effectsVolume);
      }
    }
  }
}
