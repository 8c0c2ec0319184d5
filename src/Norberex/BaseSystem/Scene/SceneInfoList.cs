/*
 * Stores the scene descriptions that SceneChanger navigates, grouped as a parent scene plus its
 * child scenes in a serialized list. It answers lookups by path, by parent path and by id. Awake
 * builds the three lookup dictionaries from the list, and RegisterSceneInfo adds entries and
 * rebuilds them, so lookups work only after one of the two has run. Whether a path is a parent
 * depends only on whether it contains '/': "A" is a parent and "A/B" is a child of "A".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norberex.BaseSystem.Scene
{
    /// <summary>
    /// シーンの起動方法をモデル化したデータを管理するクラス
    /// </summary>
    [System.Serializable]
    public class SceneInfoList : MonoBehaviour
    {
        /// <summary>
        /// シーンの起動方法モデル
        /// </summary>
        [System.Serializable]
        public class SceneInfo
        {
            /// <summary>シーンのパス</summary>
            public string scenePath;

            /// <summary>有効かどうか</summary>
            public bool isEnabled;

            /// <summary>親シーンのパス</summary>
            public string parentPath;

            /// <summary>
            /// Key of m_idToSceneInfo and the value SceneChanger keeps in its history; new entries
            /// get theirs from GenerateSceneInfoUniqueId.
            /// </summary>
            public int uniqueId;
        }

        /// <summary>
        /// 子画面を持つ親シーンの起動方法モデル
        /// </summary>
        [System.Serializable]
        public class ParentSceneInfo
        {
            /// <summary>親シーンのモデル情報</summary>
            public SceneInfo parentInfo;

            /// <summary>親シーンのパスを持つ子シーンの情報</summary>
            public List<SceneInfo> childInfos;
        }

        /// <summary>
        /// Serialized with the component but hidden from the default inspector; the three
        /// dictionaries below are derived from it.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<ParentSceneInfo> m_sceneInfos;
        /// <summary>
        /// Returns the live list itself, so changes made through it are not seen by the
        /// dictionaries until the next Awake or RegisterSceneInfo.
        /// </summary>
        public List<ParentSceneInfo> ParentInfos { get { return this.m_sceneInfos; } }

        /// <summary>
        /// This map and m_pathToSceneInfo hold parents and children alike; m_pathToParentSceneInfo
        /// holds only groups, keyed by their parent's path.
        /// </summary>
        private Dictionary<int,   SceneInfo>       m_idToSceneInfo     = null;
        private Dictionary<string, SceneInfo>       m_pathToSceneInfo     = null;
        private Dictionary<string, ParentSceneInfo> m_pathToParentSceneInfo = null;

        /// <summary>
        /// Not serialized; raised past the ids already saved in m_sceneInfos before each new id.
        /// </summary>
        private int m_uniqueIdGenerater = 0;

        /// <summary>
        /// 指定パスのシーン情報モデルを取得する
        /// </summary>
        /// <param name="path">取得したい情報のパス</param>
        /// <returns>情報が不正な場合はnull</returns>
        public SceneInfo GetSceneInfoAtPath(string path)
        {
            // Keys are paths without ".unity", with a child stored under its full path such as
            // "A/B"; a miss returns null.
            SceneInfo ret = null;

            this.m_pathToSceneInfo.TryGetValue(path, out ret);

            return ret;
        }
        public SceneInfo GetSceneInfoAtId(int id)
        {
            SceneInfo ret = null;

            this.m_idToSceneInfo.TryGetValue(id, out ret);

            return ret;
        }

        /// <summary>
        /// 指定パスの親シーン情報モデルを取得する
        /// </summary>
        /// <param name="path">取得したい情報のパス</param>
        /// <returns>情報が不正な場合はnull</returns>
        public ParentSceneInfo GetParentSceneInfoAtPath(string path)
        {
            ParentSceneInfo ret = null;

            this.m_pathToParentSceneInfo.TryGetValue(path, out ret);
        
            return ret;
        }

        /// <summary>
        /// シーン情報の追加で利用する。
        /// </summary>
        /// <param name="scenePath">追加する対象のシーンパス</param>
        /// <returns>生成したシーン情報を返す。</returns>
        public SceneInfo RegisterSceneInfo(string scenePath)
        {
            // 内部管理Dictionaryがなければ初期化しておく
            if (null == this.m_pathToParentSceneInfo)
            {
                this.m_pathToParentSceneInfo = new Dictionary<string, ParentSceneInfo>();
            }
            if (null == this.m_pathToSceneInfo)
            {
                this.m_pathToSceneInfo = new Dictionary<string, SceneInfo>();
            }

            SceneInfo ret = null;

            // 登録済みの情報と同じ形式のパスで検索する
            scenePath = scenePath.Replace(SceneSystemConfigs.UNITY_SCENE_EXTENTION, string.Empty);

            // 親のシーン情報なのか
            bool isParent = this.IsParentScenePath(scenePath);

            // PathからParentSceneInfoを取得する
            var parentPath = isParent ? scenePath : this.GenerateParentPath(scenePath);
            // For "A/B" the group is looked up under "A"; for "A", under "A" itself.
            var parentSceneInfo = this.GetParentSceneInfoAtPath(parentPath);

            // 取得されたParentSceneInfoがNullならば、シーン情報を用意する
            // なおシーン情報が存在しない場合は生成する
            if (null == parentSceneInfo)
            {
                // A missing group is created with a new, enabled parent entry, so registering a
                // child also registers its parent.
                parentSceneInfo = this.GenerateDefaultParentInfo(parentPath);
                this.m_sceneInfos.Add(parentSceneInfo);
            }

            // シーンを追加する
            if (isParent)
            {
                // Registering a parent that already exists returns its stored entry without
                // changes.
                ret = parentSceneInfo.parentInfo;
            }
            else
            {
                var sceneInfo = this.GetSceneInfoAtPath(scenePath);
                // A child already known by its path is returned as it is; only an unknown child is
                // appended to the group.
                if (null == sceneInfo)
                {
                    sceneInfo = this.GenerateDefaultSceneInfo(scenePath, false);
                    parentSceneInfo.childInfos.Add(sceneInfo);
                }

                ret = sceneInfo;
            }

            // Dictionaryを再度生成する
            this.SetupDictionarys();

            return ret;
        }

        /// <summary>
        /// 親のシーンパスかどうかを判定する
        /// Pathを参照し、したにディレクトリがあるかどうかを判定する
        /// "/"の文字が含まれていない場合は親シーンと判定する
        /// </summary>
        /// <param name="path">判定を行いたいパス</param>
        /// <returns>親のパスならtrue</returns>
        public bool IsParentScenePath(string path)
        {
            // "A" gives true and "A/B" gives false; an empty string also counts as a parent.
            return -1 == path.LastIndexOf("/");
        }

        private void Awake()
        {
            this.SetupDictionarys();
        }

        /// <summary>
        /// Rebuilds all three dictionaries from scratch, on Awake and after every
        /// RegisterSceneInfo. The capacity counts each group's children plus its parent: groups
        /// with 3 and 0 children give 5.
        /// </summary>
        private void SetupDictionarys()
        {
            // 現在格納しているリストの任せる容量を計算する
            int num = 0;
            foreach (var info in this.m_sceneInfos)
            {
                num += (info.childInfos.Count + 1);
            }

            this.m_pathToParentSceneInfo = new Dictionary<string, ParentSceneInfo>(this.m_sceneInfos.Count);
            this.m_pathToSceneInfo = new Dictionary<string, SceneInfo>(num);
            this.m_idToSceneInfo   = new Dictionary<int, SceneInfo>(num);
            foreach (var info in this.m_sceneInfos)
            {
                // Dictionary.Add throws on a repeated key, so every path and every uniqueId in the
                // list must be distinct.
                this.m_pathToParentSceneInfo.Add(info.parentInfo.scenePath, info);
                this.m_pathToSceneInfo.Add(info.parentInfo.scenePath, info.parentInfo);
                this.m_idToSceneInfo.Add(info.parentInfo.uniqueId, info.parentInfo);
                foreach (var child in info.childInfos)
                {
                    this.m_pathToSceneInfo.Add(child.scenePath, child);
                    this.m_idToSceneInfo.Add(child.uniqueId, child);
                }
            }
        }

        private ParentSceneInfo GenerateDefaultParentInfo( string path )
        {
            var ret = new ParentSceneInfo()
            {
                childInfos = new List<SceneInfo>(),
                parentInfo = this.GenerateDefaultSceneInfo(path, true)
            };
            return ret;
        }

        /// <summary>
        /// New entries start enabled. Parents get an empty parentPath, which
        /// SceneChanger.TransitScene uses to tell a parent request from a child request.
        /// </summary>
        private SceneInfo GenerateDefaultSceneInfo(string path, bool isParent)
        {
            var ret = new SceneInfo();
            ret.scenePath = path.Replace(SceneSystemConfigs.UNITY_SCENE_EXTENTION, string.Empty);
            // 親のパスは空文字を入れておく
            ret.parentPath = isParent ? string.Empty : this.GenerateParentPath(ret.scenePath);
            ret.isEnabled = true;
            ret.uniqueId = this.GenerateSceneInfoUniqueId();
            return ret;
        }

        /// <summary>
        /// Unity上のシーンのパスから親のパスを生成する
        /// </summary>
        /// <param name="path">Unityシーンのパス</param>
        /// <returns>親のパスを返す</returns>
        private string GenerateParentPath( string path ){
            // Only the last segment is cut: "A/B/C" gives "A/B", which RegisterSceneInfo then uses
            // as a group's parent path. A path without '/' is returned unchanged.
            var lastHit = path.LastIndexOf("/");
            if (-1 < lastHit)
            {
                return path.Substring(0, lastHit);
            }
            return path;
        }

        /// <summary>
        /// シーンID生成用
        /// </summary>
        /// <returns>一意のID</returns>
        private int GenerateSceneInfoUniqueId()
        {
            // Scans every saved id on each call and returns one more than the largest of those ids
            // and the previous result. With saved ids 1, 2 and 5 it returns 6; with an empty list
            // the first id is 1.
            foreach (var info in this.m_sceneInfos)
            {
                this.m_uniqueIdGenerater = Mathf.Max(this.m_uniqueIdGenerater, info.parentInfo.uniqueId);
                foreach (var child in info.childInfos)
                {
                    this.m_uniqueIdGenerater = Mathf.Max(this.m_uniqueIdGenerater, child.uniqueId);
                }
            }
            return ++this.m_uniqueIdGenerater;
        }
    }
}
