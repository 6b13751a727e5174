/*
 * Builds an about screen: Start shows the close button, attaches three KceeHelper components,
 * fills three category containers with member lines and writes a version label. Each KceeHelper
 * gets its own keycodes sequence and a fresh onKc event with one listener. One listener changes
 * the current mode to Administrator, one switches tradeshow mode, and one instantiates a prefab
 * under this GameObject. The member lists are hard-coded arrays rebuilt on each call. Their order
 * is the display order, and every category ends with one blank line.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.About
{
    /// <summary>
    /// Plain name/position pair handed to MemberLineComponent.Init. Nothing is validated, so either
    /// value may be any string, including empty.
    /// </summary>
    public class Member
    {
        public string Name { get; set; }
        public string Position { get; set; }

        public Member(string name, string position)
        {
            Name = name;
            Position = position;
        }
    }

    public class AboutComponent : MonoBehaviour
    {
        #region Editor Fields

        /// <summary>
        /// All serialized fields are assigned in the Inspector. Start dereferences them without
        /// null checks, so a missing reference throws a NullReferenceException there.
        /// </summary>
        [SerializeField] private GameObject _closeButton;
        /// <summary>
        /// One shared layout handler, passed to every member line so they all register with the
        /// same grid.
        /// </summary>
        [SerializeField] private LayoutGridHandler _bodyHandler;
        [SerializeField] private GameObject MemberLinePrefab;

        [SerializeField] private GameObject _managementContainer;
        [SerializeField] private GameObject _staffContainer;
        [SerializeField] private GameObject _previousStaffContainer;

        #endregion

        /// <summary>
        /// Public rather than serialized, but it must still be set before Start runs, since Start
        /// writes to it unconditionally.
        /// </summary>
        public Text Version;

        #region Game Engine events

        /// <summary>
        /// Runs once per instance. InitAdminCodeCatchers adds components, so calling this sequence
        /// again would stack duplicate helpers.
        /// </summary>
        private void Start()
        {
            _closeButton.SetActive(true);
            InitAdminCodeCatchers();
            InitMembersOfCategory(_managementContainer, GetManagementMembers());
            InitMembersOfCategory(_staffContainer, GetStaffMembers());
            InitMembersOfCategory(_previousStaffContainer, GetPreviousStaffMembers());
            
            // A fixed prefix followed by UnityVersion.Version.
            Version.text = $"Renvetec Video {UnityVersion.Version}";
        }

        #endregion

        #region Private methods


        /// <summary>
        /// Instantiates one MemberLinePrefab per member under the category, then one more. For
        /// example, the three staff members produce four lines, and an empty array still yields one
        /// blank line. The prefab must carry a MemberLineComponent, otherwise GetComponent returns
        /// null and Init throws.
        /// </summary>
        private void InitMembersOfCategory(GameObject category, Member[] members)
        {
            foreach (var member in members)
            {
                GUIHelper.Instanciate(MemberLinePrefab, category).GetComponent<MemberLineComponent>()
                    .Init(_bodyHandler, member.Name, member.Position);
            }
            // Trailing line with empty name and position, added after the members in every
            // category.
            GUIHelper.Instanciate(MemberLinePrefab, category).GetComponent<MemberLineComponent>().Init(_bodyHandler, "", "");
        }

        /// <summary>
        /// Each call adds three more KceeHelper components to this GameObject, which is why only
        /// Start calls it.
        /// </summary>
        private void InitAdminCodeCatchers()
        {
            // Administrator Mode
            var adminKceeHelper = gameObject.AddComponent<KceeHelper>();
            // Eight-step sequence whose listener switches the business singleton to Administrator
            // mode.
            adminKceeHelper.keycodes = new[]
            {InputEnum.Up, InputEnum.Up, InputEnum.Down, InputEnum.Down, InputEnum.key_4, InputEnum.key_5, InputEnum.key_5, InputEnum.key_3};
            
            // The event is replaced before the listener is added, so each helper owns a separate
            // event and no listener is shared between helpers.
            adminKceeHelper.onKc = new UnityEvent();
            adminKceeHelper.onKc.AddListener(
                () => ZappitiBusiness.Instance.ChangeCurrentMode(RenvetecBehaviourModeEnum.Administrator));

            // Tradeshow Mode
            var tradeshowKceeHelper = gameObject.AddComponent<KceeHelper>();
            // Six-step sequence whose listener toggles tradeshow mode rather than setting a fixed
            // mode.
            tradeshowKceeHelper.keycodes = new[]
                {InputEnum.Up, InputEnum.Down, InputEnum.key_1, InputEnum.key_9, InputEnum.key_5, InputEnum.key_2};

            tradeshowKceeHelper.onKc = new UnityEvent();
            tradeshowKceeHelper.onKc.AddListener(() =>
            {
                ZappitiBusiness.Instance.SwitchTradeshowMode();
            });
            
            // Nyan Cat
            var nyanKceeHelper = gameObject.AddComponent<KceeHelper>();
            // Begins with the same four inputs (Up, Up, Down, Down) as the administrator sequence
            // and then diverges.
            nyanKceeHelper.keycodes = new[]
                {InputEnum.Up, InputEnum.Up, InputEnum.Down, InputEnum.Down, InputEnum.Left, InputEnum.Right, InputEnum.Left, InputEnum.Right};

            nyanKceeHelper.onKc = new UnityEvent();
            nyanKceeHelper.onKc.AddListener(() =>
            {
                // Loads the prefab by resource path and parents it to this GameObject. Each time
                // the event is raised, another instance is added.
                GUIHelper.Instanciate(GUIHelper.GetPrefab("other/NyanPlace!"), gameObject);
            });
        }

        #endregion

        #region Members Lists

        // Renvetec Team

        private static Member[] GetManagementMembers()
        {
            // Returns a new array on every call, and the element order is the display order.
            return new[]
            {
                new Member("Paul MARTIN", "Chief Executive Officer"),
                new Member("Simon DUPRE", "Head Of Operation"),
                new Member("Marc LEROY", "Chief Strategy Officer"),
                new Member("Eric GARNIER", "Marketing & Design Director"),
                new Member("Hugo MOREAU", "IT Service Manager")
            };
        }

        private static Member[] GetStaffMembers()
        {
            return new[]
            {
                new Member("Victor LAMBERT", "Unity Developer"),
                new Member("Thomas ROUX--PETIT", "Unity Developer"),
                new Member("Nicolas DE VRIES", "Unity Developer")
            };
        }

        private static Member[] GetPreviousStaffMembers()
        {
            return new[]
            {
                new Member("Alain DUVAL", "Product Owner"),
                new Member("Pierre FOURNIER", "IT Service Manager"),
                new Member("Marco ROSSI", "Developer"),
                new Member("Lucas GIRARD", "Unity Developer"),
                new Member("Antoine MERCIER", "Unity Developer"),
                new Member("Olivier FAURE", "Unity Developer"),
                new Member("Mathieu BLANC", "Unity Developer"),
                new Member("Yann CARON", "Unity Developer"),
                new Member("Sebastien ROBIN", "Unity Developer"),
                new Member("Adrien MOREL", "Unity Developer Intern"),
                new Member("Claire FOURNIER", "Customer Support"),
                new Member("Herve COLIN-MASSON", "Customer Support"),
                new Member("Pierre-Henri LACROIX", "Customer Support"),
                new Member("Karim BENALI", "Customer Support")
            };
        }

        #endregion
    }
}
