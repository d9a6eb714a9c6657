using UnityEngine;

/// <summary>
/// The car chasing the player in the race intro.
/// </summary>
public class ControllerEnemyFollow : MonoBehaviour
{
	public GameObject[] headLights;					// head lights
	public float speed;								// chase speed

	void Update()
	{
		if (ShopCharacter.instance.IsEnemyAnimation())
			transform.position += Vector3.forward * speed * Time.deltaTime;
	}

	public void TurnHeadLightsOn()
	{
		foreach (GameObject light in headLights)
			light.SetActive(true);
	}

	public void TurnHeadLightsOff()
	{
		foreach (GameObject light in headLights)
			light.SetActive(false);
	}
}
