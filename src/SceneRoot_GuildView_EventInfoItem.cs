using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// ギルドイベント情報表示アイテムビュー.
/// </summary>
public class SceneRoot_GuildView_EventInfoItem : MonoBehaviour
{
    /// <summary>残り時間を表示するテキスト.</summary>
    public Text text_leftTime;

    /// <summary>時計の画像.</summary>
    public Image img_clockImg;
}
