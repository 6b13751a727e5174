using UnityEngine;

public class LoaderSpiner : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Steps 36 degrees every 0.1 s, one full turn per second in ten jumps.
        InvokeRepeating("Rotate", 0f, 0.1f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void Rotate()
    {
        transform.Rotate(new Vector3(0f, 0f, -36f));
    }
}
