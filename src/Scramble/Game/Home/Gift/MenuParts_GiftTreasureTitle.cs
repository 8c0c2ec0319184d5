using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.AB;
using Scramble.Game.Master;

namespace Scramble.Game.Home.Gift
{
  /// <summary>MenuParts_GiftTreasureTitle.</summary>
  public class MenuParts_GiftTreasureTitle : MonoBehaviour
  {
    #region SerializeField

    /// <summary>宝箱の物.</summary>
    [SerializeField]
    private Image m_image;

    /// <summary>宝箱名.</summary>
    [SerializeField]
    private Text m_text;

    #endregion  // SerializeField

    #region Public Method

    /// <summary>Setup.</summary>
    /// <param name="data">宝箱情報データ.</param>
    public void Setup(TreasureBoxData data)
    {
      var treasureBox = TreasureBoxMasterData.GetWithId(data.master_id);

      // PNG名
      var assetmanager = AssetManager.Instance;
      m_image.sprite = assetmanager.GetAsset(
        "singleassets/" + treasureBox.image_path, typeof(Sprite)) as Sprite;

      // The caption is the chest's master name, as the image is the master's.
      m_text.text = treasureBox.name;
    }
    #endregion  // Public Method
  }
}
