/*
 * Runs a drag-down gesture on a ball. Flick resets the state and starts FlickFlow, which
 * alternates between waiting for a press on the ball and following the drag until the ball sinks
 * to m_successPosY. It then plays a drop animation, invokes the callback and hides itself.
 * Releasing the button, or dragging the ball above 0.14, starts a curve-driven return to 0 and
 * sends the flow back to waiting for a grab. Mouse positions map viewport height 0..1 onto ball
 * heights -1.17..1.57.
 */
using System.Collections;
using UnityEngine;

namespace Scramble.Game.Gacha.Performance
{
    public class GachaInput : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_swaipBallTr;
        [Header("これ以上下に下げたらスワイプOK判定"), Space]
        [SerializeField]
        private float m_successPosY = -0.3f;
        [Space]
        [SerializeField]
        private GameObject m_arrowObj;
        [Header("スワイプアニメーションの時間"), Space]
        [SerializeField]
        private float m_swaipAnimTime = 0.3f;
        [Header("スワイプアニメーションのボールの一番下の位置")]
        [SerializeField]
        private float m_swaipAnimPosY = -0.7f;
        [Header("ボールを離したときに戻るカーブ")]
        [SerializeField]
        private AnimationCurve m_returnBallCurve;
        [Header("ボールを離したときに元の位置に戻る時間"), Space]
        [SerializeField]
        private float m_returnBallTime = 1.0f;

        private System.Action m_onFlickCB;
        private bool m_swaipSuccess;    //スワイプが行われたらOK判定
        private bool m_releaseBall;     //ボールを離した状態
        private float m_releasePosY;    //ボールを離した位置
        /// <summary>
        /// Offset between the ball and the mapped cursor height at the moment of the grab, which
        /// keeps the ball from jumping to the cursor.
        /// </summary>
        private float m_grabDifferenceBallPosY;

        private float swaipBallPosY
        {
            get { return m_swaipBallTr.anchoredPosition.y; }
            set
            {
                var pos = m_swaipBallTr.anchoredPosition;
                pos.y = value;
                m_swaipBallTr.anchoredPosition = pos;
            }
        }

        public void Flick(System.Action onFlickCB)
        {
            gameObject.SetActive(true);
            m_arrowObj.SetActive(true);
            m_swaipSuccess = false;
            m_releaseBall = false;
            m_releasePosY = 0;
            m_grabDifferenceBallPosY = 0.0f;
            swaipBallPosY = 0;
            m_onFlickCB = onFlickCB;
            StartCoroutine(FlickFlow());
        }
        
        private IEnumerator FlickFlow()
        {
            while (!m_swaipSuccess)
            {
                //スワイプできるオブジェをクリックできるまで専用の更新関数でまつ
                while (!GrabBall())
                {
                    yield return null;
                }
                //スワイプできるオブジェをスワイプした量で別の更新関数のループを抜けるまで回して回す
                while (!SwaipBall())
                {
                    yield return null;
                }
            }
            //スワイプを完了させたアニメーションを表示して
            yield return SwaipBallAnim();
            //完了時の処理を呼んで抜ける
            m_onFlickCB.Invoke();
            gameObject.SetActive(false);
        }

