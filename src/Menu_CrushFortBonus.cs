/*
 * Shows the fort and camp bonus popup. Setup opens the popup and starts one coroutine that first
 * reveals a clear marker for each crushed fort and each crushed camp, playing a sound for each. It
 * then creates reward icons from the stored crush-fort bonus data and plays their Get animation
 * one after another. The help and close buttons are bound only after both steps finish. The close
 * button runs the end callback and then closes the popup.
 */
using System.Collections;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Sound;
using UnityEngine;
using Scramble.Game.Common;
using Scramble.Game.Result;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Util;

/// <summary>
/// 要塞・陣ボーナス受け取りシーン
/// </summary>
public class Menu_CrushFortBonus : MonoBehaviour
{
	/// <summary>ポップアップアニメ</summary>
    [SerializeField] 
    private PopupAnim m_popupAnim;

    /// <summary>
    /// 要塞クリアで立つフラグ
    /// 前から順に配列に入れる
    /// </summary>
	[SerializeField]
	private GameObject[] m_fortClearObjs;

    /// <summary>
    /// キャンプクリアで立つフラグ
    /// 前から順に配列に入れる
    /// </summary>
	[SerializeField]
	private GameObject[] m_campClearObjs;

	/// <summary>
	/// 報酬アイコンを配置するアンカー
	/// </summary>
	[SerializeField]
	private Transform m_anchor;

	/// <summary>
	/// 報酬アイコンのプレハブ
	/// </summary>
	[SerializeField]
	private MenuParts_ResultItemIcon m_itemIcon;

	/// <summary>
	/// ヘルプボタン
	/// </summary>
	[SerializeField]
	private MenuParts_ButtonSwitch m_helpBtn;

    /// <summary>
    /// 閉じるボタン
    /// </summary>
	[SerializeField]
	private MenuParts_ButtonSwitch m_closeBtn;

    /// <summary>
    /// ヘルプのタイトル
    /// </summary>
	[SerializeField]
	private string m_helpTitleStr;

    /// <summary>
    /// ヘルプの説明
    /// </summary>
	[SerializeField][Multiline(10)]
	private string m_helpDescriptionStr;

    /// <summary>
    /// 終了時コールバック
    /// </summary>
	private System.Action m_endCallback;


    /// <summary>
    /// 報酬が開く間隔
    /// </summary>
	[SerializeField]
	[Header("報酬が開く間隔(秒)")]
    private float m_openWaitTimeSeconds = 0.5f;

    /// <summary>
    /// セットアップ
    /// </summary>
	public void Setup(int crushCampCount, int crushFortCount, System.Action endCallback)
	{
		// Stored for the close button. It is invoked only from OnClickCloseButton, which is bound
		// at the end of Flow.
		m_endCallback = endCallback;

		m_popupAnim.Open(null);

		// The sequence runs as a coroutine on this object, so it stops if the object is disabled
		// or destroyed before it ends.
		StartCoroutine(Flow(crushCampCount, crushFortCount));
	}

	/// <summary>
	/// フロー
	/// </summary>
    private IEnumerator Flow(int crushCampCount, int crushFortCount)
	{
        yield return ClearObjectFlow(crushCampCount, crushFortCount);

        yield return RewardFlow();

        // This class binds its button handlers only here, once the markers and rewards have
        // finished animating.
        m_helpBtn.SetOnListener(OnClickHelpButton);
        m_closeBtn.SetOnListener(OnClickCloseButton);
	}


	/// <summary>
	/// ClearObjectFlow処理
	/// </summary>
    private IEnumerator ClearObjectFlow(int crushCampCount, int crushFortCount)
    {
		yield return new WaitForSeconds(0.5f);

        // The clear sound resource is looked up once and reused for every marker in both loops.
        var res = SoundNameList.GetResource(SoundNameList.SE.RESULT_CROWN_CLEAR);
		// 要塞
		for( int i=0; i<m_fortClearObjs.Length; ++i )
		{
			// Markers are filled from index 0. With 3 markers and crushFortCount 2, markers 0 and
			// 1 show and marker 2 is hidden. A count above the array length lights every marker,
			// and the surplus is ignored.
			var isClear = ( i < crushFortCount );

			m_fortClearObjs[ i ].SetActive( isClear );

			if( isClear )
			{
				// Only shown markers add a wait. After the initial 0.5 s, two cleared forts and
				// one cleared camp give three clear sounds, 0.4 s apart.
				yield return new WaitForSeconds( 0.4f );
		        SoundSystem.instance.Play(res); 
			}
		}

		// 陣地
		for( int i=0; i<m_campClearObjs.Length; ++i )
		{
			// Camp markers use the same rule and start only after every fort marker has been
			// processed.
			var isClear = ( i < crushCampCount );

			m_campClearObjs[ i ].SetActive( isClear );

			if( isClear )
			{
				yield return new WaitForSeconds( 0.4f );
		        SoundSystem.instance.Play(res); 
			}
		}
	}

	/// <summary>
	/// RewardFlow処理
	/// </summary>
	private IEnumerator RewardFlow()
	{
		// The rewards come from the cached crush-fort bonus data, not from Setup's counts, so that
		// data must already be stored before this runs.
		var crushFortData = ResultCrushFortBonusData.GetData();

		var rewardDatas = crushFortData.rewards;
		var rewards = CreateRewards( rewardDatas );

		yield return new WaitForSeconds( 0.3f );

		foreach( var reward in rewards )
        {
			// Each icon waits m_openWaitTimeSeconds before it opens. With the default 0.5 s and
			// three rewards, the last Get trigger fires about 1.5 s after the 0.3 s pause, plus
			// any wait in the loop below.
			yield return new WaitForSeconds(m_openWaitTimeSeconds);

			// Holds the Get trigger until the icon's GameObject reports active. Until then the
			// flow stays here and the buttons are not bound.
			while(!reward.gameObject.GetActive() )
            {
				yield return null;
            }
            reward.animator.SetTrigger( "Get" );
		}
	}

	/// <summary>
	/// 報酬オブジェクトを作成する
	/// </summary>
	/// <param name="datas">サーバーから受け取った報酬情報</param>
	/// <returns>報酬オブジェクトリスト</returns>
	private MenuParts_ResultItemIcon[] CreateRewards( TreasureBoxData[] datas )
	{
		var list = new System.Collections.Generic.List< MenuParts_ResultItemIcon >();

        foreach (var data in datas)
        {
			// Each reward gets its own clone of the icon prefab, parented under m_anchor in data
			// order. An empty array yields no icons, and RewardFlow ends right after its pause.
			var go = GameObject.Instantiate(m_itemIcon.gameObject);
			var icon = go.GetComponent< MenuParts_ResultItemIcon >();
			list.Add( icon );

            UGUIUtil.BindTransform( m_anchor, go.transform );

            icon.Setup(data, false);
        }

		return list.ToArray();
	}

    /// <summary>
    /// ヘルプボタンが押された時の処理
    /// </summary>
    private void OnClickHelpButton()
	{
        // The dialog's return action only closes that dialog. The title is set afterwards on the
        // returned instance.
        var dialog = Menu_CommonDialog.CreateInstance.Setup_Return(m_helpDescriptionStr, (obj) => obj.CloseSelf()) as Menu_CommonDialog;
        dialog.SetTitle(m_helpTitleStr);
    }

    /// <summary>
    /// 閉じるボタンを押したときの処理
    /// </summary>
    private void OnClickCloseButton()
	{
        // The end callback runs before the close animation starts.
        m_endCallback();
        m_popupAnim.Close(null);
    }
}
