/*
 * Spawns a preview group of a servant's units under one container. SpawnUnits cancels any earlier
 * run and starts LoadUnits, which hides and empties the container, waits for the unit prefab's
 * asset bundle and then hands off to CoUnitSpawn. CoUnitSpawn computes each unit's sortie offset,
 * centres the group by shifting the container, and instantiates the units one at a time.
 */
using UnityEngine;
using System.Collections;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.AB;

public class MenuParts_ServantStatusUnitSummon : MonoBehaviour
{
    [SerializeField]
    private Transform m_SpawnUnitsTrans;

    /// <summary>
    /// Handle of whichever stage is running; LoadUnits replaces it with the spawn coroutine so the
    /// next SpawnUnits call stops either stage.
    /// </summary>
    private Coroutine m_Coroutine;

    /// <summary>
    /// サーヴァントキャラを召喚します
    /// </summary>
    public void SpawnUnits(CardMasterData master)
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }
        m_Coroutine = StartCoroutine(LoadUnits(master));
    }

    /// <summary>
    ///     キャラクターをロードする
    /// </summary>
    /// <param name="master">キャラクターマスター</param>
    private IEnumerator LoadUnits(CardMasterData master)
    {
        // The container is hidden and one frame passes before its children are destroyed; Destroy
        // itself takes effect at the end of the frame.
        m_SpawnUnitsTrans.gameObject.SetActive(false);
        yield return null;
        foreach (Transform trans in m_SpawnUnitsTrans)
        {
            Destroy(trans.gameObject);
        }
        string spawnUnit = master.GetUnitMaster().prefab_name;
        GameObject spawnObj = null;

        // The bundle is preloaded by asset name and polled each frame until downloaded; if the
        // asset then cannot be loaded as a GameObject, the coroutine ends with the container still
        // hidden.
        AssetManager.Instance.PreLoadAssetBundleAtAssetName("singleassets/" + spawnUnit);
        while (!AssetManager.Instance.IsDownloadedAssetBundleAtAssetName("singleassets/" + spawnUnit))
        {
            yield return null;
        }

        spawnObj = AssetManager.Instance.GetAsset("singleassets/" + spawnUnit, typeof(GameObject)) as GameObject;
        if (spawnObj == null)
        {
            yield break;
        }
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }
        m_Coroutine = StartCoroutine(CoUnitSpawn(spawnObj, master.sortie_count, master.GetUnitMaster()));
    }

    private void SetAnimatorParam(Animator anim)
    {
        // Each spawned unit's Animator gets the spawn trigger, movement on, player_side false and
        // vector 30.
        anim.SetTrigger("spawn");
        anim.SetBool("move", true);
        anim.SetBool("player_side", false);
        anim.SetInteger("vector", 30);
    }

    private IEnumerator CoUnitSpawn(GameObject spawnObj, int sortieCount, UnitMasterData unitMaster)
    {
        m_SpawnUnitsTrans.gameObject.SetActive(true);

        // One offset per unit in sortie_count, filled before any unit is created so the group can
        // be centred first.
        Vector3[] charaPos = new Vector3[sortieCount];

        // Both bounds start at zero, so the computed range always contains the origin.
        Vector3 minVec = Vector3.zero;
        Vector3 maxVec = Vector3.zero;

        m_SpawnUnitsTrans.transform.localPosition = Vector3.zero;

        for (int i = 0; i < sortieCount; i++)
        {
            //体の中心が出撃位置で描かれているので半径を足して重なりがないようにする
            float radius = unitMaster.hit_width;
            radius *= unitMaster.position_correction;
            // The offset radius is hit_width scaled by position_correction, passed as a
            // fixed-point value; the returned 2D offset maps x to x and y to z.
            Vector2 position = (Vector2)Scramble.InGame.Model.SortieUnitPosition.GetSortiePositionOffset(sortieCount, i, new FFloat32(radius), false);
            Vector3 v = new Vector3(position.x, 0, position.y);

            charaPos[i] = v;

            //最大座標と最小座標を求める
            if (minVec.x > v.x)
            {
                minVec.x = v.x;
            }

            if (minVec.z > v.z)
            {
                minVec.z = v.z;
            }

            if (maxVec.x < v.x)
            {
                maxVec.x = v.x;
            }

            if (maxVec.z < v.z)
            {
                maxVec.z = v.z;
            }
        }

        //真ん中の位置を求める
        Vector3 pos = (maxVec + minVec) / 2;

        // Moving the container by minus the box centre centres the group: offsets with x from -1
        // to 3 give centre x 1 and container x -1.
        m_SpawnUnitsTrans.transform.localPosition = -(pos);

        for (int i = 0; i < sortieCount; i++)
        {
            // A 0.1 second wait before each unit staggers their appearance; with 5 units the last
            // appears after 0.5 seconds.
            yield return new WaitForSeconds(0.1f);

            GameObject newObj = Object.Instantiate(spawnObj);
            newObj.transform.SetParent(m_SpawnUnitsTrans);
            newObj.transform.localPosition = charaPos[i];
            newObj.transform.localRotation = Quaternion.identity;
            newObj.transform.localScale = Vector3.one;

            SetAnimatorParam(newObj.GetComponent<Animator>());
        }
    }
}
