// Stand-in for the FingerGestures plug-in: the gesture events that the host in example/ sends to the
// game's scripts as the messages OnFingerDown, OnTap and OnPinch.
using UnityEngine;

public class FingerDownEvent
{
	/// <summary>
	/// The object under the finger.
	/// </summary>
	public GameObject Selection;
	public ScreenRaycastData Raycast;
}
public struct ScreenRaycastData
{
	public RaycastHit Hit3D;
}
public class TapGesture
{
}
public class PinchGesture
{
	public ContinuousGesturePhase Phase;
	public float Delta;
}
public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}
