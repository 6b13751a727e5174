// Stands in for the Unity engine: UnityEngine.EventSystems input modules.
using System;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => this.GetComponent<EventSystem>();

        public abstract void Process();

        public virtual bool IsModuleSupported()
        {
            return true;
        }

        public virtual bool ShouldActivateModule()
        {
            return this.enabled && this.gameObject.activeInHierarchy;
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }

        /// <summary>
        /// Creates a new object on every call; Unity reuses one cached BaseEventData and resets it
        /// before returning it.
        /// </summary>
        protected BaseEventData GetBaseEventData()
        {
            return new BaseEventData(this.eventSystem);
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    /// <summary>
    /// Keyboard and controller navigation: sends the selected object an update event, then, unless
    /// a handler used it, move events for the "Horizontal" / "Vertical" axes (repeating while held,
    /// first after repeatDelay, then inputActionsPerSecond times a second), then, unless used,
    /// submit and cancel events for the "Submit" and "Cancel" buttons. Pointer input is not
    /// processed.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule
    {
        [NonSerialized] private float m_PrevActionTime = float.NegativeInfinity;
        [NonSerialized] private Vector2 m_LastMoveVector;
        [NonSerialized] private int m_ConsecutiveMoveCount;
        [SerializeField] private string m_HorizontalAxis = "Horizontal";
        [SerializeField] private string m_VerticalAxis = "Vertical";
        [SerializeField] private string m_SubmitButton = "Submit";
        [SerializeField] private string m_CancelButton = "Cancel";
        [SerializeField] private float m_InputActionsPerSecond = 10;
        [SerializeField] private float m_RepeatDelay = 0.5f;

        /// <summary>
        /// Nothing reads this in this stub. In Unity it lets the module report itself supported and
        /// activate without any input.
        /// </summary>
        public bool forceModuleActive { get; set; }
        public float inputActionsPerSecond { get => this.m_InputActionsPerSecond; set => this.m_InputActionsPerSecond = value; }
        public float repeatDelay { get => this.m_RepeatDelay; set => this.m_RepeatDelay = value; }

        /// <summary>
        /// Selects the first selected object of the event system when nothing is selected yet.
        /// </summary>
        public override void ActivateModule()
        {
            base.ActivateModule();
            GameObject toSelect = this.eventSystem.currentSelectedGameObject;
            if (toSelect == null)
            {
                toSelect = this.eventSystem.firstSelectedGameObject;
            }

            this.eventSystem.SetSelectedGameObject(toSelect, this.GetBaseEventData());
        }

        /// <summary>
        /// Unity first returns here when the application lacks focus and such events are set to be
        /// ignored. It also handles mouse or touch input before navigation.
        /// </summary>
        public override void Process()
        {
            bool usedEvent = this.SendUpdateEventToSelectedObject();
            if (this.eventSystem.sendNavigationEvents)
            {
                if (!usedEvent)
                {
                    usedEvent = this.SendMoveEventToSelectedObject();
                }

                if (!usedEvent)
                {
                    this.SendSubmitEventToSelectedObject();
                }
            }
        }

        private bool SendUpdateEventToSelectedObject()
        {
            GameObject selected = this.eventSystem.currentSelectedGameObject;
            if (selected == null)
            {
                return false;
            }

            BaseEventData data = this.GetBaseEventData();
            ExecuteEvents.Execute(selected, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        private void SendSubmitEventToSelectedObject()
        {
            GameObject selected = this.eventSystem.currentSelectedGameObject;
            if (selected == null)
            {
                return;
            }

            BaseEventData data = this.GetBaseEventData();
            if (Input.GetButtonDown(this.m_SubmitButton))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            }

            if (Input.GetButtonDown(this.m_CancelButton))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.cancelHandler);
            }
        }

        private bool SendMoveEventToSelectedObject()
        {
            float time = Time.unscaledTime;
            // Axes are used raw. Unity snaps an axis to -1 or 1 in the frame its button goes down,
            // so a 0.5 press that moves there falls under the dead zone here (0.25 < 0.36).
            float x = Input.GetAxisRaw(this.m_HorizontalAxis);
            float y = Input.GetAxisRaw(this.m_VerticalAxis);
            bool pressed = Input.GetButtonDown(this.m_HorizontalAxis) || Input.GetButtonDown(this.m_VerticalAxis);
            if (x == 0f && y == 0f)
            {
                this.m_ConsecutiveMoveCount = 0;
                return false;
            }

            bool similarDir = x * this.m_LastMoveVector.x + y * this.m_LastMoveVector.y > 0;
            bool allow = pressed
                || (similarDir && this.m_ConsecutiveMoveCount == 1
                    ? time > this.m_PrevActionTime + this.m_RepeatDelay
                    : time > this.m_PrevActionTime + 1f / this.m_InputActionsPerSecond);
            if (!allow)
            {
                return false;
            }

            var axisEventData = new AxisEventData(this.eventSystem)
            {
                moveVector = new Vector2(x, y),
                moveDir = x * x + y * y < 0.36f ? MoveDirection.None
                    : Math.Abs(x) > Math.Abs(y) ? (x > 0 ? MoveDirection.Right : MoveDirection.Left)
                    : (y > 0 ? MoveDirection.Up : MoveDirection.Down)
            };
            if (axisEventData.moveDir == MoveDirection.None)
            {
                this.m_ConsecutiveMoveCount = 0;
                return false;
            }

            ExecuteEvents.Execute(this.eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
            if (!similarDir)
            {
                this.m_ConsecutiveMoveCount = 0;
            }

            this.m_ConsecutiveMoveCount++;
            this.m_PrevActionTime = time;
            this.m_LastMoveVector = new Vector2(x, y);
            return axisEventData.used;
        }
    }

    /// <summary>
    /// Touch input is not processed; the module only runs where forced active.
    /// </summary>
    public class TouchInputModule : PointerInputModule
    {
        public bool forceModuleActive { get; set; }

        /// <summary>
        /// Unity's version also reports support on any device with touch; here only
        /// forceModuleActive counts.
        /// </summary>
        public override bool IsModuleSupported()
        {
            return this.forceModuleActive;
        }

        public override void Process()
        {
        }
    }
}
