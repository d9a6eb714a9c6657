/*
 * Passes rider animation calls to one Animator: playing the Idle or Run state, setting the
 * PlayerId integer, and restoring normal speed.
 */
using UnityEngine;

/// <summary>
/// The rider's animations.
/// </summary>
public class AnimatorController : MonoBehaviour
{
	public Animator rider;							// rider's animator

	public void Resume() { rider.speed = 1.0f; }
	public void SetPlayerId(int id) { rider.SetInteger("PlayerId", id); }
	public void PlayerIdle() { rider.Play("Idle"); }
	public void CharacterRun() { rider.Play("Run"); }
}
