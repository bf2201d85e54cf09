/*
 * Shows an on-screen joystick driven by the touch state in the static PriledexInput. The base
 * appears where the touch starts, the handle moves with the drag, and both hide on release. Awake
 * copies this sensitivity into PriledexInput, where every reader shares it.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoystickController : MonoBehaviour {

	[SerializeField] private GameObject handlerJoystic;
	[SerializeField] private GameObject baseJoystic;

	private Image handlerJoysticImage;
	private Image baseJoysticImage;
	[SerializeField]
	private float maxHandlerDisplacement = 50.0f;
	[SerializeField]
	private float joystickSensitivity = 30.0f;

	void Awake() {
		if(handlerJoystic != null) {
			handlerJoysticImage = handlerJoystic.GetComponent<Image>();
		}

		if(baseJoystic != null) {
			baseJoysticImage = baseJoystic.GetComponent<Image>();
		}

		PriledexInput.joystickSensitivity = joystickSensitivity;
	}

	void Update() {
		CheckJoystick();
	}

	void CheckJoystick() {
		if(PriledexInput.JoystickOn && (PriledexInput.joystickTouchId != -1)) {
			EnableJoystic(PriledexInput.joysticTouch.position);
		}

		if(PriledexInput.JoystickOff) {
			DisableJoystic();
		}

		if(PriledexInput.Joystick) {
			// The drag is divided by sensitivity, passed through the dead zone, then scaled. With
			// sensitivity 30 and displacement 50, a 15 unit drag gives 0.5, so the handle sits 25
			// units off.
			Vector2 handlerPosition = new Vector2(maxHandlerDisplacement * ApplyDeadZone(PriledexInput.joystickDirection.x / PriledexInput.joystickSensitivity),
				maxHandlerDisplacement * ApplyDeadZone(PriledexInput.joystickDirection.y / PriledexInput.joystickSensitivity));
			handlerJoystic.GetComponent<RectTransform>().anchoredPosition = handlerPosition;
		}
	}

	public static float ApplyDeadZone(float value) {
		// Magnitudes under 0.15 become 0, and larger ones pass unscaled, so output jumps from 0
		// straight to 0.15.
		if(Mathf.Abs(value) < 0.15f) {
			return 0.0f;
		}

		return value;
	}

	void EnableJoystic(Vector2 joysticPosition) {
		baseJoystic.GetComponent<RectTransform>().position = joysticPosition;

		handlerJoysticImage.enabled = true;
		baseJoysticImage.enabled = true;
	}

	void DisableJoystic() {
		handlerJoysticImage.enabled = false;
		baseJoysticImage.enabled = false;
	}
}
