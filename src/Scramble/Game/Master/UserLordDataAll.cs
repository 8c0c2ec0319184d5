/*
 * Plain serializable holder that bundles user_lords, user_lord_materials, lord_equipments and
 * active_user_lord_id into one record with no behaviour of its own.
 */
using UnityEngine;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserLordDataAll
    {
        [SerializeField]
        public LordSetData[] user_lords;
        [SerializeField]
        public UserLordMaterialsData[] user_lord_materials;
        [SerializeField]
        public int[] lord_equipments;
        [SerializeField]
        public int active_user_lord_id;
    }
}
