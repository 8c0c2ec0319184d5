using Norberex.BaseSystem.Sound;
using UnityEngine;

public class SoundTestSceneStub : MonoBehaviour
{
  [SerializeField]
  private AudioClip m_clip;
  private bool m_needPlay = true;

  private void Start()
  {
  }

  /// <summary>
  /// m_needPlay makes this play the clip once, on the first frame, without looping.
  /// </summary>
  private void Update()
  {
    if (!this.m_needPlay)
      return;
    SoundResource res = new SoundResource("bgm", this.m_clip);
    res.isLoop = false;
    SoundSystem.instance.Play(res, new SoundSystem.OnSoundEndCallback(this.OnEnd), 0.0f);
    SoundSystem.instance.SetMasterVolume(100);
    this.m_needPlay = false;
  }

  private void OnEnd()
  {
  }
}
