/*
 * Holds a menu bar context reference and a private animator, with no behavior.
 */
using UnityEngine;
using Assets.Scripts.Models.MenuBar;

public class HelpMenuButtonComponent : MonoBehaviour {

    public MenuBarContextHolder MenuBarContextHolder;

    private Animator _animator;
}
