using UnityEngine;

/// <summary>
/// The game camera. In the race, once the intro animation is over, it follows the player's car.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public Vector3 offset;							// camera position from the car in the race

	public static CameraFollow instace;				// instance

	void Awake()
	{
		instace = this;
	}

	void Update()
	{
		if (GameController.instace.IsPlaying() && !ShopCharacter.instance.IsAnimation())
			transform.position = ShopCharacter.instance.GetPlayer().transform.position + offset;
	}
}
