/*
 * Pulses the Arrows transform's uniform scale between 1 and 1 + Length; with Speed 26 and Length
 * 1, one grow-and-shrink takes 2/26, about 0.08 s.
 */
using UnityEngine;

public class CategoryPlacerButtonTargetEffect : MonoBehaviour
{
    public float Speed = 26f;
    public float Length = 1f;
    public Transform Arrows;
    public GameObject UpArrow;
    public GameObject DownArrow; 
    public GameObject LeftArrow;
    public GameObject RightArrow;

    // Update is called once per frame
    void Update()
    {
        float scale = 1.0f + Mathf.PingPong(Time.time * Speed, Length);
        Arrows.transform.localScale = Vector3.one * scale;
    }
}
