/*
 * Turns the touch gestures read from PriledexInput each frame into BaseInputs commands. Joystick
 * drag moves the character, and taps and swipes throw punches. A downward swipe dodges, and a
 * double tap holds a block.
 */
using System.Collections;
using UnityEngine;
using VelviZa;

public class PlayerInputs : BaseInputs {
	/// <summary>
	/// Remembers the side of the last punch so that taps and upward swipes alternate hands; hooks
	/// update it too.
	/// </summary>
	private AttackSide lastSide = AttackSide.Left;

	void OnDisable() {
		HorizontalMove(0.0f);
		VerticalMove(0.0f);
	}

	void Update() {
		GetMovementInput();
		GetAttackInput();
	}

	void GetMovementInput() {
		if(PriledexInput.joystick) {
			HorizontalMove(JoystickController.ApplyDeadZone(PriledexInput.joystickDirection.x / PriledexInput.joystickSensitivity));
			VerticalMove(JoystickController.ApplyDeadZone(PriledexInput.joystickDirection.y / PriledexInput.joystickSensitivity));
		}
		else {
			HorizontalMove(0.0f);
			VerticalMove(0.0f);
		}
	}

	void GetAttackInput() {
		if(PriledexInput.TapOn) { }

		// Each gesture is checked separately, so several commands can fire in the same frame.
		if(PriledexInput.TapOff) {
			if(lastSide == AttackSide.Left) {
				Attack(AttackSide.Right, AttackType.Jab);
				lastSide = AttackSide.Right;
			}
			else {
				Attack(AttackSide.Left, AttackType.Jab);
				lastSide = AttackSide.Left;
			}
		}

		if(PriledexInput.Tap) { }

		if(PriledexInput.SwipeLeft) {
			// A left swipe throws the right hook, and a right swipe the left one.
			Attack(AttackSide.Right, AttackType.Hook);
			lastSide = AttackSide.Right;
		}

		if(PriledexInput.SwipeRight) {
			Attack(AttackSide.Left, AttackType.Hook);
			lastSide = AttackSide.Left;
		}

		if(PriledexInput.SwipeUp) {
			if(lastSide == AttackSide.Left) {
				Attack(AttackSide.Right, AttackType.Uppercut);
				lastSide = AttackSide.Right;
			}
			else {
				Attack(AttackSide.Left, AttackType.Uppercut);
				lastSide = AttackSide.Left;
			}
		}

		if(PriledexInput.SwipeDown) {
			StartCoroutine(Dodge());
		}

		if(PriledexInput.DoubleTapOn) {
			BlockStart();
		}

		if(PriledexInput.DoubleTapOff) {
			BlockEnd();
		}
	}

	public IEnumerator Dodge() {
		DodgeStart();
		yield return new WaitForSeconds(0.25f);
		DodgeEnd();
	}
}
