using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Lays the road's patterns at the start, one a frame, then tells that loading is complete.
/// </summary>
public class PatternSystem : MonoBehaviour
{
	public GameObject[] patterns;					// road patterns
	public float patternLength;						// length of a pattern along the road

	public event Action OnLoadingCompleteEvent;		// raised once, when loading completes

	public static PatternSystem instance;			// instance

	private bool loadingComplete;

	void Awake()
	{
		instance = this;
	}

	IEnumerator Start()
	{
		for (int i = 0; i < patterns.Length; i++)
		{
			patterns[i].transform.position = new Vector3(0.0f, 0.0f, i * patternLength);
			patterns[i].SetActive(true);
			yield return 0;
		}
		loadingComplete = true;
		if (OnLoadingCompleteEvent != null)
			OnLoadingCompleteEvent();
	}

	public bool GetLoadingComplete()
	{
		return loadingComplete;
	}
}
