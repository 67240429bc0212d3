using UnityEngine;
using UnityEngine.UI;

public class PickupUI : MonoBehaviour

{
	[Header("UI")]
	[Tooltip("The text fields for each of the pickups.")]
	public Text[] pickupText;
	[Tooltip("The score gained for picking up each type of pickup.")]
	public float[] pickupScore;

	[Tooltip("The sound that plays when the player catches a pickup.")]
	public AudioClip pickupSound;

	short[] numberPickups,
			pickupsCollected;

	AudioSource source;

	void Awake()
	{
		source = GetComponent<AudioSource>();

		//Set the text score to 0
		pickupsCollected = new short[pickupText.Length];
		for (short i = 0; i < pickupText.Length; i++)
			pickupsCollected[i] = 0;
	}

	/// <summary>
	/// Initializes the text of the pickup scene.
	/// </summary>
	/// <param name="numberPickups"></param>
	public void InitializePickupText(short[] numberPickups)
	{
		this.numberPickups = numberPickups;

		for (short i = 0; i < numberPickups.Length; i++)
		{
			pickupText[i].text = "0/" + numberPickups[i];
		}
	}

	/// <summary>
	/// Updates the pickup text in the UI.
	/// </summary>
	/// <param name="pickupCollected"></param>
	public void UpdateCollectedPickup(short pickupCollected)
	{
		//Play the sound
		source.PlayOneShot(pickupSound);

		pickupsCollected[pickupCollected] += 1;
		pickupText[pickupCollected].text = pickupsCollected[pickupCollected] + "/" + numberPickups[pickupCollected];
	}

	public float GetPickupBonusScore()
	{
		float total = 0;

		for (int i = 0; i < pickupScore.Length; i++)
			total += pickupsCollected[i] * pickupScore[i];

		return total;
	}

}
