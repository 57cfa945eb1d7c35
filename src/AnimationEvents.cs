/*
 * Receives animation events. Each method plays a footstep, bird or indexed sound, toggles the
 * furajka_na_golove and furajka_v_rykah renderers, or starts particle effects. The
 * GameplayHandlers reference is static, so all instances share it. FlippedMusorka sets a flag that
 * OnDeserialize, called from Start, uses to put the bin straight into its flipped idle state.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
	public AudioClip step1;
	public AudioClip step2;
	public AudioClip birds;
	public AudioClip[] Sounds;

	public static GameplayHandlers gameplayHandlers;
	public Renderer furajka_v_rykah;
	public Renderer furajka_na_golove;

	private bool musorka_flipping = false;


	public ParticleSystem spraypaint_particle;
	public GameObject stars_particle_container;
	public AudioSource mainAudioSource;

	void Start()
	{
		// Only the first instance to start with a GameplayManager present fills the static;
		// without one it stays null and PrigokVLuju skips ShowCarDirt.
		if (AnimationEvents.gameplayHandlers == null)
		{
			var gameplayManager = GameObject.Find("GameplayManager");
			if (gameplayManager != null)
			{
				AnimationEvents.gameplayHandlers = gameplayManager.GetComponent<GameplayHandlers>();
			}
		}
		OnDeserialize();
	}

	void OnDeserialize()
	{
		if (musorka_flipping)
		{
			var bucket = GameObject.Find("musorka_parent_offset/musorka");
			var bucketAnim = bucket.GetComponent<Animator>();
			bucketAnim.SetBool("flipped_idle", true);

		}
	}
	/// <summary>
	/// After either call exactly one of the two renderers is enabled.
	/// </summary>
	void ShowFurajkaNaGolove()
	{
		furajka_na_golove.enabled = true;
		furajka_v_rykah.enabled = false;
	}
	void HideFurajkaNaGolove()
	{
		furajka_na_golove.enabled = false;
		furajka_v_rykah.enabled = true;
	}

	void Footstep1()
	{
		mainAudioSource.clip = step1;
		mainAudioSource.Play();
	}

	void Footstep2()
	{
		mainAudioSource.clip = step2;
		mainAudioSource.Play();
	}

	void Birds()
	{
		mainAudioSource.clip = birds;
		mainAudioSource.Play();
	}

	void FlippedMusorka()
	{
		// Sounds needs at least 21 clips for index 20 to exist.
		mainAudioSource.clip = Sounds[20];
		mainAudioSource.Play();
		var bucket = GameObject.Find("musorka_parent_offset/musorka");
		var bucketAnim = bucket.GetComponent<Animator>();
		bucketAnim.SetBool("musorka_flipping", true);
		musorka_flipping = true;
	}

	void PlayAudioClip(int num)
	{
		// PlayClipAtPoint uses its own temporary source, so this clip is not cut off when
		// mainAudioSource switches clips.
		AudioSource.PlayClipAtPoint(Sounds[num], Camera.main.transform.position);
	}

	void PrigokVLuju()
	{
		mainAudioSource.clip = Sounds[2];
		mainAudioSource.Play();
		if(gameplayHandlers != null)
		{
			gameplayHandlers.ShowCarDirt();
		}
	}

	void PlaySprayparticleParitcle(int state)
	{
		// Any state other than 1 stops the spray.
		if (state == 1)
		{
			spraypaint_particle.Play();
		}else
		{
			spraypaint_particle.Stop();
		}
	}

	void PlayStarsParitcle()
	{
		foreach (var particle in stars_particle_container.GetComponentsInChildren<ParticleSystem>())
		{
			particle.Play();
		}
	}

}
