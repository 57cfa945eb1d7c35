/*
 * Loads the scene named SharedMenu to return from the comics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class ComicsController : MonoBehaviour
{

	public void LoadMainMenu()
	{
		SceneManager.LoadScene("SharedMenu");
	}
}
