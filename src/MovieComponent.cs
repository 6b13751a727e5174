using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Empty placeholder behaviour.
/// </summary>
public class MovieComponent : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {

    }
}
