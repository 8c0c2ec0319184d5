/*
 * Plays a unit's voice lines in turn from one button. Setup collects the non-empty voice ids from
 * the unit master and resets the position. Each press stops the voice still playing and plays the
 * next id, wrapping back to the first. The object hides itself when the unit has no voice ids.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVAVO;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Servant.UI;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Sound;
using Norberex.BaseSystem.Sound;

public class MenuParts_ServantStatusVoice : MonoBehaviour
{
    [SerializeField]
    private Button m_ListenModeButton;

    /// <summary>
    /// The voice currently playing; the end callback clears it so a finished voice is not stopped
    /// again.
    /// </summary>
    private SoundResource m_PlayingVoice;

    private List<string> m_VoiceList;

    private UnitMasterData m_NowUnitMasterData;

    private int m_PlayListIndex = 0;

    private void Start()
    {
        m_ListenModeButton.onClick.RemoveAllListeners();
        m_ListenModeButton.onClick.AddListener(PlayVoice);
    }

    /// <summary>
    /// ボイスをセットアップします
    /// </summary>
    /// <param name="masterData"></param>
    public void Setup(UnitMasterData masterData)
    {
        m_PlayListIndex = 0;
        RegisterVoiceList(masterData);
    }

    /// <summary>
    /// 選択解除したときにボイス系を掃除します。
    /// </summary>
    public void CloseVoiceSetting()
    {
        m_VoiceList.Clear();
    }


    /// <summary>
    /// ボイスの再生リストを登録する
    /// </summary>
    private void RegisterVoiceList(UnitMasterData unitMaster)
    {
        m_VoiceList = new List<string>();

        System.Type type = unitMaster.GetType();
        object data = unitMaster;
        // Reads the fields voice01_id to voice08_id by reflection, in order; if only voice01_id
        // and voice03_id are set, the list holds those two ids.
        for (var i = 0; i < 8; i++)
        {
            var key = "voice" + (i + 1).ToString("D2") + "_id";
            string id = (string)type.GetField(key).GetValue(data);
            if (!string.IsNullOrEmpty(id))
            {
                m_VoiceList.Add(id);
            }
        }

        // The object is shown first and hidden again when no id was found.
        this.gameObject.SetActive(true);
        if (m_VoiceList.Count <= 0)
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ボイスの再生リストからボイスを再生
    /// </summary>
    private void PlayVoice()
    {
        // When the index passes the end it wraps to 0; with two ids, presses play the first, the
        // second, then the first again.
        if (m_VoiceList.Count <= m_PlayListIndex)
        {
            m_PlayListIndex = 0;
        }

        PlayVoice(m_VoiceList[m_PlayListIndex]);
        m_PlayListIndex++;
    }

    /// <summary>
    /// ボイスを再生
    /// </summary>
    private void PlayVoice(string voiceId)
    {
        if (m_PlayingVoice != null)
        {
            // A voice still playing is stopped before the next one is fetched, so two voices from
            // this panel do not overlap.
            SoundSystem.instance.Stop(m_PlayingVoice, true, 0f);
        }
        m_PlayingVoice = SoundPool.instance.GetResource(voiceId, "voice", "singleassets");

        SoundSystem.instance.Play(m_PlayingVoice, EndPlayVoice);
    }


    private void EndPlayVoice()
    {
        m_PlayingVoice = null;
    }
}
