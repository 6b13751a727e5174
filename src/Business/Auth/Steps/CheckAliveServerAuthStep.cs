/*
 * Checks whether the saved server answers an is-alive request, and records the result in the
 * shared context. DoWork first copies the configuration into the context. When the runtime type is
 * Cloud, it points the address at the cloud server on port 443 and saves the change. It then waits
 * for the is-alive coroutine: a null answer becomes UnreachableServer and any other answer becomes
 * None. On the non-cloud branch, GetMessage reads context.Configuration, so it depends on DoWork
 * having filled it.
 */
using Assets.Scripts.Components;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    /// <summary>
    /// Check if previous server responds or if it must go to manual connection
    /// </summary>
    public class CheckAliveServerAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            UpdateConfiguration(context);
            yield return AuthSequence.Instance.StartCoroutine(GetIsAliveInfo(context));
            if (context.IsAliveInformation == null)
            {
                context.CurrentConnectError = ConnectErrorEnum.UnreachableServer;
            }
            else
            {
                context.CurrentConnectError = ConnectErrorEnum.None;
            }
        }

        private void UpdateConfiguration(AuthSequenceContext context)
        {
            context.Configuration = ZappitiBusiness.Instance.Configuration;
            // In cloud mode any stored address is replaced, so the probe below always goes to the
            // cloud URL over port 443.
            if (context.Configuration.ServerRuntimeType == Renvetec.Api.Common.UdpMessage.ServerRuntimeType.Cloud)
            {
                context.Configuration.Ip = ZappitiBusiness.CloudServerUrl;
                context.Configuration.Port = 443;
                ZappitiBusiness.Instance.SaveConfiguration();
            }
        }

        private IEnumerator GetIsAliveInfo(AuthSequenceContext context)
        {
            // The callback only stores the answer; DoWork treats a null answer as an unreachable
            // server.
            yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.IsAlive(context.Configuration.Ip, context.Configuration.Port,
                result =>
                {
                    context.IsAliveInformation = result;
                }));
        }

        public string GetMessage(AuthSequenceContext context)
        {
            if (!ZappitiBusiness.Instance.IsZappitiCloud)
            {
                return string.Format(LocalizationComponent.TranslateText("AuthView.ConnectToServer"), context.Configuration.Ip, context.Configuration.Port);
            }
            else
            {
                return string.Format(LocalizationComponent.TranslateText("AuthView.ConnectToCloud"));
            }
        }
    }
}
