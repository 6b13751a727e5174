using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Models;
using UnityEngine;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Licence agreement shown before an account is created. Accepting creates the account with the
    /// details typed in the sign-up form and logs in with it; refusing, or a failed creation, goes
    /// back to the form.
    /// </summary>
    public class ClufPopupComponent : MonoBehaviour
    {
        public NewAccountInformation AccountInformation { get; set; }

        public LogInComponent LogInParent { get; set; }

        public NewAccountComponent NewAccountParent { get; set; }

        public void Accept()
        {
            StartCoroutine(CreateAccountCoroutine());
        }

        public void Refuse()
        {
            NewAccountParent.BackFromCluf();
            Destroy(gameObject);
        }

        /// <summary>
        /// On failure the form gets its details back with the error code, which InitFields shows.
        /// No answer at all, as when offline, counts as Failed.
        /// </summary>
        private IEnumerator CreateAccountCoroutine()
        {
            RegisterResult result = null;
            yield return StartCoroutine(RenvetecCloudClient.CreateAccount(AccountInformation.Email, AccountInformation.Password,
                AccountInformation.FirstName, AccountInformation.LastName, r => result = r));

            if (result != null && result.ErrorCode == ErrorCode.Success)
            {
                Destroy(NewAccountParent.gameObject);
                LogInParent.SetActive(true);
                LogInParent.NewUser(AccountInformation.Email, AccountInformation.Password);
                Destroy(gameObject);
                yield break;
            }

            AccountInformation.Error = result != null ? result.ErrorCode : ErrorCode.Failed;
            NewAccountParent.InitFields(AccountInformation);
            Refuse();
        }
    }
}
