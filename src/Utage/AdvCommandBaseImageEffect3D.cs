/*
 * Applies a named image effect to characters drawn through their own render-texture camera. It
 * targets the one character named in Arg1, or every character that has a render-texture space. For
 * each target camera it gets or adds the effect component. It then fades the effect's strength
 * with a Timer, plays a named animation clip with an AdvAnimationPlayer, or completes at once. In
 * normal form the effect is enabled and faded from 0 to 1. In inverse form it fades from its
 * current strength to 0, and the component is destroyed on completion.
 */
using UnityEngine;
using Utage;

namespace Utage
{
    /// <summary>
    /// カメラを通して描画しているキャラに画像効果を適用する処理
    /// </summary>
    [AdvCommandInfo("3DEffect", 2, 0, 2, 0, 2, 0, 2, 0, 2, 0, "画像効果を設定")]
    public class AdvCommandBaseImageEffect3D : AdvCommandEffectBase
    {
        private string m_targetCharaName;
        private string m_imageEffectType;
        private string m_animationName;
        private float m_time;
        private bool m_inverse;

        /// <summary>
        /// isInverse selects the removing form of the effect. Rows only supply the character,
        /// effect type, animation name and fade time.
        /// </summary>
        public AdvCommandBaseImageEffect3D(StringGridRow row, AdvSettingDataManager dataManager,bool isInverse = false) : base(row)
        {
            m_inverse = isInverse;

            // Fixes the target type to Camera. ParseEffectTarget below is left empty, so no target
            // column is parsed here.
            targetType = AdvEffectManager.TargetType.Camera;
            // An empty Arg1 means every character is affected; see OnStart.
            m_targetCharaName = ParseCellOptional<string>(AdvColumnName.Arg1,string.Empty);
            // Arg2 is required. It names the effect component type passed to ImageEffectUtil.
            m_imageEffectType = RowData.ParseCell<string>(AdvColumnName.Arg2.ToString());

            m_animationName = ParseCellOptional<string>(AdvColumnName.Arg3, string.Empty);

            // Arg6 is the fade duration in seconds, 0 by default. It goes through ToSkippedTime
            // when used.
            m_time = ParseCellOptional<float>(AdvColumnName.Arg6, 0);
        }

        protected override void OnStartEffect(GameObject target, AdvEngine engine, AdvScenarioThread thread)
        {
        }

        protected override void ParseEffectTarget(AdvColumnName columnName)
        {
            
        }

        protected override void OnStart(AdvEngine engine, AdvScenarioThread thread)
        {
            // A named character is handled alone. If it is not found or has no render-texture
            // space, target is null and OnEffect completes the command immediately.
            if (m_targetCharaName != string.Empty)
            {
                AdvGraphicObject chara = engine.GraphicManager.CharacterManager.FindObject(m_targetCharaName);

                GameObject target = (chara != null && chara.RenderTextureSpace) ? chara.RenderTextureSpace.gameObject : null;

                OnEffect(engine, thread, target);
                return;
            }

            // Without a name, OnEffect runs once for every character that has a render-texture
            // space. If none has one, the command completes below so the thread is not left
            // waiting.
            var characterGObjects = engine.GraphicManager.CharacterManager.AllGraphics();
            bool anyTarget = false;

            foreach (AdvGraphicObject item in characterGObjects)
            {
                var render = item.RenderTextureSpace;

                if (render)
                {
                    GameObject target = render.gameObject;

                    anyTarget = true;
                    OnEffect(engine, thread, target);
                }
            }

            if (!anyTarget)
            {
                OnComplete(thread);
            }
        }

        void OnEffect(AdvEngine engine, AdvScenarioThread thread, GameObject go)
        {
            ImageEffectBase imageEffect;

            if (go == null)
            {
                OnComplete(thread);
                return;
            }

            // ImageEffectを格納してあるカメラの取得
            Camera camera = go.GetComponentInChildren<Camera>(true);

            bool isAddNew = false;

            // デフォルトのカメラに登録してあるエフェクトを取得、存在しなかったら生成のち取得。
            if (!ImageEffectUtil.TryGetComonentCreateIfMissing(m_imageEffectType, out imageEffect, out isAddNew, camera.gameObject))
            {
                Complete(imageEffect, thread);
                return;
            }

            // 効果を逆順にしないのなら処理開始時に有効化する。
            if(!m_inverse)
                imageEffect.enabled = true;

            bool enableAnimation = !string.IsNullOrEmpty(m_animationName);

            // Effects implementing IImageEffectStrength are faded. Other effects can only be
            // animated, so with no animation name they finish immediately.
            bool isFade = imageEffect is IImageEffectStrength;

            if (!isFade && !enableAnimation)
            {
                Complete(imageEffect, thread);
                return;
            }

            // 透過あり
            if (isFade)
            {
                IImageEffectStrength fade = imageEffect as IImageEffectStrength;

                // Inverse fades from the current strength down to 0; normal fades from 0 up to 1.
                // For example, inverse with Strength 0.6 and m_time 2 goes from 0.6 to 0 over
                // ToSkippedTime(2) seconds.
                float start = m_inverse ? fade.Strength : 0;
                float end = m_inverse ? 0 : 1;

                // The Timer is added to the camera object and removes itself when done.
                Timer timer = camera.gameObject.AddComponent<Timer>();
                timer.AutoDestroy = true;
                timer.StartTimer(engine.Page.ToSkippedTime(m_time), (x) =>
                {
                    fade.Strength = x.GetCurve(start, end);
                }, (x) =>
                {
                    // When an animation also runs, completion is left to the animation's callback
                    // instead.
                    if (!enableAnimation)
                    {
                        Complete(imageEffect, thread);
                    }
                });
            }

            // アニメーションで適用
            if (enableAnimation)
            {
                // Animation再生するクラスに何のアニメーションを掛けるか指示をする
                AdvAnimationData animationData = engine.DataManager.SettingDataManager.AnimationSetting.Find(m_animationName);


                // An unknown animation name completes right away, even if a fade was started
                // above.
                if (animationData == null)
                {
                    Complete(imageEffect, thread);
                    return;
                }

                // The player is added to the camera object, destroys itself when done and has
                // EnableSave set. Its speed follows the page's skipped speed.
                AdvAnimationPlayer player = camera.gameObject.AddComponent<AdvAnimationPlayer>();
                player.AutoDestory = true;

                player.EnableSave = true;

                // アニメーション開始
                player.Play(animationData.Clip, engine.Page.SkippedSpeed, () =>
                {
                    Complete(imageEffect, thread);
                });
            }
        }

        /// <summary>
        /// Shared finish path. In inverse mode the effect component is destroyed so the camera no
        /// longer carries it, then the thread is told the command is done.
        /// </summary>
        void Complete(ImageEffectBase imageEffect, AdvScenarioThread thread)
        {
            // ImageEffectBaseが終わったら効果の逆順時にDestroyをする
            if(m_inverse)
                GameObject.Destroy(imageEffect);

            OnComplete(thread);
        }
    }
}
