using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class IdleAnimatorScript : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, Int32 layerIndex)
	{
		Int32 nextIdle = animator.GetInteger("RandomIdle");
		while (nextIdle == animator.GetInteger("RandomIdle"))
		{
			nextIdle = Random.Range(0, 7);
		}
		
		animator.SetInteger("RandomIdle", nextIdle);
	}
}
