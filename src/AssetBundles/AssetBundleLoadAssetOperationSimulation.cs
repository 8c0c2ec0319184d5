/*
 * Wraps an object that is already loaded as a load-asset operation that is finished from the
 * start. Callers can read it the same way as a real bundle load, without waiting.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
    {
        private UnityEngine.Object m_SimulatedObject;

        public AssetBundleLoadAssetOperationSimulation(UnityEngine.Object simulatedObject)
        {
            m_SimulatedObject = simulatedObject;
        }

        /// <summary>
        /// The as cast gives null when the stored object is not of type T.
        /// </summary>
        public override T GetAsset<T>()
        {
            return m_SimulatedObject as T;
        }

        public override UnityEngine.Object GetAsset()
        {
            return m_SimulatedObject;
        }

        /// <summary>
        /// Returns false at once, because there is no loading work to advance.
        /// </summary>
        public override bool Update()
        {
            return false;
        }

        public override bool IsDone()
        {
            return true;
        }
    }
}
