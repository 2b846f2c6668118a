using UnityEngine;

public class AudioDetective : MonoBehaviour
{
	// Attach this to a control object in the scene
	// Use it to see all the AudioSources that are
	// playing in the scene at runtime
	// It's just a pointer to help with debugging

	AudioSource[] sources;

	void Start()
	{
		// Collected once, so AudioSources created after Start are not listed.
		sources = FindObjectsOfType<AudioSource>();
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.A))
		{
			foreach (AudioSource I in sources)
			{
				if (I.isPlaying) { Debug.Log(I.name + " is playing " + I.clip.name); }
			}

			Debug.Log("---------------------------");
			// Pauses the editor after the list so it can be read.
			Debug.Break();
		}



	}


}
