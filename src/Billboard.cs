/*
 * Every frame, forces this object's local rotation to a fixed 55-degree tilt about X, whatever the
 * camera does. The assignable camera is read only by UpdateBillboard, which Update does not call.
 */
using UnityEngine;


//カメラから常にこちらを向いているようにするためのスクリプト

public class Billboard : MonoBehaviour {
    
    //カメラの向きの影響を受けていない画像のフラグ
    public bool m_visitorUnit = false;

    // カメラを取得する用
    [SerializeField] private Camera m_camera;

    // Z値
    public float topZ = 11.5f;      // やや高すぎる為調整
    public float btmZ = 10f;        // デフォルトの値
    public float leftRatio = 6f;    // 立ち絵の左右端をZ値の増え幅で補完する為の倍率値

    //カメラを自由設定するため
    public Camera targetCamera
    {
        set { m_camera = value; }
    }

    void Update()
    {
        // 固定の角度にspriteを向かせ続けている
        this.UpdateTest();
    }
    
    //カメラの位置に関係なく固定の角度に向ける
    void UpdateTest()
    {
        float x = 55;
        float y = 0;
        float z = 0;

        // Sets the rotation relative to the parent, so any parent rotation still adds to the tilt.
        transform.localRotation = Quaternion.Euler(x, y, z);
    }


    /// <summary>
    /// 開発用移植コード部分
    /// </summary>
    private void UpdateBillboard()
    {   
        if ( m_camera == null ){
            return;
        }

        Vector3 p;
        //cameraの座標
        p = new Vector3();
        p.x = m_camera.transform.position.x;
        p.z = m_camera.transform.position.z;
        p.y = m_camera.transform.position.y;

        // Turns the forward axis toward the camera position, including its height, so the object
        // pitches as well as yaws.
        transform.LookAt(p);        
    }
}
