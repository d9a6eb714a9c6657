using UnityEngine;

/// <summary>
/// The state of the race being run.
/// </summary>
public class GameAttribute : MonoBehaviour
{
	public bool pause;								// race paused
	public bool suspended;							// race suspended while the app is away
	public bool isPlaying;							// a race is on
	public float life;								// rider's life; at 0 the rider is down
	public int bill;								// bills picked up in this run
	public float distance;							// distance run

	public static GameAttribute gameAttribute;		// instance

	void Awake()
	{
		gameAttribute = this;
	}

	public void Pause()
	{
		pause = true;
	}
}
