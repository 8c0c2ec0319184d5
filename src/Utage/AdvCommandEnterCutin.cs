/*
 * Shows a cut-in character and plays its enter animation, with optional background, mask,
 * character and frame sprites. The constructor resolves each label to a graphic, registers it for
 * loading and keeps its file name as an asset tag. DoCommand fetches the sprites from the cache by
 * those tags, draws the cut-in on the given layer and, for a 3D prefab, sets up its CutinHandle
 * and starts DoEnter. When a wait type is given, Wait blocks until the enter callback fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
    /// <summary>
    /// カットイン進入コマンド。
    /// </summary>
    [AdvCommandInfo("EnterCutin", 1, 0, 7, 0, 7, 0, 7, 0, 8, 0, "カットインに進入")]
    public class AdvCommandEnterCutin : AdvCommand
    {
        /// <summary>
        /// カットインのCharaLabel
        /// </summary>
        string m_cutinLabel;
        AdvGraphicInfo m_cutinGraphicInfo;
        /// <summary>
        /// 背景AssetTag。
        /// </summary>
        string m_bgAssetTag;
        /// <summary>
        /// マスクAssetTag。
        /// </summary>
        string m_maskAssetTag;
        string m_layer;
        /// <summary>
        /// キャラAssetTag。
        /// </summary>
        string[] m_charaAssetTag;
        /// <summary>
        /// 額縁AssetTag。
        /// </summary>
        string m_frameAssetTag;
        bool m_isWait;

        bool m_isFinish;

        Sprite m_bgSprite;
        Sprite m_maskSprite;
        Sprite[] m_charaSpriteArray;
        Sprite m_frameSprite;

        /// <summary>
        /// Arg1 and Arg4 are required; Arg2, Arg3, Arg5 and Arg6 are optional. An empty optional
        /// cell leaves its tag empty (null for characters), so DoCommand skips that sprite.
        /// </summary>
        public AdvCommandEnterCutin(StringGridRow row, AdvSettingDataManager dataManager) : base(row)
        {
            // 1:カットインのLabel名
            m_cutinLabel = ParseCell<string>(AdvColumnName.Arg1);
            // The cut-in's graphics come from the character settings; the background, mask,
            // character and frame graphics come from the texture settings.
            AdvGraphicInfoList graphicInfoList = dataManager.CharacterSetting.GetCharacterData(m_cutinLabel).Graphic;
            AddLoadGraphic(graphicInfoList);

            // The main graphic is what DrawCharacter shows for the cut-in.
            m_cutinGraphicInfo = graphicInfoList.Main;
            // 2:背景のLabel名
            string buf = ParseCellOptional(AdvColumnName.Arg2, string.Empty);
            if(string.IsNullOrEmpty(buf))
            {
                m_bgAssetTag = string.Empty;
            }
            else
            {
                graphicInfoList = dataManager.TextureSetting.LabelToGraphic(buf);
                AddLoadGraphic(graphicInfoList);
                m_bgAssetTag = graphicInfoList.Main.FileName;
            }
            // 3:マスクのLabel名
            buf = ParseCellOptional(AdvColumnName.Arg3, string.Empty);
            if (string.IsNullOrEmpty(buf))
            {
                m_maskAssetTag = string.Empty;
            }
            else
            {
                graphicInfoList = dataManager.TextureSetting.LabelToGraphic(buf);
                AddLoadGraphic(graphicInfoList);
                m_maskAssetTag = graphicInfoList.Main.FileName;
            }
            // 4:前景にキャラを出すレイヤー名
            m_layer = ParseCell<string>(AdvColumnName.Arg4);
            // 5:キャラのLabel名。,で区切って複数指定可能。
            buf = ParseCellOptional(AdvColumnName.Arg5, string.Empty);
            if(string.IsNullOrEmpty(buf))
            {
                m_charaAssetTag = null;
            }
            else
            {
                // Arg5 is split on commas. For example, "a,b" gives two tags and a two-slot sprite
                // array, which DoCommand fills in the same order.
                string[] charaArray = buf.Split(',');
                m_charaAssetTag = new string[charaArray.Length];
                m_charaSpriteArray = new Sprite[charaArray.Length];
                for (int i = 0; i < charaArray.Length; ++i)
                {
                    graphicInfoList = dataManager.TextureSetting.LabelToGraphic(charaArray[i]);
                    AddLoadGraphic(graphicInfoList);
                    m_charaAssetTag[i] = graphicInfoList.Main.FileName;
                }
            }
            // 6:額縁のLabel名。
            buf = ParseCellOptional(AdvColumnName.Arg6, string.Empty);
            if (string.IsNullOrEmpty(buf))
            {
                m_frameAssetTag = string.Empty;
            }
            else
            {
                graphicInfoList = dataManager.TextureSetting.LabelToGraphic(buf);
                AddLoadGraphic(graphicInfoList);
                m_frameAssetTag = graphicInfoList.Main.FileName;
            }

            // Unlike the trigger and exit commands, any non-empty WaitType enables waiting here.
            m_isWait = string.Empty != ParseCellOptional(AdvColumnName.WaitType, string.Empty);
        }

        public override void DoCommand(AdvEngine engine)
        {
            // Sprites are fetched from the cache by the file names kept as tags.
            AdvScrambleCacheManager assetCacheManager = AdvScrambleCacheManager.Instance;

            if (!string.IsNullOrEmpty(m_bgAssetTag))
            {
                m_bgSprite = assetCacheManager.GetSprite(m_bgAssetTag);
            }

            if(!string.IsNullOrEmpty(m_maskAssetTag))
            {
                m_maskSprite = assetCacheManager.GetSprite(m_maskAssetTag);
            }

            if(m_charaAssetTag != null)
            {
                for(int i = 0; i < m_charaAssetTag.Length; ++i)
                {
                    if(!string.IsNullOrEmpty(m_charaAssetTag[i]))
                    {
                        m_charaSpriteArray[i] = assetCacheManager.GetSprite(m_charaAssetTag[i]);
                    }
                }
            }

            if(!string.IsNullOrEmpty(m_frameAssetTag))
            {
                m_frameSprite = assetCacheManager.GetSprite(m_frameAssetTag);
            }

            // Starts as finished so the command does not wait when the drawn object is not a 3D
            // prefab.
            m_isFinish = true;
            engine.GraphicManager.CharacterManager.DrawCharacter(m_layer, m_cutinLabel, new AdvGraphicOperaitonArg(this, m_cutinGraphicInfo));
            AdvGraphicObject cutinObj = engine.GraphicManager.CharacterManager.FindObject(m_cutinLabel);
            if (cutinObj.TargetObject is AdvGraphicObject3DPrefab)
            {
                AdvGraphicObject3DPrefab prefab = cutinObj.TargetObject as AdvGraphicObject3DPrefab;
                var cutinHandle = prefab.CurrentObject.GetComponent<CutinHandle>();

                // The cut-in is turned 180 degrees around Y before setup.
                cutinHandle.transform.localEulerAngles = new Vector3 (0,180,0);

                // Sprites that were not fetched stay null and are passed to Setup as null.
                cutinHandle.Setup(m_bgSprite, m_maskSprite, m_charaSpriteArray, m_frameSprite);
                m_isFinish = false;
                // DoEnter calls OnFinish when the enter animation ends, which releases Wait.
                cutinHandle.DoEnter(OnFinish);
            }

        }

        void OnFinish()
        {
            m_isFinish = true;
        }

        public override bool Wait(AdvEngine engine)
        {
            if(m_isWait)
            {
                return !m_isFinish;
            }
            return false;
        }
    }
}
