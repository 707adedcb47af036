using System;
using UnityEngine;

/// <summary>
/// Plays the tween animations set on an object, found by name.
/// </summary>
public class DoTweenAnimtions : MonoBehaviour {
    public void PlayAnim(string animName, Transform target, Action callBack = null) {
    }
}
