/*
 * Cycles through sprites loaded from the Resources folder TradeshowBackgrounds, fading each in
 * over 0.75 s with an ease-in-out curve. The cycle is a chain: FadeIn schedules FadeOut after
 * TimeAlive seconds, FadeOut's completion calls SwapImage, and SwapImage schedules FadeIn half a
 * second later. Kill runs the Close tween, and DestroyMe marks the saver Killed and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScreenSaver
{
	public class TradeshowScreenSaverComponent : MonoBehaviour , IScreenSaverComponent
	{
		public Image Image;
		
		private Sprite[] images = null;
		private int currImage = 0;
		private TweenCanvasAlpha _fadeTween;
		public int TimeAlive;

	    public ScreenSaverState State { get; private set; }

        void Start () 
		{
			images = Resources.LoadAll <Sprite>("TradeshowBackgrounds");
		
			// The canvas group starts fully transparent, so the first FadeIn runs from 0 to 1.
			_canvasgroup = Image.gameObject.AddComponent<CanvasGroup>();
			_canvasgroup.alpha = 0;
			
			_fadeTween = Image.gameObject.AddComponent<TweenCanvasAlpha>();
			_fadeTween.AlphaCurve = AnimationCurve.EaseInOut(0,0,1,1);
			_fadeTween.Duration = 0.75f;
			_fadeTween.Method = TweenMethod.Manual;
			
			SwapImage();
			this.RunTween("Open");
			FadeIn();
		}
		
		void Update() 
		{
		}
		
		public void FadeOut() 
		{
			_fadeTween.FromAlpha = _canvasgroup.alpha;
			_fadeTween.ToAlpha = 0f;
			_fadeTween.OnCompleted = new UnityEngine.Events.UnityEvent();
			_fadeTween.OnCompleted.AddListener(SwapImage);
			_fadeTween.DoRun();
		}
		
		public void FadeIn() 
		{
			Image.enabled = true;
			_fadeTween.FromAlpha =  _canvasgroup.alpha;
			_fadeTween.ToAlpha = 1.0f;
			_fadeTween.OnCompleted = null;
			_fadeTween.DoRun();
			
			
			InvokeRepeating("FadeOut",TimeAlive,0f);
		}
        private CanvasGroup _canvasgroup;

        private void SwapImage() 
		{
			// The image stays disabled at alpha 0 while its sprite changes, and FadeIn enables it
			// again.
			Image.enabled = false;
			Image.sprite = images[currImage];
			
			_canvasgroup.alpha = 0;
			
			// Wraps back to the first sprite. With three sprites the order is 0, 1, 2, 0 and so
			// on.
			currImage++;
			if (currImage >= images.Length)
				currImage = 0;
			
			InvokeRepeating("FadeIn",0.5f,0f);
		}

		/// <summary>
		/// Unloads every sprite that Start loaded from Resources.
		/// </summary>
		private void OnDestroy()
		{
			foreach (Sprite image in images)
			{
				Resources.UnloadAsset(image);
			}
		}

		public void Kill()
		{
		    State = ScreenSaverState.Killing;
			this.RunTween("Close");
		    // object will be destroyed by animation
		}

		/// <summary>
		/// Sets Killed so WaitKillOver stops waiting, then destroys the object.
		/// </summary>
		public void DestroyMe()
		{
		    State = ScreenSaverState.Killed;
		    Destroy(gameObject);
		}
	}
}
