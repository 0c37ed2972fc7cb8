/*
 * Gives MonoBehaviour subclasses a static accessor that searches the scene for a T once and caches
 * it.
 */
using UnityEngine;

public class IMonoSingleton<T>:
	MonoBehaviour
		where T:IMonoSingleton<T>
{
	private static T mInstance;
	public static T instance {
		get {
			if(mInstance != null) {
				return mInstance;
			}
			
			T tempInstance = FindObjectOfType(typeof(T)) as T;
			if(tempInstance == null) {
				// On a miss it logs and returns null without caching, so the next read searches
				// again.
				Debug.LogError (typeof(T).ToString() + "is nothing");
			}else{
				mInstance = tempInstance;
			}
			return mInstance;
		}
	}
}
