using UnityEngine;

public class Comics : MonoBehaviour
{
	public GameObject ComicsCanvas;
	public GameObject ComicsFrame1;
	public GameObject ComicsFrame2;
	public GameObject ComicsFrame3;
	public GameObject ComicsFrame4;
	public GameObject ComicsFrame5;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
