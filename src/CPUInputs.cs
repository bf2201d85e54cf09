/*
 * Drives a fighting character without a player by sending the movement, attack, block and dodge
 * commands that BaseInputs offers. A coroutine loop runs in passes. Each pass issues a command for
 * the current stance. At most once per timeBetweenStateChange seconds, it also re-rolls the stance
 * from stamina, the two health ratios and the tuning weights. Commands only set target speeds or
 * start attacks and short block or dodge coroutines. Update eases the real speeds toward those
 * targets every frame and forwards them. Distances and ratios are first bucketed into three levels
 * by the threshold fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VelviZa;

public class CPUInputs : BaseInputs {
	public enum CpuStance {
		Attacking,
		Defending,
		Disengaging,
	}

	public enum DistanceLevel {
		Near,
		Medium,
		Far,
	}

	public enum ValueLevel {
		Low,
		Medium,
		High,
	}

	[Header("Character references")]
	public Character controlledCharacter = null;
	public Character foeCharacter = null;

	[Header("Distance definition")]
	public float nearDistanceThreshold = 1.25f;
	public float farDistanceThreshold = 2.5f;

	[Header("Health levels")]
	public float lowHealthThreshold = 0.25f;
	public float highHealthThreshold = 0.75f;

	[Header("Stamina levels")]
	public float lowStaminaThreshold = 0.25f;
	public float highStaminaThreshold = 0.75f;

	[Header("Behaviour parameters")]
	[Range(0.1f, 0.5f), Tooltip("Time that must elapse before thinking about changing the stance.")]
	public float timeBetweenStateChange;
	[Range(0.1f, 0.5f), Tooltip("Time that must elapse between actions in a given stance.")]
	public float timeBetweenActions;
	[Space]
	[Range(0.0f, 1.0f), Tooltip("How often the IA aquires an attacking stance.")]
	public float aggresivityLevel;
	[Range(0.0f, 1.0f), Tooltip("How IA will prefer blocking instead of dodging when defending.")]
	public float blockWeight;
	[Range(0.0f, 1.0f), Tooltip("How strongly the IA cares about health difference between him and his foe in terms of aggresiveness.")]
	public float competitiveness;
	[Range(0.0f, 1.0f), Tooltip("How strongly the IA maintains a given decision.")]
	public float stubbornness;

	[Header("Debug")]
	public Text debugText;

	/// <summary>
	/// Starts as Defending, so the first passes of the loop issue defensive commands before any
	/// stance roll.
	/// </summary>
	private CpuStance currentStance = CpuStance.Defending;

	private bool isCpuActive = false;
	/// <summary>
	/// Last computed chance of entering Attacking. It can leave 0..1, which Chance reads as never
	/// or always; the debug text shows it clamped.
	/// </summary>
	private float attackingChance = 0.0f;

	/// <summary>
	/// Grows by 0.1 each time a roll keeps the same stance and drops to 0 on a change; before any
	/// roll it is 1.0.
	/// </summary>
	private float repeatingStancesOffset = 1.0f;

	private float currentHorizontalSpeed = 0.0f;
	/// <summary>
	/// Velocity state owned by SmoothDamp; it must persist between frames for the easing to stay
	/// continuous.
	/// </summary>
	private float currentHorizontalDelta = 0.0f;
	private float targetHorizontalSpeed = 0.0f;

	private float currentVerticalSpeed = 0.0f;
	private float currentVerticalDelta = 0.0f;
	private float targetVerticalSpeed = 0.0f;

	public bool IsCpuActive { get { return isCpuActive; } }

	void Start() {
		StartCpu();
	}

	void OnDisable() {
		// Disabling stops the decision loop, so StartCpu can start it again.
		isCpuActive = false;
		targetVerticalSpeed = 0.0f;
		targetHorizontalSpeed = 0.0f;
	}

	void Update() {
		// While inactive, the speeds are forced to zero every frame and still forwarded below, so
		// the character stands still.
		if(isCpuActive == false) {
			currentHorizontalSpeed = 0.0f;
			currentVerticalSpeed = 0.0f;
		}
		else {
			// A 0.5 second smoothing time means a new target is reached over several frames
			// instead of snapping.
			currentHorizontalSpeed = Mathf.SmoothDamp(currentHorizontalSpeed, targetHorizontalSpeed, ref currentHorizontalDelta, 0.5f);
			currentVerticalSpeed = Mathf.SmoothDamp(currentVerticalSpeed, targetVerticalSpeed, ref currentVerticalDelta, 0.5f);
		}

		HorizontalMove(currentHorizontalSpeed);
		VerticalMove(currentVerticalSpeed);

		if(debugText != null) {
			debugText.text = string.Format("Cpu active: {0}\nCurrent stance: {1}\nHor. speed: {2:0.00}\nVert. speed: {3:0.00}\nAttack chance: {4:0}%",
				IsCpuActive, currentStance, currentHorizontalSpeed, currentVerticalSpeed, Mathf.Clamp01(attackingChance) * 100.0f);
		}
	}

	public void StartCpu() {
		// StartCoroutine runs the body up to its first yield at once, which sets isCpuActive, so a
		// second call cannot start a second loop.
		if(isCpuActive == false) {
			StartCoroutine(CpuSequence());
		}
	}

	public void StopCpu() {
		isCpuActive = false;
		// Also stops any block or dodge coroutine mid-way, so a block it was holding ends here.
		StopAllCoroutines();
		// BlockEnd is sent only while a block is actually held, so stopping never releases a block
		// that was not started.
		if(controlledCharacter != null && controlledCharacter.IsBlocking) {
			BlockEnd();
		}
	}

	private void CheckAndIssueCommand() {
		switch(currentStance) {
			case CpuStance.Attacking:
				AttackingStanceCommand();
				break;
			case CpuStance.Defending:
				DefendingStanceCommand();
				break;
			case CpuStance.Disengaging:
				RestingStanceCommand();
				break;
			default:
				break;
		}
	}

	private void AttackingStanceCommand() {
		DistanceLevel distance = GetCurrentDistance();

		// Out of reach, it walks forward at full vertical speed with sideways jitter. The range
		// (-0.75, 0.75) gives mean 0 and sigma 0.75, so values beyond ±0.75 also occur.
		if(distance == DistanceLevel.Medium || distance == DistanceLevel.Far) {
			targetHorizontalSpeed = NextGaussianRanged(-0.75f, 0.75f);
			targetVerticalSpeed = 1.0f;
		}
		else {
			// Side is a coin flip between Left and Right; type picks one of the first
			// three attack types (Range max is exclusive).
			AttackSide dir = Chance(0.5f) ? AttackSide.Left : AttackSide.Right;
			int type = UnityEngine.Random.Range(0, 3);

			Attack(dir, (AttackType)type);

			targetHorizontalSpeed = NextGaussianRanged(-0.75f, 0.75f);
			// After the punch it stops advancing but keeps strafing.
			targetVerticalSpeed = 0.0f;
		}
	}

	private void DefendingStanceCommand() {
		DistanceLevel distance = GetCurrentDistance();

		// Up close, it strafes and backs off (vertical mean -0.5). It blocks with probability
		// blockWeight and otherwise dodges.
		if(distance == DistanceLevel.Near) {
			targetHorizontalSpeed = NextGaussianRanged(-1.0f, 1.0f);
			targetVerticalSpeed = NextGaussianRanged(-1.0f, 0.0f);

			if(Chance(blockWeight)) {
				// Hold time is timeBetweenActions minus a Gaussian whose mean and sigma are a
				// quarter of it. With 0.4, that is 0.4 minus about 0.1 ± 0.1, roughly 0.3 seconds.
				StartCoroutine(BlockSequence(timeBetweenActions - NextGaussianRanged(0.0f, timeBetweenActions * 0.5f)));
			}
			else {
				StartCoroutine(DodgeSequence(timeBetweenActions - NextGaussianRanged(0.0f, timeBetweenActions * 0.5f)));
			}
		}
		else if(distance == DistanceLevel.Medium) {
			targetHorizontalSpeed = NextGaussianRanged(-1.0f, 1.0f);
			targetVerticalSpeed = NextGaussianRanged(-0.5f, 0.5f);
		}
		else {
			// At far range the vertical mean is +0.5, so it drifts toward the foe.
			targetHorizontalSpeed = NextGaussianRanged(-1.0f, 1.0f);
			targetVerticalSpeed = NextGaussianRanged(0.0f, 1.0f);
		}
	}

	private void RestingStanceCommand() {
		DistanceLevel distance = GetCurrentDistance();

		// Disengaging backs away at full speed until the foe is Far, then mostly stands still,
		// shuffling sideways on about one pass in five.
		if(distance == DistanceLevel.Near || distance == DistanceLevel.Medium) {
			targetHorizontalSpeed = NextGaussianRanged(-0.25f, 0.25f);
			targetVerticalSpeed = -1.0f;
		}
		else {
			targetHorizontalSpeed = Chance(0.2f) ? NextGaussianRanged(-0.5f, 0.5f) : 0.0f;
			targetVerticalSpeed = 0.0f;
		}
	}

	private void CheckAndChangeStance() {
		CpuStance previousStance = currentStance;
		ValueLevel stamina = GetCurrentStamina();

		// Low stamina overrides everything: the stance becomes Disengaging without a roll.
		if(stamina == ValueLevel.Low) {
			currentStance = CpuStance.Disengaging;
		}
		else {
			CalculateAttackStanceChance(previousStance);

			// Adds Gaussian noise with sigma 0.25 to the chance before rolling.
			if(Chance(attackingChance + NextGaussianRanged(-0.25f, 0.25f))) {
				currentStance = CpuStance.Attacking;
			}
			else {
				currentStance = CpuStance.Defending;
			}
		}

		// The counter grows for any repeated stance, Disengaging included, but only Attacking and
		// Defending read it.
		if(previousStance == currentStance) {
			repeatingStancesOffset += 0.1f;
		}
		else {
			repeatingStancesOffset = 0.0f;
		}
	}

	private void CalculateAttackStanceChance(CpuStance previousStance) {
		attackingChance = aggresivityLevel;

		// The longer it has attacked, the lower the chance; the longer it has defended, the
		// higher; stubbornness 1 cancels both. Example: aggresivityLevel 0.5, offset 0.2 after
		// Defending and stubbornness 0.5 give 0.5 + 0.2 × 0.5 = 0.6.
		if(previousStance == CpuStance.Attacking) {
			attackingChance -= repeatingStancesOffset * (1.0f - stubbornness);
		}
		if(previousStance == CpuStance.Defending) {
			attackingChance += repeatingStancesOffset * (1.0f - stubbornness);
		}

		// With both ratios in 0..1, advantage lies in -1..1 and maps to a rate of 1 when far
		// behind and 0 when far ahead. Own 0.25 against foe 0.75 gives -0.5 and a rate of 0.75.
		// Lerp clamps its factor to 0..1, so competitiveness 0.4 moves 0.6 to 0.6 + 0.4 × 0.3 =
		// 0.72.
		float advantageRate = 1.0f - (GetCurrentAdvantage() + 1.0f) * 0.5f;
		attackingChance = Mathf.Lerp(attackingChance, 1.0f, competitiveness * advantageRate);
	}

	private DistanceLevel GetCurrentDistance() {
		float distance = Vector3.Distance(controlledCharacter.transform.position, foeCharacter.transform.position);

		if(distance < nearDistanceThreshold)
			return DistanceLevel.Near;

		if(distance < farDistanceThreshold)
			return DistanceLevel.Medium;

		return DistanceLevel.Far;
	}

	private ValueLevel GetCurrentHealth() {
		HealthBehaviour health = controlledCharacter.GetComponent<HealthBehaviour>();
		// A missing HealthBehaviour counts as Medium.
		if(health != null) {
			if(health.CurrentHealthRatio < lowHealthThreshold)
				return ValueLevel.Low;

			if(health.CurrentHealthRatio < highHealthThreshold)
				return ValueLevel.Medium;

			return ValueLevel.High;
		}

		return ValueLevel.Medium;
	}

	private ValueLevel GetFoeHealth() {
		HealthBehaviour health = foeCharacter.GetComponent<HealthBehaviour>();
		if(health != null) {
			if(health.CurrentHealthRatio < lowHealthThreshold)
				return ValueLevel.Low;

			if(health.CurrentHealthRatio < highHealthThreshold)
				return ValueLevel.Medium;

			return ValueLevel.High;
		}

		return ValueLevel.Medium;
	}

	private ValueLevel GetCurrentHealthDifference() {
		ValueLevel controlledHealth = GetCurrentHealth();
		ValueLevel foeHealth = GetFoeHealth();

		// Absolute gap between the two level ordinals, read back as a level. Low against High
		// gives 2, which reads as High; equal levels give Low.
		return (ValueLevel)Mathf.Abs((int)controlledHealth - (int)foeHealth);
	}

	private float GetCurrentAdvantage() {
		HealthBehaviour controlledHealth = controlledCharacter.GetComponent<HealthBehaviour>();
		HealthBehaviour foeHealth = foeCharacter.GetComponent<HealthBehaviour>();

		// Reports an even fight (0) if either character lacks a HealthBehaviour.
		if(controlledHealth != null && foeHealth != null) {
			return controlledHealth.CurrentHealthRatio - foeHealth.CurrentHealthRatio;
		}

		return 0.0f;
	}

	private ValueLevel GetCurrentStamina() {
		StaminaBehaviour stamina = controlledCharacter.GetComponent<StaminaBehaviour>();
		// A missing StaminaBehaviour counts as Medium, so the CPU never disengages for lack of
		// one.
		if(stamina != null) {
			if(stamina.CurrentStaminaRatio < lowStaminaThreshold)
				return ValueLevel.Low;

			if(stamina.CurrentStaminaRatio < highStaminaThreshold)
				return ValueLevel.Medium;

			return ValueLevel.High;
		}

		return ValueLevel.Medium;
	}

	private static bool Chance(float chance) {
		// Random.value spans 0..1 inclusive, so a chance of 0 or less never hits and one above 1
		// always does.
		return (UnityEngine.Random.value < chance);
	}

	private static float NextGaussian(float mu = 0.0f, float sigma = 1.0f) {
		float rand_1 = UnityEngine.Random.value;
		float rand_2 = UnityEngine.Random.value;

		// Box–Muller transform: two uniform samples give one standard normal sample, which is then
		// scaled by sigma and shifted by mu.
		float gauss = Mathf.Sqrt(-2.0f * Mathf.Log(rand_1)) * Mathf.Sin(2.0f * Mathf.PI * rand_2);

		return mu + sigma * gauss;
	}

	/// <summary>
	/// Mean is the midpoint and sigma half the width, so about 68% of samples fall inside the
	/// range, and swapped bounds give the same distribution. For example, (0, 1) gives mean 0.5 and
	/// sigma 0.5.
	/// </summary>
	public static float NextGaussianRanged(float min, float max) {
		if(max > min) {
			return NextGaussian((min + max) * 0.5f, (max - min) * 0.5f);
		}
		else {
			return NextGaussian((min + max) * 0.5f, (min - max) * 0.5f);
		}
	}

	private IEnumerator CpuSequence() {
		isCpuActive = true;

		// The clock starts with the loop, so the first stance roll comes only after
		// timeBetweenStateChange has passed.
		float time = Time.time;

		while(isCpuActive) {
			CheckAndIssueCommand();

			// The stance is checked once more than timeBetweenStateChange seconds of game time
			// have passed since the last check, however long the waits between passes.
			if(Time.time - time > timeBetweenStateChange) {
				time = Time.time;
				CheckAndChangeStance();
			}

			// The pause has mean and sigma both equal to timeBetweenActions, so it varies widely
			// from pass to pass.
			yield return new WaitForSeconds(NextGaussian(timeBetweenActions, timeBetweenActions));
		}
	}

	private IEnumerator BlockSequence(float time) {
		BlockStart();
		yield return new WaitForSeconds(time);
		BlockEnd();
	}

	private IEnumerator DodgeSequence(float time) {
		DodgeStart();
		yield return new WaitForSeconds(time);
		DodgeEnd();
	}
}
