/*
 * Moves a sprite from left to right across the screen at a random speed. Once it passes the right
 * edge, it wraps back to just beyond the left edge at a new random height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Other
{
    public class NyanCatComponent : MonoBehaviour
    {

        private int _speed;
        public RectTransform NyanTransform;
        void Start()
        {
            NyanTransform.localPosition = new Vector3(-Screen.width * 0.5f - NyanTransform.rect.width, Random.Range(-Screen.height * 0.5f, Screen.height * 0.5f), 0);
            // Random.Range with ints excludes its maximum, so the speed is 30 to 199 units per
            // second.
            _speed = Random.Range(30, 200);
        }

        // Update is called once per frame
        void Update()
        {
            if (NyanTransform.localPosition.x > Screen.width * 0.5f + NyanTransform.rect.width)
            {
                NyanTransform.localPosition = new Vector3(-Screen.width * 0.5f - NyanTransform.rect.width, Random.Range(-Screen.height * 0.5f, Screen.height * 0.5f), 0);
            }


            // The two-argument Vector3 constructor sets z to 0.
            NyanTransform.localPosition = new Vector3(NyanTransform.localPosition.x + _speed * Time.deltaTime, NyanTransform.localPosition.y);
        }

        public void Destroy()
        {
            Object.Destroy(gameObject);
        }
    }
}
