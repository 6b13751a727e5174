/*
 * Moves a UI image left to right across the screen in repeated passes, each on a random row and at
 * a random easing speed. Start fetches the image and RectTransform and starts InitMove. InitMove
 * resets the position and speed and, after a random pause, sets _ready. Update then eases the x
 * position rightward and, once x passes the right edge, starts InitMove again.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Scripts.Animations
{
    public class RandomMoveFromAToB : MonoBehaviour
    {

        private float _startPositionX;
        private float _startPositionY;
        private float _endPosition;
        private float _speedAjust;
        private bool _ready;

        private RectTransform _rect;
        private UnityEngine.UI.Image _image;

        // Use this for initialization
        void Start()
        {
            _image = gameObject.GetComponent<UnityEngine.UI.Image>();
            _rect = gameObject.GetComponent<RectTransform>();

            StartCoroutine(InitMove(false));
        }

        // Update is called once per frame
        void Update()
        {
            if (_ready)
            {
                // Lerp only approaches its target, so the target is set 1000 past the end point to
                // let x actually cross _endPosition. Example: with x at -100, an end of 2020 and a
                // target of 3020, deltaTime*_speedAjust of 0.01 gives a step of 31.2.
                _startPositionX = Mathf.Lerp(_startPositionX, _endPosition + 1000, Time.deltaTime * _speedAjust);
                _rect.position = new Vector3(_startPositionX,_startPositionY);
                if (_startPositionX > _endPosition)
                    StartCoroutine(InitMove(false));
            }
        }

        IEnumerator InitMove(bool firstStart)
        {
            // Clearing _ready first stops Update from moving the image, or from starting a second
            // InitMove, while this one waits.
            _ready = false;
            if (!firstStart)
            {
                // Start passes false, so every pass begins one image width off the left edge and
                // ends one width past the right edge.
                _startPositionX = -_rect.rect.width;
                _endPosition = Screen.width + _rect.rect.width;
            }
            else
            {
                _startPositionX = Random.Range(-_rect.rect.width, Screen.width);
                _endPosition = Screen.width + _rect.rect.width;
            }
            // This is the integer overload of Random.Range, so y is a whole number from 0 up to
            // Screen.height minus 1.
            _startPositionY = Random.Range(0, Screen.height);
            _speedAjust = Random.Range(0.005f, 0.05f);
            if (!firstStart)
            {
                yield return new WaitForSeconds(Random.Range(0f, 10f));
            }
            _ready = true;
        }
    }
}
