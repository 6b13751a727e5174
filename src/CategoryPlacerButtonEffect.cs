/*
 * Makes a button wobble while it is being placed. Start dims every RawImage on the button and its
 * children to 60% opacity and saves the resting rotation. Update swings it about Z each frame.
 * PlacementTerminated restores that rotation and full white colour, then removes only this
 * component and leaves the button in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryPlacerButtonEffect : MonoBehaviour
{
    public float Speed = 26f;
    public float MaxAngle = 5f;
    float _delay;
    Quaternion _origin;
    public int index = 0;

    void Start()
    {
        // Random phase of 0 to 0.2 s, so several copies started together swing out of step.
        _delay = Random.Range(0f, 0.2f);
        _origin = transform.localRotation;

        foreach (Transform child in transform.GetComponentsInChildren<Transform>())
        {
            if (child.GetComponent<RawImage>() != null)
            {
                child.GetComponent<RawImage>().color = new Color(1, 1, 1, 0.6f);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        // PingPong runs between 0 and MaxAngle; subtracting MaxAngle/2 centres it, so the defaults
        // swing from -2.5 to +2.5 degrees while X and Y are held at zero.
        float angle = Mathf.PingPong((_delay + Time.time) * Speed, MaxAngle);
        transform.localEulerAngles = new Vector3(0, 0, -MaxAngle / 2f + angle);
    }

    public void PlacementTerminated()
    {
        transform.localRotation = _origin;

        foreach (Transform child in transform.GetComponentsInChildren<Transform>())
        {
            if (child.GetComponent<RawImage>() != null)
            {
                child.GetComponent<RawImage>().color = Color.white;
            }
        }
        Destroy(this);
    }
}
