/*
 * Spins this object every frame about its own axes at localRotation degrees per second.
 */
using UnityEngine;
using System;

[Serializable]
public class Rotator : MonoBehaviour {
	public Vector3 localRotation;
	public Transform me;
	
	void Start ()
	{
		me = transform;
	}
	
	
	void Update ()
	{
		me.Rotate(localRotation * Time.deltaTime, Space.Self);
	}
}
