/*
 * Describes one cut-in for the in-game queue: which screen area it uses, the movie path to play,
 * optional wave numbers, a sound effect for when it ends, a start delay and a priority. Requests
 * are built through the static factories, which fill the private fields in object initializers
 * because most fields have no setters. After creation only playSEID, delayTime and the public
 * m_cutinType field can be changed.
 */
using UnityEngine;
using PRIVAVO;
using Scramble.Game.Sound;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
[Il2CppSetOption(Option.NullChecks, false)]
public class CutinRequest {

    // カットインの優先度
    public const int DEFAULT = 0;               // 通常カットイン以下
    /// <summary>
    /// The priority constants rise in this order: DEFAULT 0, TOWER_AWAKE 10, CUTIN_PRIORITY_HIGH
    /// 100, FORT_BREAK 120, CUTIN_CENTER 140.
    /// </summary>
    public const int TOWER_AWAKE = 10;          // 塔を破壊した時のカットイン
    public const int CUTIN_PRIORITY_HIGH = 100;  //スペル詠唱の優先度  // 元のロードスペルと同じ数値
    public const int FORT_BREAK = 120;          // 決戦場ブレイク
    public const int CUTIN_CENTER = 140;		// 中央席に表示されるカットイン

    // members
    private int m_priority;
    /// <summary>
    /// Public field, so callers can set it directly; a new request starts as OTHER, not NONE.
    /// </summary>
    public CutinType m_cutinType = CutinType.OTHER;

    // liveのカットインの場合、どんなパスを使えばいいかを入れておく
    SoundNameList.SE m_playSEID = SoundNameList.SE.INVALIDATE_SE_ID;
    /// <summary>
    /// BOTTOM is only the default for a request built without a factory; each factory overwrites
    /// it.
    /// </summary>
    CutinAreaType m_area = CutinAreaType.BOTTOM;
    string m_liveBackCutinPath = null;
    string m_liveScreenCutinPath = null;
    string m_liveFrontCutinPath = null;
    string m_liveTopCutinPath = null;
    string m_centerCutinPath = null;
    string m_text = null;
    int m_waveLeft = 0;
    int m_waveRight = 0;
    bool m_textAnimPlayerSide = false;
	float m_delayTime = 0.0f; //バトルオーバー時に、早押しが終わるまでディレイを入れる

    // プロパティ
    public int priority { get { return m_priority; } }

    /// <summary>
    /// 演出が終わった時に再生するSEを指定する
    /// </summary>
    public SoundNameList.SE playSEID
    {
        get{ return m_playSEID;}
        set{ m_playSEID = value;}
    }
	/// <summary>
	/// カットインを表示する位置
	/// </summary>
	public CutinAreaType cutinAreaType
	{
		get{return m_area;}
	}

    /// <summary>
    /// 背景カットインのパス
    /// </summary>
    public string liveBackPath
	{
		get{return m_liveBackCutinPath;}
	}
    /// <summary>
    /// 画面中心のカットインのパス
    /// </summary>
    public string liveScreenPath
	{
		get{return m_liveScreenCutinPath;}
	}
    /// <summary>
    /// 前面側カットインのパス
    /// </summary>
    public string liveFrontPath
	{
		get{return m_liveFrontCutinPath;}
	}
    public string liveTopPath
    {
        get { return m_liveTopCutinPath; }
    }

	/// <summary>
	/// 中央に表示されるカットインのパス
	/// </summary>
	public string centerPath
	{
		get{return m_centerCutinPath;}
	}

    /// <summary>
    /// テキスト部分
    /// </summary>
    public string text
	{
		get{return m_text;}
	}

    /// <summary>
    /// Wave数
    /// </summary>
    public int waveLeft
	{
		get{return m_waveLeft;}
	}

	/// <summary>
	/// 表示するWave数
	/// </summary>
	public string waveLeftText
	{
        // Plain integer formatting, e.g. m_waveLeft 3 gives "3"; waveRightText works the same way.
        get{return m_waveLeft.ToString();}
	}

    /// <summary>
    /// Wave数
    /// </summary>
    public int waveRight
	{
		get{return m_waveRight;}
	}

	/// <summary>
	/// 表示するWave数
	/// </summary>
	public string waveRightText
	{
        get{return m_waveRight.ToString();}
	}

    /// <summary>
    /// モーションをプレイヤー側に設定するかどうかのフラグ
    /// </summary>
    public bool textAnimPlayerSide
	{
		get{return m_textAnimPlayerSide;}
	}

	/// <summary>
	/// カットインが発生するまでの時間
	/// </summary>
	public float delayTime
	{
        get{return m_delayTime;}
		set{m_delayTime = value;}
    }

    #region CreateParameter methods
	/// <summary>
	/// Sets area CENTER, stores the path in centerPath and uses priority CUTIN_CENTER.
	/// </summary>
	public static CutinRequest CreateCenterCutin(string path)
	{
		return new CutinRequest()
		{
			m_area = CutinAreaType.CENTER,
				m_centerCutinPath = path,
				 m_priority = CUTIN_CENTER
		};
	}
	/// <summary>
	/// Also stores the path in centerPath, not liveTopPath; only cutinAreaType tells a top request
	/// apart from a center or bottom one.
	/// </summary>
	public static CutinRequest CreateTopCutin(string path)
    {
        return new CutinRequest()
        {
			m_area = CutinAreaType.TOP,
            m_centerCutinPath = path,
				 m_priority = CUTIN_CENTER
		};
    }
	/// <summary>
	/// Same as the top factory apart from area BOTTOM.
	/// </summary>
	public static CutinRequest CreateBottomCutin(string path)
    {
        return new CutinRequest()
        {
			m_area = CutinAreaType.BOTTOM,
            m_centerCutinPath = path,
				 m_priority = CUTIN_CENTER
		};
    }
    /// <summary>
    /// Builds on CreateCenterCutin and adds the wave numbers, e.g. nowWave 2 and maxWave 5 give
    /// waveLeftText "2" and waveRightText "5". The priority stays CUTIN_CENTER.
    /// </summary>
    public static CutinRequest CreateWaveCutin(string path, int nowWave, int maxWave)
    {
		var request = CreateCenterCutin(path);
        request.m_waveLeft = nowWave;
        request.m_waveRight = maxWave;
        request.m_priority = CUTIN_CENTER;
        return request;
    }
    #endregion

    /// <summary>
    /// LIVE中のカットインのタイプ
    /// </summary>
    public enum CutinType
    {
        NONE,
        /// <summary>
        /// 決戦場カットイン
        /// </summary>
        FORT_BROKEN,
        /// <summary>
        /// その他
        /// </summary>
        OTHER,
    }

	/// <summary>
	/// カットインを表示する位置
	/// </summary>
	public enum CutinAreaType
	{
		CENTER,
		TOP,
		BOTTOM,
	}
}
};
