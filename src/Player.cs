using UnityEngine;

/// <summary>
/// The hero: shoots the rope, reels it in and out, swings and lets go.
/// </summary>
public class Player : MonoBehaviour {
    public Rigidbody2D rigidBody2D;
    public PropService m_propService;
    public bool isLive;
    public bool isStartState;       // still at the start point, before the first shot

    public void reset() {
    }

    public void reset(Vector3 startPos) {
    }

    public void Shoot() {
    }

    public void Shoot_left() {
    }

    public void Break() {
    }

    public void shrink() {
    }

    public void Extend() {
    }

    public void unExtend() {
    }

    public void swing(lineForceDir dir) {
    }

    public void BeAttacked() {
    }

    public void setDie() {
    }

    public void setResurgence() {
    }
}
