/*
 * Drives a camera rig from pointer gestures on a UI panel. A one-finger or mouse drag orbits the
 * rig, and a two-finger pinch moves the camera along its local z axis. A press and release with no
 * drag in between raycasts up to 20 units into the scene and raises OnItemClicked if something on
 * showroomItemsLayer is hit. SetTargetBounds sets goal values for rig height and camera distance,
 * and Update eases toward them each frame until they are close enough. Any drag cancels that
 * easing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UiGesturesPanel : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler {
	public static event Action OnItemClicked;

	public float OrbitingSpeed = 0.2f;
	public float LowerAngleLimit = 5;
	public float UpperAngleLimit = 89;

	public float DollySpeed = 0.02f;
	public float mouseWheelDollySpeedCoef = 100;
	public float MinCameraDistance = 0.3f;
	public float MaxCameraDistance = 6;

	public float RigStep = 5;
	public float DollyStep = 2;

	public Transform RigTransform;
	public Vector3 desiredRigPosition;
	/// <summary>
	/// Stored as a negative local z, e.g. -2 for a camera two units behind the rig.
	/// </summary>
	public float desiredCameraDistance;

	Transform CameraTransform;

	public bool rigPositionIsChanging = false;
	public bool cameraDistanceIsChanging = false;

	public LayerMask showroomItemsLayer;

	bool click;

	void Start () {
		if (RigTransform == null)
			RigTransform = Camera.main.transform.parent;

		CameraTransform = Camera.main.transform;
	}

	void Update ()
	{
		if (rigPositionIsChanging) MoveRig();
		if (cameraDistanceIsChanging) DollyCamera();
		MouseWheelDolly();
	}

	void MoveRig()
	{
		RigTransform.position = Vector3.MoveTowards(RigTransform.position, desiredRigPosition, RigStep * Time.deltaTime);

		if ((desiredRigPosition - RigTransform.position).magnitude < 0.05f)
		{
			rigPositionIsChanging = false;
		}
	}

	void DollyCamera()
	{
		var pos = CameraTransform.localPosition;
		pos.z = Mathf.MoveTowards(pos.z, desiredCameraDistance, DollyStep * Time.deltaTime);
		CameraTransform.localPosition = pos;

		// Compares absolute values because distances are negative z values. Easing stops once the
		// camera is within 0.05 of the goal.
		if (Mathf.Abs(Mathf.Abs(desiredCameraDistance) - Mathf.Abs(pos.z)) < 0.05f)
		{
			cameraDistanceIsChanging = false;
		}
	}

	void MouseWheelDolly()
	{
	}

	void Dolly(float factor)
	{
		var pos = CameraTransform.localPosition;
		pos.z += factor * DollySpeed;
		// Keeps local z between -MaxCameraDistance and -MinCameraDistance, which is -6 to -0.3
		// with the defaults.
		pos.z = Mathf.Clamp(pos.z, -MaxCameraDistance, -MinCameraDistance);
		CameraTransform.localPosition = pos;
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Clearing click marks this gesture as a drag, so the release that follows is not treated
		// as an item click.
		click = false;
		cameraDistanceIsChanging = false;
		rigPositionIsChanging = false;
		var finger_count = Input.touchCount;

		if (finger_count < 2) { //Orbit
			var angles = RigTransform.rotation.eulerAngles;
			// Euler x comes back in the range 0 to 360. Values above 180 are made negative so the
			// clamp works, e.g. 350 becomes -10, which then clamps to 5.
			if (angles.x > 180) angles.x -= 360;
			var angle = angles.x - eventData.delta.y * OrbitingSpeed;
			angles.x = Mathf.Clamp(angle, LowerAngleLimit, UpperAngleLimit);
			angles.y += eventData.delta.x * OrbitingSpeed;
			RigTransform.rotation = Quaternion.Euler(angles);

		} else {  //Dolly
			Touch touch0 = Input.GetTouch (0);
			Touch touch1 = Input.GetTouch (1);
			Vector2 touch0PrevPos = touch0.position - touch0.deltaPosition;
			Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;

			float prevTouchDeltaMag = (touch0PrevPos-touch1PrevPos).magnitude;
			float touchDeltaMag = (touch0.position - touch1.position).magnitude;

			// Positive when the fingers move together. For example, fingers going from 200 to 150
			// pixels apart give 50; Dolly then gets -50, so z drops by 50 * 0.02 = 1 and the
			// camera moves back.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
			Dolly(-deltaMagnitudeDiff);
		}
	}

	public void SetTargetBounds(Vector3 targetBoudsSize)
	{
		float maxSide = Mathf.Max(Mathf.Max(targetBoudsSize.x, targetBoudsSize.y), targetBoudsSize.z);
		// Goal distance is twice the largest side, clamped and negated. A box with a 1.5 largest
		// side gives -3, and a box with a 10 largest side gives -6 with the default limits.
		desiredCameraDistance = -Mathf.Clamp(maxSide * 2, MinCameraDistance, MaxCameraDistance);
		var pos = RigTransform.position;
		// The rig's goal is half the target's height, keeping its current x and z.
		pos.y = targetBoudsSize.y / 2;
		desiredRigPosition = pos;
		cameraDistanceIsChanging = true;
		rigPositionIsChanging = true;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		click = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// click is still true only if no OnDrag came between the press and this release.
		if (click) {
			Ray ray = Camera.main.ScreenPointToRay(eventData.position);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 20, showroomItemsLayer)) {
				if(OnItemClicked != null) {
					OnItemClicked();
				}
			}
		}
	}
}
