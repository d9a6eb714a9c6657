using UnityEngine;

/// <summary>
/// A car: its lights and pilot, and its run in the race, where an impulse speeds it up, a shield
/// protects it and a full multiply counts its run twice, each for itemTime seconds.
/// </summary>
public class Controller : MonoBehaviour
{
	public GameObject[] policeLights;				// police lights
	public GameObject[] headLights;					// head lights
	public float headLightsOn;						// seconds the head lights stay on when blinking
	public float headLightsOff;						// seconds they stay off
	public GameObject pilot;						// pilot on the car
	public float speed;								// race speed
	public float impulseSpeed;						// speed factor of an impulse
	public float itemTime;							// seconds an impulse, a shield or a full multiply lasts

	private float impulseEnd;						// time the impulse ends
	private float shieldEnd;						// time the shield ends
	private float fullMultiplyEnd;					// time the full multiply ends

	void Update()
	{
		if (GameAttribute.gameAttribute.pause || GameAttribute.gameAttribute.life <= 0.0f)
			return;
		float run = speed * Time.deltaTime * (Time.time < impulseEnd ? impulseSpeed : 1.0f);
		transform.position += Vector3.forward * run;
		GameAttribute.gameAttribute.distance += Time.time < fullMultiplyEnd ? 2.0f * run : run;
	}

	private void SetLights(GameObject[] lights, bool on)
	{
		foreach (GameObject light in lights)
			light.SetActive(on);
	}

	public void TurnPoliceLightsOn() { SetLights(policeLights, true); }
	public void TurnPoliceLightsOff() { SetLights(policeLights, false); }
	public void TurnHeadLightsOn() { SetLights(headLights, true); }
	public void TurnHeadLightsOff() { SetLights(headLights, false); }

	public void EnablePilot() { pilot.SetActive(true); }
	public void DisablePilot() { pilot.SetActive(false); }

	public void Impulse() { impulseEnd = Time.time + itemTime; }
	public void Shield() { shieldEnd = Time.time + itemTime; }
	public void FullMultiply() { fullMultiplyEnd = Time.time + itemTime; }

	public bool IsShielded()
	{
		return Time.time < shieldEnd;
	}
}
