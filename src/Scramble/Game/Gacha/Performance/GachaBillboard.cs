/*
 * Each frame, if a camera is assigned, turns this object toward it while ignoring the axes whose
 * sync flag is off. It then applies an inspector rotation offset and a half turn about local Y.
 */
namespace Scramble.Game.Gacha.Performance
{
    /// <summary>
    /// 指定カメラに向かって回転するTransform
    /// カメラ軸の限定できるので回転しないようにすることも可能
    /// </summary>
    public class GachaBillboard : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] public UnityEngine.Camera m_target;
        [UnityEngine.SerializeField, UnityEngine.Space] public bool m_xSync;
        [UnityEngine.SerializeField, UnityEngine.Space] public bool m_ySync;
        [UnityEngine.SerializeField, UnityEngine.Space] public bool m_zSync;
        [UnityEngine.SerializeField, UnityEngine.Space] public UnityEngine.Vector3 m_rotateOffset;

        private void Update()
        {
            LookAtCamera();
        }

        private void LookAtCamera()
        {
            if(m_target)
            {
                var camPos = m_target.transform.position;
                // A flag that is off copies this object's own coordinate into the look target,
                // which drops that axis of the offset. m_xSync guards y and m_ySync guards x, so
                // turning m_xSync off keeps the object from tilting up or down.
                var transPos = transform.position;

                //指定軸に制限
                if(!m_xSync)
                    camPos.y = transform.position.y;

                if(!m_ySync)
                    camPos.x = transform.position.x;

                if(!m_zSync)
                    camPos.z = transform.position.z;

                //注視
                transform.LookAt(camPos);
                transform.rotation *= UnityEngine.Quaternion.Euler(m_rotateOffset) * UnityEngine.Quaternion.Euler(0,180,0);
                transform.position = transPos;
            }
        }
    }
}
