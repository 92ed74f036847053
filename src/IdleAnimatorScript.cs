/*
 * On entering its animator state, picks a new RandomIdle value from 0 to 6 that differs from the
 * current one.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class IdleAnimatorScript : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		int nextIdle = animator.GetInteger("RandomIdle");
		// A current value outside 0 to 6 exits after the first draw.
		while (nextIdle == animator.GetInteger("RandomIdle"))
		{
			nextIdle = Random.Range(0, 7);
		}
		
		animator.SetInteger("RandomIdle", nextIdle);
	}
}
