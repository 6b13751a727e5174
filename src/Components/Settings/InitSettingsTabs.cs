/*
 * On start, every toggle in the group is switched off, then firstActivated is switched on so the
 * settings open on that tab, and the share tab toggle is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.Business;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.Settings
{
public class InitSettingsTabs : MonoBehaviour
{
    public ToggleGroup toggleGroup;

    public Toggle firstActivated;

    public GameObject ShareToggle;

    // Use this for initialization
    void Start()
    {
        this.toggleGroup.SetAllTogglesOff(true);
        this.firstActivated.isOn = true;
        ShareToggle.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

}
}
