/*
 * Shows an overlay by firing its Animator's "Open" trigger in Start and removes the overlay on
 * request.
 */
using Renvetec.Api.Common;
using UnityEngine;
using Time = UnityEngine.Time;
using UnityEngine.UI;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Components.PutInCache
{
   public class LoadingOverlayComponent : MonoBehaviour
   {
      public Text Message;
      public Text Disclaimer;

      void Start()
      {
         var animator = GetComponent<Animator>();
         animator.SetTrigger("Open");
      }

      // Update is called once per frame
      void Update()
      {
      }

      public void Destroy()
      {
         // This resolves to the inherited Object.Destroy, not to this method, because it passes
         // the game object as an argument.
         Destroy(gameObject);
      }
   }
}
