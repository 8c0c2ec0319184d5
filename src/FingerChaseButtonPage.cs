using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

/// <summary>
/// ロードで画像を表示しタップでイベント発行します
/// </summary>
public class FingerChaseButtonPage : FingerChasePage {
    #region 表示テクスチャを指定します
    [SerializeField]
    Image m_image;
    [SerializeField]
    Button m_button;
    /// <summary>
    /// スプライトのアセットのフォルダパス
    /// </summary>
    [SerializeField]
    string m_assetFolder;
    [SerializeField]
    Text m_text;
    #endregion

    /// <summary>
    /// テクスチャデータのポインタ
    /// </summary>
    PageData m_pageData;

    /// <summary>
    /// データ取得とボタンイベント登録を行う
    /// </summary>
    /// <param name="data">typecast:PageData</param>
    /// <returns></returns>
    protected override IEnumerator Load(PageDataBase data) {
        // ボタンのイベントを一旦削除します
        m_button.onClick.RemoveAllListeners();

        // データベースにキャストを掛けます
        // 取得したSpriteはImageに張り付けます
        // ボタンにファンクション登録をします
        m_pageData = data as PageData;
        var assetBundle = AssetManager.Instance;
        
        // The sprite path is always "singleassets/" plus image_url. A missing asset leaves the
        // sprite null.
        m_image.sprite = assetBundle.GetAsset("singleassets/" + m_pageData.image_url, typeof(Sprite)) as Sprite;
        // When the sprite is missing, the text shows image_url instead. The image is shown
        // first, and only this failure path hides it.
        m_text.gameObject.SetActive(true);
        m_image.gameObject.SetActive(true);
        if(m_image.sprite == null) {
            m_text.text = m_pageData.image_url;
            m_image.gameObject.SetActive(false);
        }
        m_text.gameObject.SetActive(m_image.sprite == null);

        // The listeners were removed at the top of Load, so reloading a reused page does not stack
        // click handlers.
        m_button.onClick.AddListener(OnclickButton);

        yield return null;
    }

    /// <summary>
    /// タップ時処理
    /// </summary>
    void OnclickButton() {
        // SE再生
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL));
        // ボタンを押している間横に動かすとこの処理を行いません
        if ( ( GetMovedOffsetHorizon() * GetMovedOffsetHorizon() ) 
            > ( m_pageData.clickMargin * m_pageData.clickMargin ) ) {
            // The sound has already played even when the tap is rejected here. Comparing squares
            // ignores the sign: margin 10 and offset -12 give 144 > 100, so the tap is dropped.
            return;
        }
        // データベースにイベントが登録されていれば（主にナンバーデータ）登録されているイベントを呼びます
        if(m_pageData.callback != null) {
            // The callback receives the page's id, not its data or object index.
            m_pageData.callback(m_pageData.id);
        }
    }
    
    /// <summary>
    /// テクスチャを表示するための変数を取りまとめます
    /// </summary>
    public class PageData : PageDataBase {

        /// <summary>
        /// 画像のパスを取得します
        /// </summary>
        public string image_url;
        /// <summary>
        /// 指マージン
        /// </summary>
        public float clickMargin;
        /// <summary>
        /// 押された時にコールバックに渡す値
        /// </summary>
        public int id;
        /// <summary>
        /// 処理をさせたいイベントをここに登録します
        /// </summary>
        public Action<int> callback;
    }
}
