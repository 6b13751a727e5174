/*
 * Holds the state of a Unity MonoBehaviour that drives a folder and file explorer screen. It keeps
 * a static Instance and exit and theme hooks, plus scene references assigned in the inspector.
 * Navigation state covers the folder path, its path-bar elements, the listed file rows and a
 * cached device list. It also has a lazily created ActionPopup, paging counters, and helpers that
 * derive the current folder and the number of rows per page from the path list and the panel
 * layout.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.BrowsingHelpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Components.PageDisplayer;

namespace Assets.Scripts.Components.RenvetecExplorer
{
    public class ZappitiExplorerComponent : MonoBehaviour
    {
        #region Static Properties
        /// <summary>
        /// The setter is private, so only code inside this class can replace the shared instance.
        /// </summary>
        public static ZappitiExplorerComponent Instance { get; private set; }
        public Action OnExit { get; set; }

        public event Action<ExplorerTheme> OnRefreshTheme;
        #endregion

        #region Assigned Public Properties
        public Image Background;
        public GameObject MusicPlayerHelperPrefab;
        public GameObject FileProcessHelperPrefab;
        public GameObject SlideshowPrefab;
        public GameObject SlideshowCameraDynamicPrefab;
        public Animator Animator;
        public GameObject TutorialLine;
        public GameObject EmptyDisclaimer;

        public GameObject PathElementPrefab;
        public GameObject PathElementContainer;
        public ScrollFollowSelection PathScrollFollow;

        public RectTransform ContentPanel;
        public GameObject ResultContainer;
        public GameObject FileResultPrefab;
        public Scrollbar ContentScroll;
        public ThumbnailComponent FileThumbnail;
        public GameObject SizeText;

        public GameObject InfoLine;
        public Text InfoText;

        public PageDisplayerComponent PageDisplayer;

        public GameObject TutorialContainer;

        public ExplorerTheme ExplorerTheme;
        #endregion

        #region Navigation Variables

        /// <summary>
        /// The last entry is treated as the folder being shown, because CurrentFolder reads the
        /// path from it.
        /// </summary>
        private List<FolderInfo> _pathList;
        private List<ZappExPathElementComponent> _pathElemList;
        private List<ZappExFileResultComponent> _currentFiles;
        private FolderInfo[] _listDevicesCache;

        private AbstractBrowsingHelper _browseHelper;
        /// <summary>
        /// Resolves to "Classic" when the business configuration is missing or its ExplorerTheme is
        /// null or empty; otherwise it uses the configured name as given.
        /// </summary>
        private string _currentTheme
        {
            get
            {
                if (ZappitiBusiness.Instance.Configuration == null)
                {
                    return "Classic";
                }
                return String.IsNullOrEmpty(ZappitiBusiness.Instance.Configuration.ExplorerTheme) ?
                    "Classic" :
                    ZappitiBusiness.Instance.Configuration.ExplorerTheme;
            }
        }
        private ActionPopup _actionPopup;
        /// <summary>
        /// Adds the ActionPopup component the first time it is read and sets LookforTextInChildren
        /// to false before returning it. Later reads return that same component rather than adding
        /// another.
        /// </summary>
        public ActionPopup ActionPopup
        {
            get
            {
                if (_actionPopup == null)
                {
                    _actionPopup = gameObject.AddComponent<ActionPopup>();
                    _actionPopup.LookforTextInChildren = false;
                }
                return _actionPopup;
            }
        }
        /// <summary>
        /// Starts empty, so lookups by key find nothing until entries are added.
        /// </summary>
        private Dictionary<string, Landmark> _landmarkDict = new Dictionary<string, Landmark>();
        readonly UnityEngine.Events.UnityEvent _refreshNetworkFolder = new UnityEngine.Events.UnityEvent();
        #endregion

        #region Button Trigger
        public TriggerSelectableComponent NextPageTrigger;
        public TriggerSelectableComponent PreviousPageTrigger;
        #endregion

        #region Animation variables
        private ViewComponent _viewComponent;
        private CoroutineHelper _helper;
        private Coroutine _currCoroutine = null;
        private bool _firstCancel;
        private Dictionary<string, Sprite> _loadedSprites;
        #endregion

        #region Tooltips
        private float _lifetime = 4f;
        private bool _tooltipDisplayed;
        #endregion

        #region Loader
        public GameObject Loader;
        public GameObject InfoLoader;
        #endregion

        #region Utility Functions
        private List<object> _currElements;
        /// <summary>
        /// The row height comes from the file-row prefab's LayoutElement on every read, and half a
        /// row is kept free before dividing. For example, a 500-high panel with 100-high rows gives
        /// floor((500 - 50) / 100) = 4, so a panel exactly five rows tall shows four.
        /// </summary>
        public int NbElemPerPage
        {
            get
            {
                var elemHeigth = FileResultPrefab.GetComponent<LayoutElement>().minHeight;
                return Mathf.FloorToInt((ContentPanel.rect.height - (elemHeigth / 2)) / elemHeigth);
            }
        }
        /// <summary>
        /// Returns null until _pathList has been created; otherwise it returns the Path of the
        /// list's last element.
        /// </summary>
        public string CurrentFolder
        {
            get
            {
                if (_pathList == null)
                {
                    return null;
                }
                return _pathList.LastOrDefault().Path;
            }
        }
        #endregion

        #region SoundTrack
        private Sprite _albumCover;

        /// <summary>
        /// Both sets start empty, and being HashSets they keep each filename or extension only
        /// once.
        /// </summary>
        HashSet<string> _albumCoverFilenamesAvailable = new HashSet<string>();
        HashSet<string> _albumCoverExtensionsAvailable = new HashSet<string>();
        #endregion

        #region Display properties
        /// <summary>
        /// These page and line counters are private auto-properties, so only this class reads or
        /// changes them.
        /// </summary>
        private int _currentPage { get; set; }
        private int _currentLine { get; set; }
        private int _totalPage { get; set; }
        #endregion
    }
}
