/*
 * At Start, puts this object's renderer on the named sorting layer with the given order; later
 * field changes are not applied.
 */
using UnityEngine;


namespace callevan {

	public class SetSortingLayer : MonoBehaviour {

		public string LayerName;
		public int OrderInLayer;

		// Use this for initialization
		void Start () {

			renderer.sortingLayerName = this.LayerName;
			renderer.sortingOrder = this.OrderInLayer;

		}
    	

	}
}
