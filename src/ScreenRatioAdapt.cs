/*
 * Rescales the object's local x by screen aspect relative to 3:2 and keeps y and z. For example, x
 * = 3 on a 16:9 screen becomes 3 × 2/3 × 16/9 ≈ 3.56.
 */
using UnityEngine;

public class ScreenRatioAdapt : MonoBehaviour {

	Vector3 initial_position;
	// Use this for initialization
	void Awake () {
		initial_position = new Vector2(transform.localPosition.x, transform.localPosition.y);

		Vector2 rect = new Vector2(initial_position.x / 3.0f * 2.0f, initial_position.y);
		
		float width = Screen.width;
		float height = Screen.height;
		
		float aspect = (width/height);
		
		Vector2 newrect = new Vector2(rect.x * aspect, rect.y);
		transform.localPosition = new Vector3(newrect.x, newrect.y, transform.localPosition.z);
	}
}
