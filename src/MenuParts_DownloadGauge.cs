/*
 * Draws download progress as a bar and as percent and count labels. Callers set max and now, and
 * Update calls SetData every frame, which redraws only when either value differs from the one last
 * drawn. Setup zeroes both counts and sets the remembered values to -1, which forces SetData to
 * draw the empty state at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_DownloadGauge : MonoBehaviour
{
	[SerializeField]
	private Image	m_gauge		= null;

	[SerializeField]
	private Text	m_percent	= null;
	[SerializeField]
	private Text	m_count		= null;

	private int		m_maxLoad	= 0;

	/// <summary>
	/// 前回値の最大数
	/// </summary>
	private int		m_maxLoadPrev = -1;

	/// <summary>
	/// ロード数
	/// </summary>
	private int		m_nowLoadPrev = 0;
	private int		m_nowLoad	= 0;

	/// <summary>
	/// 最大数を設定/取得
	/// </summary>
	public int max
	{
		get { return m_maxLoad; }
		set { m_maxLoad = value; }
	}

	/// <summary>
	/// 取得済数を設定/取得
	/// </summary>
	public int now
	{
		get { return m_nowLoad; }
		set { m_nowLoad = value; }
	}

	/// <summary>
	/// ゲージの最小サイズ
	/// </summary>
	[SerializeField]
	private float m_gaugeSizeMin = 20;

	/// <summary>
	/// ゲージの最大サイズ
	/// </summary>
	[SerializeField]
	private float m_gaugeSizeMax = 600;

	#region 初期化

	/// <summary>
	/// 初期化
	/// </summary>
	public void Setup()
	{
		m_maxLoad = 0;
		m_maxLoadPrev = -1;

		m_nowLoad = 0;
		m_nowLoadPrev = -1;

		SetData();
	}

	#endregion 初期化

	#region 更新

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		SetData();
	}

	/// <summary>
	/// 表示を更新
	/// </summary>
	private void SetData()
	{
		if (m_maxLoad != m_maxLoadPrev || m_nowLoad != m_nowLoadPrev)
		{
			//表示するダウンロード率を算出
			float	percent	= (m_maxLoad > 0) ? (float)m_nowLoad / (float)m_maxLoad : 0;

			Vector2	size	= m_gauge.rectTransform.sizeDelta;

			float	sizeX	= Mathf.Lerp(0, m_gaugeSizeMax, percent);
			// With the defaults 20 and 600, this branch covers percents below 20/600, about 3.3%.
			// The bar keeps width 20, and a left-origin horizontal fill shows the progress
			// instead; for example, 1% gives fillAmount Lerp(0, 20, 0.01) = 0.2.
			if (sizeX < m_gaugeSizeMin)
			{
				m_gauge.type		= Image.Type.Filled;		//Filled
				m_gauge.fillMethod	= Image.FillMethod.Horizontal;		//Horizontal 横に伸びる
				m_gauge.fillOrigin	= (int)Image.OriginHorizontal.Left;	//Left 左から
				m_gauge.fillAmount	= Mathf.Lerp(0, m_gaugeSizeMin, percent);		//表示率

				size.x				= m_gaugeSizeMin;
			}
			else
			{
				m_gauge.type		= Image.Type.Sliced;
				size.x				= Mathf.Lerp(0, m_gaugeSizeMax, percent);
			}

			m_gauge.rectTransform.sizeDelta = size;

			// The int cast truncates, so 2 of 3 gives 66.67, shown as 66％.
			m_percent.text	= (int)Mathf.Lerp(0, 100, percent) + "％";
			m_count.text	= "(" + m_nowLoad + "/" + m_maxLoad + ")";

			m_maxLoadPrev	= m_maxLoad;
			m_nowLoadPrev	= m_nowLoad;
		}
	}

	#endregion 更新
}
