using Norberex.BaseSystem.Sound;
using UnityEngine;

public class SoundTestSceneStub : MonoBehaviour
{
  [SerializeField]
  private AudioClip m_clip;
  private bool m_flag = true;

  private void Start()
  {
  }

  /// <summary>
  /// m_flag makes this play the clip once, on the first frame, without looping.
  /// </summary>
  private void Update()
  {
    if (!this.m_flag)
      return;
    SoundResource res = new SoundResource("bgm", this.m_clip);
    res.isLoop = false;
    SoundSystem.instance.Play(res, new SoundSystem.OnSoundEndCallback(this.OnEnd), 0.0f);
    SoundSystem.instance.SetMasterVolume(100);
    this.m_flag = false;
  }

  private void OnEnd()
  {
  }
}
