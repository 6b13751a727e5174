// Stands in for the Unity engine: UnityEngine.EventSystems behaviours (UIBehaviour, EventSystem, raycasters).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI behaviours; its messages are virtual so that subclasses can extend them.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive() => this.isActiveAndEnabled;

        protected virtual void OnRectTransformDimensionsChange()
        {
        }
    }

    /// <summary>
    /// Holds the selection and, each frame, lets the first usable input module of its object
    /// process input. The first enabled event system is the current one.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        [SerializeField] private GameObject m_FirstSelected;
        [SerializeField] private bool m_sendNavigationEvents = true;
        [SerializeField] private int m_DragThreshold = 10;
        [NonSerialized] private GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        public GameObject firstSelectedGameObject { get => this.m_FirstSelected; set => this.m_FirstSelected = value; }
        public bool sendNavigationEvents { get => this.m_sendNavigationEvents; set => this.m_sendNavigationEvents = value; }
        public int pixelDragThreshold { get => this.m_DragThreshold; set => this.m_DragThreshold = value; }
        public GameObject currentSelectedGameObject => this.m_CurrentSelected;
        public bool alreadySelecting { get; private set; }
        public BaseInputModule currentInputModule { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>
        /// Sends OnDeselect to the old selection, then OnSelect to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (this.alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }

            if (selected == this.m_CurrentSelected)
            {
                return;
            }

            this.alreadySelecting = true;
            try
            {
                ExecuteEvents.Execute(this.m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                this.m_CurrentSelected = selected;
                ExecuteEvents.Execute(this.m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                this.alreadySelecting = false;
            }
        }

        /// <summary>
        /// Nothing is drawn, so the pointer is never over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        /// <summary>
        /// Nothing is drawn, so no raycaster hits anything.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            if (this.currentInputModule != null)
            {
                this.currentInputModule.DeactivateModule();
                this.currentInputModule = null;
            }

            systems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }

            BaseInputModule module = null;
            foreach (BaseInputModule candidate in this.GetComponents<BaseInputModule>())
            {
                if (candidate.IsActive() && candidate.IsModuleSupported() && candidate.ShouldActivateModule())
                {
                    module = candidate;
                    break;
                }
            }

            if (module != this.currentInputModule)
            {
                this.currentInputModule?.DeactivateModule();
                this.currentInputModule = module;
                module?.ActivateModule();
            }

            this.currentInputModule?.Process();
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    /// <summary>
    /// Holds no entries: the prefabs that use it only switch it on and off.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
    }
}
