/*
 * Base class giving each subclass a static Instance, found once with FindObjectOfType and then
 * cached. The cache is cleared when that object is destroyed. destroyAllObjects removes the
 * instance's children.
 */
using UnityEngine;

namespace callevan
{
	/// <summary>
	/// MonoBehaviour用基底
	/// </summary>
	public class SingletonMonoBehaviour<T>: MonoBehaviour where T : MonoBehaviour {
		private static T instance;
		public static T Instance {
			get {
				if (instance == null) {
					// If none exists, an error is logged and null is returned, and every later
					// access searches again.
					instance = (T)FindObjectOfType (typeof(T));
					if (instance == null) {
						Debug.LogError (typeof(T) + "is nothing");
					}
				}
				
				return instance;
			}
		}

		void OnDestroy()
		{
			if (instance == this) {
				instance = null;
			}
		}

		/// <summary>
		/// シングルトンが存在しないか
		/// </summary>
		public static bool isNull()
		{
			return (instance == null);
		}

		public virtual void destroyAllObjects()
		{
			// Destroy is deferred to the end of the frame, so childCount stays fixed and every
			// child is reached.
			for (int i = 0; i < this.transform.childCount; ++i) {
				Destroy(this.transform.GetChild(i).gameObject);
			}
		}

	}
}
