/*
 * Plain serializable record that pairs a Transform with three float settings and has no logic.
 */
using UnityEngine;

[System.Serializable]
public struct Stop
{
    public Transform transform;
    public float travelSpeed;
    public float targetTime;
    public float stopTime;
}
