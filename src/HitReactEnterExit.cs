using UnityEngine;

public class HitReactEnterExit : StateMachineBehaviour {

	float timer;

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		timer += Time.deltaTime;
		// Clears the hit flag at about 91% of the clip length (length / 1.1), before the state
		// ends.
		if (timer > stateInfo.length / 1.1f) {
			if (animator.GetBool("Block")) {
				// Restores full weight on layer 1 while Block is held so the block pose returns
				// after the hit.
				animator.SetLayerWeight(1, 1f);
			}

			// Timer lives on the behaviour, not the state, so it is reset here and on exit.
			animator.GetComponentInParent<Character>().IsReceivingHit = false;
			timer = 0f;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(animator.GetBool("Block")){
			animator.SetLayerWeight(1,1f);
		}

		animator.GetComponentInParent<Character>().IsReceivingHit = false;
		timer = 0f;
	}
}
