/*
 * Mesh effect that recolors a UI graphic's vertices. Each vertex gets one of four colors by its
 * index, so a mesh of four-vertex quads gets a corner gradient on each quad. The color either
 * replaces or multiplies the existing vertex color. ToColorOrWhite parses an HTML color string and
 * falls back to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class VertexGradation : BaseMeshEffect
{
	/// <summary>
	/// Vertex情報に反映する色
	/// ロゴとかで使う, とりあえずGraphicをアタッチしたobjで動作確認
	/// </summary>
	[SerializeField]
	private bool IsMulColor; // 乗算するかどうか

	[SerializeField]
	private Color Vertex0Color = Color.white;

	[SerializeField]
	private Color Vertex1Color = Color.white;

	[SerializeField]
	private Color Vertex2Color = new Color32(162, 187, 191, 255);

	[SerializeField]
	private Color Vertex3Color = new Color32(162, 187, 191, 255);

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive() || vh.currentVertCount == 0)
		{
			return;
		}

		UIVertex vertex = new UIVertex();
		for (int i = 0; i < vh.currentVertCount; ++i)
		{
			vh.PopulateUIVertex(ref vertex, i);
			// Index mod 4 picks the color, so vertices 4 to 7 repeat the colors of 0 to 3.
			switch (i % 4)
			{
				case 0:
					vertex = SetColorVertex(vertex, Vertex0Color);
					break;
				case 1:
					vertex = SetColorVertex(vertex, Vertex1Color);
					break;
				case 2:
					vertex = SetColorVertex(vertex, Vertex2Color);
					break;
				case 3:
				default:
					vertex = SetColorVertex(vertex, Vertex3Color);
					break;
			}
			vh.SetUIVertex(vertex, i);
		}
	}

	/// <summary>
	/// UIVertx情報の色情報をセット
	/// </summary>
	private UIVertex SetColorVertex(UIVertex _v, Color _color)
	{
		if (IsMulColor)
		{
			// In multiply mode a white vertex ends up exactly the gradient color, and a half-gray
			// one ends up at half of it.
			_v.color = _v.color * _color;
		}
		else
		{
			_v.color = _color;
		}
		return _v;
	}

	public static Color ToColorOrWhite(string htmlString)
	{
		Color color;
		if (ColorUtility.TryParseHtmlString(htmlString, out color))
		{
			return color;
		}

		return Color.white;
	}
}
