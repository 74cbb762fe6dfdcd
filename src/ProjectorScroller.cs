/*
 * Rebuilds a texture matrix every physics step and passes it to the projector material as
 * _MyProjector. The m13 translation entry advances over time to scroll the projection.
 */
using UnityEngine;
using System;

[Serializable]
[AddComponentMenu("Misc/Projector Scroller")]
public class ProjectorScroller : MonoBehaviour
{
	public  Projector proj;
	public  Matrix4x4 mat;
	private Matrix4x4 matOri;
	private Matrix4x4 mat90;
	public  float scrollSpeed = 0.5f;
	public  float scaleX = 0.1f;
	public  float scaleY = 0.1f;
	public  float scaleZ = 0.1f;
	public  Matrix4x4 matClip;
	private float t;
	
	void Start()
	{
		proj = GetComponent(typeof(Projector)) as Projector;
		mat  = Matrix4x4.identity;
		mat.m03  = 0;
		mat.m13  = 0;
		mat.m22  = 0;
		mat.m23  = 0;
		mat90 = Matrix4x4.TRS(Vector3.zero,Quaternion.EulerRotation(0,90,0),Vector3.one);
		matOri   = mat;
	}
	
	void FixedUpdate() {
		// The scales are inverted, so 0.1 gives a diagonal entry of 0.05.
		mat.m00  = 0.005f / scaleX;
		mat.m11  = 0.005f / scaleY;
		mat.m32  = 0.005f / scaleZ;
		// The offset advances by scrollSpeed per second and wraps back below 1, e.g. 0.5 with a
		// 0.02 step adds 0.01 per step.
		t = mat.m13 + scrollSpeed * Time.fixedDeltaTime;
		if (t >= 1) t -= 1;
		mat.m13  = t;
		
		proj.material.SetMatrix("_MyProjector", mat);
	}
}
