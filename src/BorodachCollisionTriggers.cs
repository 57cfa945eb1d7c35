/*
 * Scares the bird flock when this object enters a trigger named BirdsTrigger and lands it again on
 * exit. Scaring cancels any pending return, messages the landing spot controller, plays the scare
 * sound and disables the golubi_az zone. Leaving schedules GolubiComeBack after 2 to 4 seconds.
 * OnDeserialize, run from Start, finds these scene objects and hides the flock when birdsEnabled
 * is false.
 */
using UnityEngine;


public class BorodachCollisionTriggers : MonoBehaviour
{

	private bool golubiCanComeback = false;
	private ActiveZone golubi_az;
	private GameObject landingSpotController;
	private AudioSource mainAudioSource;
	public AudioClip birdsScare;
	public AudioClip birdsLand;

	public bool birdsEnabled = true;
	// Use this for initialization
	void Start()
	{
		mainAudioSource = GetComponent<AudioSource>();
		OnDeserialize();
	}

	void OnDeserialize()
	{
		golubi_az = GameObject.Find("golubi_az").GetComponent<ActiveZone>();
		landingSpotController = GameObject.Find("LandingSpotController_home");

		if (!birdsEnabled)
		{
			var birds = GameObject.Find("GameStatic").transform.Find("birds_home_flock").gameObject;
			birds.SetActive(false);
		}
	}
	// Update is called once per frame
	void Update()
	{

	}

	public void ScareBirds()
	{
		// Cancelling the invoke and clearing the flag both keep a return queued by an earlier exit
		// from landing the birds mid-scare.
		CancelInvoke("GolubiComeBack");
		golubiCanComeback = false;
		landingSpotController.SendMessage("ScareAll");
		var audio = GameObject.Find("BirdsAudio_go").GetComponent<AudioSource>();
		audio.clip = birdsScare;
		audio.loop = false;
		audio.Play();
		// Scaring passes 5, 10 and 15 to ResetBirdsSpeed, while LandBirds passes 0, 10 and 15 with
		// the same message.
		float[] times = new float[] { 5.0f, 10.0f, 15.0f };
		landingSpotController.SendMessage("ResetBirdsSpeed", times);
		golubi_az.SetCollisionEnabled(false);
	}
	public void LandBirds()
	{
		CancelInvoke("GolubiComeBack");
		float[] times = new float[] { 0.0f, 10.0f, 15.0f };
		landingSpotController.SendMessage("ResetBirdsSpeed", times);
		golubiCanComeback = true;
		// With float bounds Random.Range returns a value from 2 to 4 inclusive.
		Invoke("GolubiComeBack", Random.Range(2f, 4f));
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name == "BirdsTrigger" && birdsEnabled)
		{
			ScareBirds();
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.name == "BirdsTrigger" && birdsEnabled)
		{
			LandBirds();
		}
	}

	private void GolubiComeBack()
	{
		// The flag is checked again, so a scare after this call was queued keeps the birds away
		// and the zone disabled.
		if (golubiCanComeback)
		{
			landingSpotController.SendMessage("LandAll");
			golubi_az.SetCollisionEnabled(true);
		}
	}

}
