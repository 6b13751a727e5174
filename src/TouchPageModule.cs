/*
 * Declares an empty component that makes Unity add a ViewComponent to the same GameObject.
 */
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine;

[RequireComponent(typeof(ViewComponent))]
public class TouchPageModule : MonoBehaviour
{
}
