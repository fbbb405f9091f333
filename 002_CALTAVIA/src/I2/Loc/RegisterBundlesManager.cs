/*
 * Adds itself to ResourceManager's bundle manager list while enabled and removes itself when
 * disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class RegisterBundlesManager : MonoBehaviour, IResourceManager_Bundles
	{
        public void OnEnable()
		{
			// The Contains check keeps a second OnEnable from adding a duplicate entry.
			if (!I2.Loc.ResourceManager.pInstance.mBundleManagers.Contains (this))
				I2.Loc.ResourceManager.pInstance.mBundleManagers.Add( this );
		}
		
        public void OnDisable()
		{
			I2.Loc.ResourceManager.pInstance.mBundleManagers.Remove( this );
		}

        public T LoadFromBundle<T>(string path) where T : Object
		{
			return null;
		}
	}
}
