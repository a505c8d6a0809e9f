using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The stick on the backImg image: the finger's offset from the image's centre over half its size,
/// clamped to length 1, and back to 0 when the finger lifts.
/// </summary>
public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {

	Vector2 inputVector;

	public void OnDrag(PointerEventData ped) {
		RectTransform rt = GetComponent<RectTransform>();
		Vector2 pos = ped.position - (Vector2)rt.position;
		inputVector = new Vector2(pos.x / (rt.rect.width / 2), pos.y / (rt.rect.height / 2));
		inputVector = inputVector.magnitude > 1 ? inputVector.normalized : inputVector;
	}

	public void OnPointerDown(PointerEventData ped) {
		OnDrag(ped);
	}

	public void OnPointerUp(PointerEventData ped) {
		inputVector = Vector2.zero;
	}

	public float Horizontal() {
		return inputVector.x;
	}

	public float Vertical() {
		return inputVector.y;
	}
}
