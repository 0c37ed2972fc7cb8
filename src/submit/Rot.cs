/*
 * Turns the object -3 degrees about its local z axis each Update, so speed follows frame rate: 180
 * degrees per second at 60 fps.
 */
using UnityEngine;

namespace submit
{
public class Rot : MonoBehaviour {

	void Update () {
        transform.Rotate(Vector3.forward * -3.0f);
	}
}
}
