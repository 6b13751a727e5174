/*
 * Bounces a logo around the parent rect at constant speed, fading it out over 0.1 s on Kill before
 * destroying the object.
 */
using UnityEngine;

namespace Assets.Scripts.Components.ScreenSaver
{
	public class ScreenSaverComponent : MonoBehaviour, IScreenSaverComponent
	{
		public CanvasGroup LogoCanvas;
		public RectTransform LogoRectTransform;

		private RectTransform _parentRectTransform;
		private Vector3 _direction;
		/// <summary>
		/// Starts as the full 256x128 logo size. Start halves it to 128x64, the distance from the
		/// logo's centre to its edges used in the bounds checks.
		/// </summary>
		private Vector2 _logoSize = new Vector2(256, 128);
		private const float Speed = 10f;

        public ScreenSaverState State { get; private set; }

        public void Start()
		{
			_direction = new Vector3();
			_direction.x = Random.Range(-1.0f, 1.0f);
			_direction.y = Random.Range(-1.0f, 1.0f);
			// Normalised so the logo moves at Speed whatever random direction is drawn.
			_direction.Normalize();

			_logoSize = _logoSize * .5f;
			_parentRectTransform = transform as RectTransform;
		}

		public void Update()
		{
			Vector3 newPosition = LogoRectTransform.localPosition + _direction * Time.deltaTime * Speed;

			// Tests the position one step ahead and only forces the sign of the component. A logo
			// already past an edge therefore keeps heading back inside instead of flipping back
			// and forth each frame.
			if (newPosition.x + _logoSize.x > (_parentRectTransform.rect.x + _parentRectTransform.rect.width))
			{
				_direction.x = -Mathf.Abs(_direction.x);	
			}
			else if(newPosition.x - _logoSize.x < _parentRectTransform.rect.x)
			{
				_direction.x = Mathf.Abs(_direction.x);	
			}

			if (newPosition.y + _logoSize.y > (_parentRectTransform.rect.y + _parentRectTransform.rect.height))
			{
				_direction.y = -Mathf.Abs(_direction.y);
			}
			else if (newPosition.y - _logoSize.y < _parentRectTransform.rect.y)
			{
				_direction.y = Mathf.Abs(_direction.y);
			}

			LogoRectTransform.Translate(_direction * Time.deltaTime * Speed);
		}

        public void Kill()
        {
            // State becomes Killing now and Killed only when the fade ends, which is the change
            // WaitKillOver polls for.
            State = ScreenSaverState.Killing;

            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = .1f;
            anim.OnProgress = (p) => { LogoCanvas.alpha = 1 - p; };
            anim.OnFinish = () =>
            {
                LogoCanvas.alpha = 0;
                State = ScreenSaverState.Killed;
                Destroy(gameObject);
            };
        }
	}
}