        private bool GrabBall()
        {
            //左クリック
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                var pos = Input.mousePosition;
                var worldPos = UnityEngine.Camera.main.ScreenToWorldPoint(pos);
                var localScreenPos = UnityEngine.Camera.main.WorldToViewportPoint(worldPos);
                if (IsGrabBall(localScreenPos))
                {
                    var posY = localScreenPos.y;
                    // Example: with the ball at 0, a click at viewport y 0.45 maps to -1.17 + 2.74
                    // × 0.45 ≈ 0.063, which gives an offset of about -0.063.
                    m_grabDifferenceBallPosY = swaipBallPosY - Mathf.Lerp(-1.17f, 1.57f, posY);
                    // Clearing the release flag also stops a running ReleaseBallAnim, so the ball
                    // can be caught while it is returning.
                    m_releaseBall = false;
                    m_arrowObj.SetActive(false);
                    return true;
                }
                return false;
            }
            return false;
        }

        private bool SwaipBall()
        {
            // Once the ball is released, returning true sends FlickFlow back to its grab loop.
            if (m_releaseBall)
            {
                return true;
            }
            
            var pos = Input.mousePosition;
            var worldPos = UnityEngine.Camera.main.ScreenToWorldPoint(pos);
            var localScreenPos = UnityEngine.Camera.main.WorldToViewportPoint(worldPos);
            if (IsReleaseBall(localScreenPos))
            {
                ReleaseBall();
                return true;
            }
            //左クリック
            if (Input.GetKey(KeyCode.Mouse0))
            {
                m_arrowObj.SetActive(false);
                var posY = localScreenPos.y;
                // Continuing the example, dragging to viewport y 0.3 maps to about -0.348 and puts
                // the ball near -0.411. That is at or below the default -0.3, so the swipe
                // succeeds.
                swaipBallPosY = Mathf.Lerp(-1.17f, 1.57f, posY) + m_grabDifferenceBallPosY;

                //スワイプできる位置まで下げられていたらOKにしてスワイプさせる
                if (swaipBallPosY <= m_successPosY)
                {
                    m_swaipSuccess = true;
                    return true;
                }
                return false;
            }
            // With the button up this returns false. The mouse-up in Update sets the release flag,
            // which the next call reports.
            return false;
        }
        
        private IEnumerator SwaipBallAnim()
        {
            var startPos = swaipBallPosY;
            var t = 0.0f;
            // Lerp clamps t, so the last frame lands exactly on m_swaipAnimPosY. The default 0.3 s
            // takes about 18 frames at 60 fps.
            while (t <= 1.0f)
            {
                t += Time.deltaTime / m_swaipAnimTime;
                swaipBallPosY = Mathf.Lerp(startPos, m_swaipAnimPosY, t);
                yield return null;
            }
        }

        private void ReleaseBall()
        {
            // Prevents a second return animation from starting while one is running.
            if (m_releaseBall)
            {
                return;
            }

            m_grabDifferenceBallPosY = 0.0f;
            m_releaseBall = true;
            m_releasePosY = swaipBallPosY;

            StartCoroutine(ReleaseBallAnim());
        }

        private IEnumerator ReleaseBallAnim()
        {
            var t = 0.0f;
            var tCurve = 0.0f;
            while (t <= 1.0f)
            {
                if (!m_releaseBall)
                {
                    yield break;
                }

                t += Time.deltaTime / m_returnBallTime;
                tCurve = m_returnBallCurve.Evaluate(t);
                // Lerp clamps tCurve, so the ball ends at 0 even when t has passed 1 on the last
                // step.
                swaipBallPosY = Mathf.Lerp(m_releasePosY, 0, tCurve);
                yield return null;
            }

            // Only a completed return clears the flag and shows the arrow again. An interrupted
            // one leaves both to GrabBall.
            m_releaseBall = false;
            m_arrowObj.SetActive(true);
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                ReleaseBall();
            }
        }

        private bool IsGrabBall(Vector3 screenPos)
        {
            // Converts the ball height back to a 0..1 viewport height. For example, a ball at 0
            // gives about 0.427, so the hit box spans x 0.35..0.65 and y about 0.277..0.527.
            var swaipAnimPos = (swaipBallPosY + 1.17f) / 2.74f;
            var ballLocalPosY = Mathf.Lerp(0.0f, 1.0f, swaipAnimPos);
            var mousePosX = screenPos.x;
            var mousePosY = screenPos.y;
            if ((0.35 <= mousePosX && mousePosX <= 0.65) &&
                (ballLocalPosY - 0.15f <= mousePosY && mousePosY <= ballLocalPosY + 0.1f))
            {
                return true;
            }

            return false;
        }

        private bool IsReleaseBall(Vector3 screenPos)
        {
            // A ball at or below 0.14 stays held. Above that, SwaipBall releases it and the return
            // starts.
            if (swaipBallPosY <= 0.14f)
            {
                return false;
            }
            
            return true;
        }
    }
}
