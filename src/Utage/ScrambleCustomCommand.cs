/*
 * Plugs game-specific behavior into Utage. ScrambleCustomCommand registers CreateCustomCommand
 * with the parser at boot. The parser then passes each command id to it, and it builds the
 * matching custom command, leaving command untouched for ids it does not know.
 * ScrambleLoadPathChanger hooks the asset lookup in Awake and swaps in an AssetFileScramble for
 * texture files whose graphic info has file type "3DPrefab" or "3D".
 */
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble;

namespace Utage
{
  /// <summary>
  /// カードゲーム用のカスタムコマンド定義クラス
  /// </summary>
  public class ScrambleCustomCommand : AdvCustomCommandManager
  {
    public override void OnBootInit()
    {
      //カスタムコマンドをインスタンス生成する際に呼ばれるデリゲート
      AdvCommandParser.OnCreateCustomCommandFromID += CreateCustomCommand;//コールバック設定
    }

    /// <summary>
    /// Does nothing, so the callback registered in OnBootInit stays attached.
    /// </summary>
    public override void OnClear()
    {
    }

    /// <summary>
    /// IDを元にカスタムコマンドからインスタンス生成
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="row">コマンドのデータ文字列</param>
    /// <param name="dataManager">シナリオデータ管理クラス</param>
    /// <param name="command">生成したカスタムコマンド</param>
    public void CreateCustomCommand(string id, StringGridRow row, AdvSettingDataManager dataManager, ref AdvCommand command)
    {
      // Ids must match exactly, case included. "CharacterColor" builds
      // AdvCommandCharacterColorLight, and unknown ids fall through unchanged.
      switch (id)
      {
        case "Face":
          command = new AdvCommandFace(row);
          break;
        case "Motion":
          command = new AdvCommandMotion(row);
          break;
        case "CharacterOn":
          command = new AdvCommandCharacterOn(row, dataManager);
          break;
        case "CharacterOn2":
          command = new AdvCommandCharacterOn2(row, dataManager);
          break;
        case "EndDrama":
          command = new AdvCommandEndDrama(row);
          break;
        case "EnterCutin":
          command = new AdvCommandEnterCutin(row, dataManager);
          break;
        case "ExitCutin":
          command = new AdvCommandExitCutin(row, dataManager);
          break;
        case "CutinTrigger":
          command = new AdvCommandCutinTrigger(row, dataManager);
          break;
        case "CharacterColor":
          command = new AdvCommandCharacterColorLight(row);
          break;
        case "BgColor":
          command = new AdvCommandBgColor(row);
          break;
        case "FindHideMessageWindow":
          command = new AdvCommandFindHideMessageWindow(row);
          break;
        case "FindShowMessageWindow":
          command = new AdvCommandFindShowMessageWindow(row);
          break;
        case "GuiActiveCustom":
          command = new AdvCommandGuiActiveCustom(row);
          break;
        case "ImageEffect3D":
          command = new AdvCommandImageEffect3D(row, dataManager);
          break;
        case "ImageEffect3DOff":
          command = new AdvCommandImageEffect3DOff(row, dataManager);
          break;
        case "CRIMovie":
          command = new AdvCommandCRIMovie(row, dataManager);
          break;
      }
    }
  }

  /// <summary>
  /// LoadPathを決めるクラス
  /// </summary>
  [AddComponentMenu("Utage/ADV/Extra/ScrambleLoadPathChanger")]
  public class ScrambleLoadPathChanger : MonoBehaviour
  {
    void Awake()
    {
      // Registered in Awake, so this component must be awake before the assets it should affect
      // are looked up.
      AssetFileManager.GetCustomLoadManager().OnFindAsset += FindAsset;
    }

    void FindAsset(AssetFileManager mangager, AssetFileInfo fileInfo, IAssetFileSettingData settingData, ref AssetFileBase asset)
    {
      // Only a match writes asset; every other file keeps the asset the manager already chose.
      if (IsCharacterType(fileInfo, settingData))
      {
        asset = new AssetFileScramble(mangager, fileInfo, settingData);
      }
    }

    bool IsCharacterType(AssetFileInfo fileInfo, IAssetFileSettingData settingData)
    {
      // Both tests must pass: the file must be a texture, and its setting data must be an
      // AdvGraphicInfo. Any other setting type fails the "as" cast and returns false.
      if (fileInfo.FileType == AssetFileType.Texture)
      {
        var graphicInfo = settingData as AdvGraphicInfo;
        if (graphicInfo != null && (graphicInfo.FileType == "3DPrefab" || graphicInfo.FileType == "3D"))
        {
          return true;
        }
      }
      return false;
    }
  }
}
