/*
 * Provides a small interface for stepping through and playing sounds from one category. Start
 * attaches the three button handlers. Previous and next step the enum of the first enabled
 * category, checked in the order BGM, SE, then voice, and show the current member's name. Play
 * resolves that enum value to a SoundResource through SoundNameList and plays it through
 * SoundSystem. With no category flag set, all three buttons do nothing.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SoundTestManager : MonoBehaviour
{
  public Text m_SoundTitleText;
  public Button m_PrevButton;
  public Button m_NextButton;
  public Button m_PlayButton;
  public bool m_BGMPlay;
  public bool m_SePlay;
  public bool m_VoicePlay;
  private SoundNameList.BGM m_BgmList;
  private SoundNameList.VOICE m_VoiceList;
  /// <summary>
  /// The SE selection starts at START. The BGM and voice selections start at their enums' default
  /// value, 0.
  /// </summary>
  private SoundNameList.SE m_SeList = SoundNameList.SE.START;
  public string m_CategoryName;
  public AudioClip m_AudioClip;

  private void Start()
  {
    this.m_PrevButton.onClick.AddListener(new UnityAction(this.OnPrevButtonClick));
    this.m_NextButton.onClick.AddListener(new UnityAction(this.OnNextButtonClick));
    this.m_PlayButton.onClick.AddListener(new UnityAction(this.OnPlayButtonClick));
  }

  private void OnPrevButtonClick()
  {
    if (this.m_BGMPlay)
    {
      // The enum step is not bounded. Stepping past the first or last member gives an unnamed
      // value, and its ToString shows the number rather than a name.
      this.m_BgmList--;
      this.m_SoundTitleText.text = this.m_BgmList.ToString();
    }
    else if (this.m_SePlay)
    {
      this.m_SeList--;
      this.m_SoundTitleText.text = this.m_SeList.ToString();
    }
    else
    {
      if (!this.m_VoicePlay)
        return;
      this.m_VoiceList--;
      this.m_SoundTitleText.text = this.m_VoiceList.ToString();
    }
  }

  private void OnNextButtonClick()
  {
    if (this.m_BGMPlay)
    {
      this.m_BgmList++;
      this.m_SoundTitleText.text = this.m_BgmList.ToString();
    }
    else if (this.m_SePlay)
    {
      this.m_SeList++;
      this.m_SoundTitleText.text = this.m_SeList.ToString();
    }
    else
    {
      if (!this.m_VoicePlay)
        return;
      this.m_VoiceList++;
      this.m_SoundTitleText.text = this.m_VoiceList.ToString();
    }
  }

  private void OnPlayButtonClick()
  {
    if (this.m_BGMPlay)
    {
      SoundResource resource = SoundNameList.GetResource(this.m_BgmList);
      this.PlaySound(resource);
    }
    else if (this.m_SePlay)
    {
      SoundResource resource = SoundNameList.GetResource(this.m_SeList);
      this.PlaySound(resource);
    }
    else
    {
      if (!this.m_VoicePlay)
        return;
      SoundResource resource = SoundNameList.GetResource(this.m_VoiceList);
      this.PlaySound(resource);
    }
  }

  /// <summary>
  /// Passes OnEnd, an empty handler, as the end callback and sets the master volume to 100 every
  /// time a sound plays.
  /// </summary>
  private void PlaySound(SoundResource res)
  {
    SoundSystem.instance.Play(res, new SoundSystem.OnSoundEndCallback(this.OnEnd), 0.0f);
    res.isLoop = false;
    SoundSystem.instance.SetMasterVolume(100);
  }

  private void OnEnd()
  {
  }
}
