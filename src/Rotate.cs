/*
 * Spins the object every frame by rotateSpeed degrees per second about each axis, in local or
 * world Euler angles. Start caches the Transform that Update changes.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class Rotate : MonoBehaviour
{
    public Vector3 rotateSpeed;
    public bool isLocal;
    private Transform me;

    public Rotate()
    {
        isLocal = true;
    }

    public virtual void Start()
    {
        me = transform;
    }

    public virtual void Update()
    {
        if (isLocal) {
            // Scaling by deltaTime keeps the turn rate frame-rate independent: (0, 90, 0) turns a
            // quarter circle per second.
            me.localEulerAngles = me.localEulerAngles + rotateSpeed * Time.deltaTime;
        }
        else  {
            me.eulerAngles = me.eulerAngles + rotateSpeed * Time.deltaTime;
        }
    }
}
