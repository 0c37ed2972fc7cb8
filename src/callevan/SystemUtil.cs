/*
 * Serializable generic key/value pair, plus a closed float-to-Vector3 form usable as a field type.
 */
using System;
using UnityEngine;

namespace callevan
{
	/**
	 * Key-Value構造のクラス.
	 */
	[System.Serializable]
	public class KeyValue<K,V>
	{
		public K Key;
		public V Value;
	}
	[System.Serializable]
	public class KeyValueFloatVector3 : KeyValue<float,Vector3> {}
}
