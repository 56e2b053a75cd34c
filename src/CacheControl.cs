/*
 * Button hook that empties Unity's asset bundle download cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class CacheControl : MonoBehaviour
{
	public void ClearCache()
	{
	        Caching.CleanCache();
	}
}
