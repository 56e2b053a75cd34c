/*
 * Lets the user drag a sun object to steer a light rig. With one finger, or with a mouse, the sun
 * rig turns toward the pointer's hit on a horizontal plane, and the light rig's yaw follows it.
 * With two or more fingers, the sun slides up or down on a vertical plane, and Update tilts the
 * light's pitch every frame by the sun's height. OnSunBeginDrag must run before OnSunDrag, because
 * it picks the mode and sets up the plane. OnSunEndDrag stops the tilt and drops the sun back to
 * height zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class SunSpaget : MonoBehaviour {
	public LayerMask SunPlaneLayer;
	public LayerMask VerticalSlidingPlaneLayer;
	public Transform SunRig;
	public Transform Sun;
	public Transform LightRig;
	public Transform VerticalSlidingPlane;
	public float maxSunSlideAngle=30;
	public float maxLightElevationAngle=89;
	public float minLightElevationAngle=1;
	public float lightAngleChangePace=1;
	private Camera cam;
	private bool horizontal=false;
	private bool verticalDragging;
	void Start () {
		cam=Camera.main;
	}
	public void OnSunDrag(BaseEventData eventData){
		PointerEventData ped=eventData as PointerEventData;
		if (horizontal) {
			RaycastHit hit;
			Ray ray=cam.ScreenPointToRay (ped.position);
			// The ray reaches at most 20 units and only hits SunPlaneLayer, so a pointer off the
			// plane leaves the rig unchanged.
			if (Physics.Raycast (ray, out hit, 20, SunPlaneLayer)) {
				Debug.DrawRay (ray.origin, hit.point - ray.origin, Color.yellow);
				SunRig.LookAt (hit.point, SunRig.up);
				Vector3 LightRigEulerAngles=LightRig.rotation.eulerAngles;
				// The current pitch is kept, roll is zeroed, and yaw is the sun rig's yaw plus
				// 180, so the light faces back from the sun; a sun yaw of 30 gives a light yaw of
				// 210.
				LightRig.rotation=Quaternion.Euler (LightRigEulerAngles.x, SunRig.rotation.eulerAngles.y + 180.0f, 0.0f);
			}
		} else {
			RaycastHit hit;
			Ray ray=cam.ScreenPointToRay (ped.position);
			if (Physics.Raycast (ray, out hit, 20, VerticalSlidingPlaneLayer)) {
				Debug.DrawRay (ray.origin, hit.point - ray.origin, Color.yellow);
				Vector3 sunPosition=Sun.position;
				// Only the height follows the pointer; x and z stay where they were.
				sunPosition.y=hit.point.y;
				Sun.position=sunPosition;
			}
		}
	}
	public void OnSunBeginDrag(BaseEventData eventData){
		int fingers=Input.touchCount;
		PointerEventData ped=eventData as PointerEventData;
		// A mouse reports zero touches, so it always drags horizontally.
		horizontal=fingers<2;
		VerticalSlidingPlane.gameObject.SetActive (!horizontal);
		if (!horizontal) {
			// The plane faces the origin and sits on the sun, so vertical drags hit a surface
			// through the sun.
			VerticalSlidingPlane.LookAt(Vector3.zero);
			VerticalSlidingPlane.position=Sun.position;
			verticalDragging=true;
		}
	}
	public void OnSunEndDrag(BaseEventData eventData){
		verticalDragging=false;
		Vector3 sunPosition=Sun.position;
		sunPosition.y=0;
		Sun.position=sunPosition;
	}
	void Update(){
		if (verticalDragging) {
			Vector3 LightRigEulerAngles=LightRig.rotation.eulerAngles;
			// The tilt rate grows with the sun's height: at y 0.5 and pace 1, pitch rises 0.5
			// degrees per frame, and it falls when y is negative, clamped to the 1 to 89 range.
			float xDelta=Sun.position.y*lightAngleChangePace;
			float x=Mathf.Clamp(LightRigEulerAngles.x+xDelta,minLightElevationAngle,maxLightElevationAngle);
			LightRigEulerAngles.x=x;
			LightRig.rotation=Quaternion.Euler(LightRigEulerAngles);
		}
	}
}
