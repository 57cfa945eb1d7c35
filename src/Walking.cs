/*
 * Walks a character with its NavMeshAgent and turns it. MoveTo sets the agent's destination and
 * the walk animation; arrival stops both. LookAt and RotateTo turn the character at turnSpeed
 * degrees per second; the actions wait on IsArrived and IsTurned.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class Walking : MonoBehaviour
{
	public NavMeshAgent agent;
	public float turnSpeed = 360f;

	[NonSerialized] bool walking;
	[NonSerialized] bool turning;
	[NonSerialized] Quaternion targetRotation;

	Animator animator;

	void Awake()
	{
		agent = GetComponent<NavMeshAgent>();
		animator = GetComponent<Animator>();
	}

	void Update()
	{
		if (walking && IsArrived())
		{
			Stop(true);
		}

		if (turning)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, turnSpeed * Time.deltaTime);
			turning = Quaternion.Angle(transform.rotation, targetRotation) > 0.5f;
		}
	}

	public void MoveTo(Transform destination)
	{
		turning = false;
		walking = agent.SetDestination(destination.position);
		if (animator != null) animator.SetBool("walk", walking);
	}

	public bool IsArrived()
	{
		return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance + 0.01f;
	}

	/// <summary>
	/// Ends the walk where the character stands; true plays the stop animation.
	/// </summary>
	public void Stop(bool playStopAnimation)
	{
		walking = false;
		agent.ResetPath();
		if (animator != null)
		{
			animator.SetBool("walk", false);
			if (playStopAnimation) animator.Play("stop");
		}
	}

	public void RotateTo(Quaternion rotation)
	{
		targetRotation = rotation;
		turning = true;
	}

	public void LookAt(Transform target)
	{
		Vector3 direction = target.position - transform.position;
		direction.y = 0f;
		if (direction.sqrMagnitude > 0f) RotateTo(Quaternion.LookRotation(direction));
	}

	public bool IsTurned()
	{
		return !turning;
	}
}
