/*
 * Renders menu stages, one at a time, into a small pool of shared render textures (atlases) using
 * a dedicated camera. Each Update, LookForStageToRefresh picks the most urgent dirty stage among
 * those given to SetCurrentActiveStages. When no capture is running, SetWorkingStage points the
 * camera at that stage's atlas. A CurrentCapture frame counter then runs down, and EndRenderAtlas
 * marks the stage ready and switches the camera off. A cooldown spaces out captures of stages that
 * are only minor dirty. Static helpers map a button index to its UV rectangle inside an atlas.
 */
using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Components.Backstage
{
    public class StageDirectorComponent : MonoBehaviour
    {
        public Camera StageCamera;
        private StageComponent[] _currentMenuStages;
        public GameObject StageContainer;
        private RenderTexture[] _buttonAtlases;
        private Material[] _atlasesMirrorMaterials;
        private CurrentCapture _currentCapture;
        /// <summary>
        /// Cooldown in frames. Each capture start resets it to _frameToWait, and each Update counts
        /// it down; only minor dirty stages have to wait for it.
        /// </summary>
        private int _framesBeforeNextRefresh;
        public const int NUMBER_OF_ATLASES = 2;
        public static float REFERENCE_SCREEN_WIDTH = 1920f;
        public static float REFERENCE_SCREEN_HEIGHT = 1080;
        public static int FRAME_SIZE_WIDTH = 1920;
        /// <summary>
        /// Keeps the screen's aspect ratio at a fixed width of 1920: a 1280x720 screen gives
        /// 720*1920/1280 = 1080. Being a static initializer, it reads Screen once, when the class
        /// is first used.
        /// </summary>
        public static int FRAME_SIZE_HEIGHT = (int)(Screen.height * REFERENCE_SCREEN_WIDTH / Screen.width);
        public Shader TouchDeviceRenderShader;
        /// <summary>
        /// Stays -1 until the first GetNextAtlas call; after that it is the index of the atlas
        /// handed out last. The same index picks that atlas's mirror material.
        /// </summary>
        private int _currAtlas = -1;
        private StageComponent _stageToRefresh;
        private int _frameToWait = 10;
        public int RenderTextureCount { get { return _buttonAtlases.Length; } }

        private void Start()
        {
            // The camera renders only while a capture runs: StartRenderAtlas enables it and
            // EndRenderAtlas disables it.
            StageCamera.enabled = false;
            InstanciateAtlases();
            _currentCapture = new CurrentCapture()
            {
                FramesBeforeStopCamera = -1,
                Target = null
            };
            StageCamera.clearFlags = CameraClearFlags.SolidColor;
            // Everything the stage camera sees is drawn with TouchDeviceRenderShader, matched on
            // each shader's RenderType tag.
            StageCamera.SetReplacementShader(TouchDeviceRenderShader, "RenderType");

            RootController.Instance.OnSwitchFullScreenMode.AddListener(RerenderCurrent);
        }

        private void InstanciateAtlases()
        {
            _buttonAtlases = new RenderTexture[NUMBER_OF_ATLASES];
            _atlasesMirrorMaterials = new Material[NUMBER_OF_ATLASES];

            for (int i = 0; i < NUMBER_OF_ATLASES; i++)
            {
                // Each atlas is full frame size with a 24-bit depth buffer. Stages share atlases
                // when there are more stages than atlases.
                _buttonAtlases[i] = new RenderTexture(FRAME_SIZE_WIDTH, FRAME_SIZE_HEIGHT, 24, RenderTextureFormat.ARGB32);
                _buttonAtlases[i].Create();
                _atlasesMirrorMaterials[i] = new Material(Shader.Find("Custom/Sprites/Mirror"));
            }
        }
        public void RerenderCurrent()
        {
            StartCoroutine(ReRenderCurrentCoroutine());
        }
        /// <summary>
        /// Fades the first stage's menu out and waits one second. It then marks every active stage
        /// major dirty, so each is recaptured without the cooldown, and fades the menu back in.
        /// Does nothing when there are no active stages.
        /// </summary>
        private IEnumerator ReRenderCurrentCoroutine()
        {
            if (_currentMenuStages == null || _currentMenuStages.Length == 0)
                yield break;

            _currentMenuStages[0].SetRelatedMenuVisible(false); 
            yield return new WaitForSeconds(1);

            foreach (StageComponent stageComponent in _currentMenuStages)
            {
                stageComponent.SetDirty(true);
            }

            _currentMenuStages[0].SetRelatedMenuVisible(true); 
        }

        private void Update() 
        {
            _stageToRefresh = LookForStageToRefresh();

            // A new capture starts only when none is running. A major dirty stage starts at once;
            // any other stage needs IsReadyToRender to pass and the cooldown to be zero.
            if (_stageToRefresh != null && _currentCapture.Target == null)
            {
                if (_stageToRefresh.IsMajorDirty() || (_stageToRefresh.IsReadyToRender() && _framesBeforeNextRefresh <= 0))
                {
                    StartRenderAtlas(_stageToRefresh);
                }
            }

            // This check comes before _currentCapture.Update. A capture begun this frame goes 2,
            // then 1, then 0, and ends on the third Update, so the camera renders on the start
            // frame and the next one.
            if (_currentCapture.CaptureIsDone())
            {
                EndRenderAtlas();
            }

            _currentCapture.Update();

            if (_framesBeforeNextRefresh > 0)
                _framesBeforeNextRefresh--;

            if (Input.GetKeyUp(KeyCode.F12))
            {
                WriteCurrentRenderTextureToPng();
            }
        }

        /// <summary>
        /// A major dirty stage beats a minor one. Within the same kind, the smallest
        /// LastRefreshTime wins, and on equal times the earlier array entry is kept. Returns null
        /// when there are no stages or none is dirty.
        /// </summary>
        private StageComponent LookForStageToRefresh()
        {
            if (_currentMenuStages == null)
                return null;

            StageComponent outItem = null;

            foreach (StageComponent item in _currentMenuStages)
            {
                if (item.IsDirty())
                {
                    if (outItem == null) { outItem = item; continue; }

                    if (outItem.IsMajorDirty() && !item.IsMajorDirty()) { continue; }
                    if (!outItem.IsMajorDirty() && item.IsMajorDirty()) { outItem = item; continue; }

                    if (item.IsMajorDirty() && outItem.IsMajorDirty() && item.LastRefreshTime < outItem.LastRefreshTime) { outItem = item; continue; }

                    if (item.LastRefreshTime < outItem.LastRefreshTime) { outItem = item; continue; }
                }
            }

            return outItem;
        }

        private void StartRenderAtlas(StageComponent stage)
        {
            SetWorkingStage(stage);
            _currentCapture.BeginCapture();
            StageCamera.enabled = true;
            _framesBeforeNextRefresh = _frameToWait;
        }

        /// <summary>
        /// LastRefreshTime set here drives the oldest-first order in LookForStageToRefresh.
        /// SetWorkingStage(null) hides the stage and clears the target, and EndCapture puts the
        /// counter back to idle (-1).
        /// </summary>
        private void EndRenderAtlas()
        {
            if (_currentCapture.Target != null)
            {
                _currentCapture.Target.IsReady = true;
                _currentCapture.Target.LastRefreshTime = Time.time;

                SetWorkingStage(null);
                _currentCapture.EndCapture();
            }

            StageCamera.enabled = false;
        }

        /// <summary>
        /// If this stage is being captured, waits for the counter to return to -1 before destroying
        /// it, so the camera is no longer rendering it.
        /// </summary>
        public IEnumerator DestroyStage(StageComponent stage)
        {
            if (stage == _currentCapture.Target)
            {
                while (_currentCapture.FramesBeforeStopCamera != -1)
                {
                    yield return null;
                }
            }
            GameObject.Destroy(stage.gameObject);
            yield break;
        }

        public void SetCurrentActiveStages(StageComponent[] stages)
        {
            _currentMenuStages = stages;
        }

        /// <summary>
        /// Clears the stage's dirty flags even when it is already the target. Switching targets
        /// sets the old stage's alpha to 0 and the new one's to 1, so only the working stage shows
        /// in the render. A stage keeps its atlas and material once assigned.
        /// </summary>
        private void SetWorkingStage(StageComponent stage)
        {
            if (stage != null)
            {
                stage.SetUndirty();
            }

            if (stage == _currentCapture.Target)
                return;

            StageCamera.targetTexture = null;

            if (_currentCapture.Target != null)
                _currentCapture.Target.CanvasGroup.alpha = 0;

            if (stage != null)
            {
                stage.CanvasGroup.alpha = 1;

                if (stage.Canvas != null)
                    stage.Canvas.worldCamera = StageCamera;

                if (stage.ButtonAtlas == null)
                {
                    stage.ButtonAtlas = GetNextAtlas();
                }

                if (stage.ReflectionMaterial == null)
                {
                    stage.ReflectionMaterial = _atlasesMirrorMaterials[_currAtlas];
                }

                StageCamera.targetTexture = stage.ButtonAtlas;
            }

            _currentCapture.Target = stage;
        }

        /// <summary>
        /// Hands out atlases round robin: with two atlases, _currAtlas goes from -1 to 0, 0 to 1,
        /// then 1 back to 0.
        /// </summary>
        private RenderTexture GetNextAtlas()
        {
            if (_currAtlas + 1 > _buttonAtlases.Length - 1)
            {
                _currAtlas = 0;
            }
            else
            {
                _currAtlas++;
            }

            return _buttonAtlases[_currAtlas];
        }

        /// <summary>
        /// Buttons sit row by row from the top-left with a 1-pixel gap. With a 1920x1080 frame and
        /// 200x100 buttons, columCount = floor(1920/201) = 9. Index 10 gives x = 1 and y = 2, so u
        /// = 201/1920 ≈ 0.105 and v = 1 - 2*101/1080 ≈ 0.813, with size 200/1920 by 100/1080.
        /// </summary>
        public static Rect GetUVRectFromIndex(int index, MenuSettings menuSettings)
        {
            Vector2 size = AjustWidthHeightToCurrentRenderTextureSize(menuSettings.ButtonWidth, menuSettings.ButtonHeight, true);

            int columCount = Mathf.FloorToInt((float)FRAME_SIZE_WIDTH / (size.x + 1)); // +1 to take into acount the gap

            float widthUV = size.x / FRAME_SIZE_WIDTH;
            float heightUV = size.y / FRAME_SIZE_HEIGHT;

            float widthUVWithGap = (size.x + 1) / FRAME_SIZE_WIDTH;
            float heightUVWithGap = (size.y + 1) / FRAME_SIZE_HEIGHT;

            int x = index % columCount;
            int y = (index / columCount) + 1; // because we place th image at the bottom left
            float xPosRect = x * widthUVWithGap;
            float yPosRect = 1 - (y * heightUVWithGap);

            return new Rect(xPosRect, yPosRect, widthUV, heightUV);
        }

        /// <summary>
        /// Returns the values unscaled as a Vector2; round only rounds each one to the nearest
        /// integer.
        /// </summary>
        public static Vector2 AjustWidthHeightToCurrentRenderTextureSize(int width, int height, bool round = false)
        {
            float outWidth = width;
            float outHeight = height;

            if (round)
            {
                outHeight = Mathf.RoundToInt(outHeight);
                outWidth = Mathf.RoundToInt(outWidth);
            }

            return new Vector2(outWidth, outHeight);
        }

        public void WriteCurrentRenderTextureToPng()
        {
            StartCoroutine(WriteCurrentRenderTextureToPngCoroutine());
        }

        /// <summary>
        /// Copies the last assigned atlas into a CPU texture through RenderTexture.active and
        /// encodes it as PNG. The file is written on a worker thread via ThreadedMethod and awaited
        /// without blocking frames; the Ticks value gives each dump its own name.
        /// </summary>
        public IEnumerator WriteCurrentRenderTextureToPngCoroutine()
        {
            RenderTexture rt = _buttonAtlases[_currAtlas];
            RenderTexture.active = rt;
            Texture2D tex = new Texture2D(FRAME_SIZE_WIDTH, FRAME_SIZE_HEIGHT, TextureFormat.ARGB32, false);
            tex.ReadPixels(new Rect(0, 0, FRAME_SIZE_WIDTH, FRAME_SIZE_HEIGHT), 0, 0);
            RenderTexture.active = null;
            var bytes = tex.EncodeToPNG();

            var targetFile = BusinessPath.GetContextualPath(string.Format("RenderTexture_{0}.png", DateTime.Now.Ticks));

            ThreadedMethod writeFile = new ThreadedMethod(() => System.IO.File.WriteAllBytes(targetFile, bytes));
            yield return StartCoroutine(writeFile.WaitThreadOver());
        }

        /// <summary>
        /// With FRAME_SIZE_WIDTH equal to REFERENCE_SCREEN_WIDTH, this is 1920/1920 = 1.
        /// </summary>
        public static float CurrentScale()
        {
            return ((float)FRAME_SIZE_WIDTH / REFERENCE_SCREEN_WIDTH);
        }

        /// <summary>
        /// Releases the atlases and materials made in InstanciateAtlases, and removes the
        /// fullscreen listener added in Start.
        /// </summary>
        public void OnDestroy()
        {
            foreach (var renderTex in _buttonAtlases)
            {
                GameObject.Destroy(renderTex);
            }
            foreach (var mat in _atlasesMirrorMaterials)
            {
                GameObject.Destroy(mat);
            }
            RootController.Instance.OnSwitchFullScreenMode.RemoveListener(RerenderCurrent);
        }
    }

    /// <summary>
    /// Capture state read by StageDirectorComponent. FramesBeforeStopCamera is -1 when idle, 2 or 1
    /// while the camera renders, and 0 when the capture is done and waits for EndCapture. Update
    /// never moves it below 0.
    /// </summary>
    internal class CurrentCapture
    {
        public int FramesBeforeStopCamera { get; set; }
        public StageComponent Target { get; set; }

        public bool CaptureIsDone()
        {
            return FramesBeforeStopCamera == 0;
        }

        public void BeginCapture()
        {
            FramesBeforeStopCamera = 2;
        }

        public void EndCapture()
        {
            FramesBeforeStopCamera = -1;
        }

        public void Update()
        {
            if (FramesBeforeStopCamera > 0)
                FramesBeforeStopCamera--;
        }
    }
}
