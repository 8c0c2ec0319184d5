/*
 * Shows, switches or hides a character, and for 3D prefab characters drives their face and body
 * motion. The constructor reads the character info, layer, fade time, face and body keys, and an
 * optional wait. DoCommandCommon draws or fades out the character, updates the page's character
 * info, then configures the object it finds. The directMotion flag lets a subclass set the body
 * motion state directly instead of starting it. When a WaitType cell is present, Wait holds the
 * scenario until a deadline computed from Arg6 and the skip speed.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Lord;
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
    /// <summary>
    /// 特別対応@master：
    /// キャラの表示コマンド
    /// [初期表示のみ]
    /// </summary>
    [AdvCommandInfo("CharacterOn", 1, 0, 6, 0, 7, 0, 7, 0, 8, 0, "キャラを表示")]
    public class AdvCommandCharacterOn : AdvCommand
    {
        protected AdvCharacterInfo m_characterInfo;
        protected string m_layerName;
        protected float m_fadeTime;
        protected string m_faceKey;
        protected string m_bodyKey;
        protected bool m_mouthKey;

        protected float m_currentTime;
        protected float m_waitEndTime;

        protected bool m_isWaitType = false;

        public Vector2 PixelSize { get; protected set; }


        public AdvCommandCharacterOn(StringGridRow row, AdvSettingDataManager dataManager) : base(row)
        {
            // Registers the character graphic for loading when the row resolves one.
            m_characterInfo = AdvCharacterInfo.Create(this, dataManager);
            if( m_characterInfo.Graphic != null)
            {
                AddLoadGraphic(m_characterInfo.Graphic);
            }

            m_layerName = ParseCellOptional<string>(AdvColumnName.Arg4, string.Empty);
            //登場時の変化時間
            m_isWaitType = IsCheckWaitType();

            // Arg6 serves twice: as the fade time (default 0.2 s) and, when a wait type is given,
            // as the wait duration.
            m_fadeTime = ParseCellOptional<float>(AdvColumnName.Arg6, 0.2f);
            m_faceKey = ParseCellOptional<string>(AdvColumnName.Arg2,string.Empty);
            m_bodyKey = ParseCellOptional<string>(AdvColumnName.Arg3, string.Empty);
            m_mouthKey = ParseCellOptional<bool>(AdvColumnName.Arg5, true);

            if (!m_isWaitType)
            {
                return;
            }

            // m_currentTime stays 0 when Arg6 is empty, so the wait ends at once.
            if (!IsEmptyCell(AdvColumnName.Arg6))
            {
                m_currentTime = ParseCell<float>(AdvColumnName.Arg6);
            }
        }
        
        /// <summary>
        /// Any non-empty WaitType cell enables waiting. Its value is not compared against anything.
        /// </summary>
        protected bool IsCheckWaitType()
        {
            if (!IsEmptyCell(AdvColumnName.WaitType))
            {
                string waitType = this.ParseCell<string>(AdvColumnName.WaitType);
                return true;
            }
            return false;
        }

        public AdvCharacterInfo CharacterInfo{get{return m_characterInfo;}}

        protected void DoCommandCommon(AdvEngine engine,bool directMotion)
        {
            //非表示？
            if (m_characterInfo.IsHide)
            {
                // A hidden character fades out by label, with the fade time passed through
                // ToSkippedTime.
                engine.GraphicManager.CharacterManager.FadeOut(m_characterInfo.Label,engine.Page.ToSkippedTime(m_fadeTime) );
            }
            else if (CheckDrawCharacter(engine))
            { //キャラの表示
                AdvGraphicInfo graphic = m_characterInfo.Graphic.Main;
                AdvGraphicObject newTextrueCharacter = engine.GraphicManager.CharacterManager.DrawCharacter(m_layerName, m_characterInfo.Label, new AdvGraphicOperaitonArg(this, graphic, m_fadeTime));
            }

            //新しいキャラクリック情報の入力
            if (CheckNewCharacterInfo(engine))
            {
                // Stores this character info on the page. CheckNewCharacterInfo decides when a
                // replacement is needed.
                engine.Page.CharacterInfo = m_characterInfo;
            }

            // The object is looked up again so settings apply whether it was just drawn or was
            // already on screen.
            AdvGraphicObject characterObject = engine.GraphicManager.CharacterManager.FindObject(m_characterInfo.Label);
            if (characterObject != null)
            {
                AdvCharacterSettingData characterSetting = m_characterInfo.Graphic.Main.SettingData as AdvCharacterSettingData;
                PixelSize = characterSetting.PixelXY;

                if (characterObject.TargetObject is AdvGraphicObject3DPrefab)
                {
                    AdvGraphicObject3DPrefab targetObject = characterObject.TargetObject as AdvGraphicObject3DPrefab;
                    // Face motion always starts. The body key is either set as a state
                    // (directMotion, used by CharacterOn2) or started as a motion (CharacterOn).
                    LordMotion lordMotion = targetObject.CurrentObject.GetComponent<LordMotion>();
                    lordMotion.StartFaceMotion(m_faceKey);
                    if (directMotion)
                    {
                        lordMotion.SetBodyMotionState(m_bodyKey);
                    }
                    else
                    {
                        lordMotion.StartBodyMotion(m_bodyKey);
                    }

                    characterObject.TargetObject.SetCommandArg(this);
                    // Any existing Outline on the render object is destroyed and a fresh one is
                    // added.
                    Outline outlineObject = characterObject.RenderObject.GetComponent<Outline>();
                    if (outlineObject)
                    {
                        GameObject.Destroy(outlineObject);
                    }
                    outlineObject = characterObject.RenderObject.gameObject.AddComponent<Outline>();
                }
                else
                {
                    characterObject.TargetObject.SetCommandArg(this);
                }

            }

            //キャラの変化待ち
            if (m_isWaitType)
            {
                // Deadline in Time.time seconds; during skip the duration is divided by the skip
                // speed. For example, Arg6 of 2 with SkipSpped 4 waits 0.5 s.
                m_waitEndTime = Time.time + (engine.Page.CheckSkip() ? m_currentTime / engine.Config.SkipSpped : m_currentTime);
            }
        }

        public override void DoCommand(AdvEngine engine)
        {
            DoCommandCommon(engine, false);
        }

        public override string[] GetExtraCommandIdArray(AdvCommand next)
        {
            // With neither text nor page control there is no extra command; otherwise a Text
            // command is requested after this one.
            if (IsEmptyCell(AdvColumnName.Text) && IsEmptyCell(AdvColumnName.PageCtrl))
            {
                return null;
            }
            return new string[] { "Text" };
        }
         

        public override bool Wait(AdvEngine engine)
        {
            if (!m_isWaitType)
            {
                return false;
            }

            return Time.time < m_waitEndTime;
        }

        ///<summary>
        ///キャラの表示かどうか
        ///</summary>
        protected bool CheckDrawCharacter(AdvEngine engine)
        {//キャラの表示する情報がなかったら
            // Drawing is skipped when there is no graphic or in event mode. It is also skipped
            // when no pattern is given and the label already exists on this layer, so a bare
            // repeat does not redraw.
            if ((m_characterInfo.Graphic == null) || (m_characterInfo.Graphic.Main == null))
            {
                return false;
            }
            //回想モード時だったら
            if (engine.GraphicManager.IsEventMode)
            {
                return false;
            }
            //パターンが空白でかつ、新しいキャラ情報を持つ時もしくは新しくい出羽て来た場合
            if (string.IsNullOrEmpty(m_characterInfo.Pattern) 
                && engine.GraphicManager.CharacterManager.IsContians(m_layerName, m_characterInfo.Label) )
            {
                return false;
            }

            return true;
        }

        protected bool CheckNewCharacterInfo(AdvEngine engine)
        {
            // 違うキャラクターだった場合、変更が必要
            if (engine.Page.CharacterLabel != m_characterInfo.Label)
            {
                return true;
            }

            // キャラクターは変わらないけど、見た目名が違う場合、変更が必要
            if (engine.Page.NameText != m_characterInfo.NameText)
            {
                return true;
            }

            // パターンが1つじゃ無いなら、キャラの状態の変更を想定して、変更が必要
            if (!string.IsNullOrEmpty(m_characterInfo.Pattern))
            {
                return true;
            }

            return false;
        }
    }
}
