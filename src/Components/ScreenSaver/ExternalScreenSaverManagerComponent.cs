/*
 * Empty MonoBehaviour that adds no behaviour of its own.
 */
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Components.ScreenSaver
{
	public class ExternalScreenSaverManagerComponent : MonoBehaviour
	{
	}
}
