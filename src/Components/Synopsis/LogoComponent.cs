/*
 * Holds inspector-assigned references to a logo image object, a logo text object and a sprite, and
 * has no behaviour of its own.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using Assets.Scripts.Components.TaskList;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{    
    public class LogoComponent : MonoBehaviour
    {
        public GameObject LogoImage;
        public GameObject LogoText;
        public Sprite FramerateSprite;
    }
}
