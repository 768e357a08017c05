/*
 * WallData is an asset of surface flags read by MovmentController: standing, running, stickiness,
 * jump reset and the steepest standable angle. Wall attaches one of these assets to an object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Wall", menuName = "ScriptableObjects/Wall", order = 1)]
public class WallData : ScriptableObject {
    public bool CanStand;
    public bool CanRun;
    public bool Sticky;
    public bool CanHold;
    public bool ResetsJump;
    public float SlidingAngle;
}

public class Wall : MonoBehaviour {
    public WallData data;

}
