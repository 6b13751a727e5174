using Assets.Scripts.Controllers;
using UnityEngine;

/// <summary>
/// Has no behaviour: Start and Update are empty.
/// </summary>
public class GameObjectByDevice : MonoBehaviour
{

	// Use this for initialization
	void Start () {

    }

    // Update is called once per frame
    void Update ()
    {

	}
}
