/*
 * Popup content for editing the articles filter setting. InitButton is a coroutine the caller must
 * run: it fills the field from the settings, waits for the server's default value, then wires the
 * reset, validate and cancel buttons. Validate stores the trimmed text, saves the settings through
 * ZappitiClient, and starts the RefineMoviesNFOs task from the save callback. Reset restores the
 * server default, or does nothing if fetching it failed.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.Controllers;
using System;
using Assets.Scripts.Components.Settings;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.Settings
{
public class InputFieldWithButtonComponent : MonoBehaviour
{
    public Button ResetButton;
    public Button ValideButton;
    public Button CancelButton;
    public InputField ArticleField;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator InitButton(PopupNoScrollNewViewComponent popup)
    {
        this.InitArticleField();
        // Validate and cancel get no listeners until the default fetch finishes.
        yield return this.InitResetButton();
        this.InitValidateButton(popup);
        this.InitCancelButton(popup);
    }

    private void InitArticleField()
    {
        ArticleField.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        ArticleField.text = ZappitiBusiness.Instance.Settings.ArticlesFilters;
    }

    private IEnumerator InitResetButton()
    {
        string defaultArticle = null;
        yield return InputFieldWithButtonComponent.GetDefaultExcludeArticleCoroutine(
            delegate (string k)
            {
                defaultArticle = k;
            });
        // The default is captured once at init; later clicks reuse it without asking the server
        // again.
        this.ResetButton.onClick.AddListener(delegate ()
        {
            if (defaultArticle != null)
                ArticleField.text = defaultArticle;
        });
    }

    private void InitValidateButton(PopupNoScrollNewViewComponent popup)
    {
        this.ValideButton.onClick.AddListener(delegate () {
            // The value is stored before the popup is destroyed.
            InputFieldWithButtonComponent.SetExcludedArticleInMovieTitle(this.ArticleField.text);
            popup.Destroy();
        });
    }

    private void InitCancelButton(PopupNoScrollNewViewComponent popup)
    {
        this.CancelButton.onClick.AddListener(delegate () {
            popup.Destroy();
        });
    }

    private static IEnumerator GetDefaultExcludeArticleCoroutine(Action<string> onResult)
    {
        DefaultExcludeArticleResult result = null;
        yield return ZappitiClient.GetDefaultExcludeArticle(delegate (DefaultExcludeArticleResult res)
        {
            result = res;
        });

        // A null result or any error code passes null, which makes the reset button do nothing.
        if (result != null && result.ErrorCode == ErrorCode.Success)
            onResult.Invoke(result.DefaultValue);
        else
            onResult.Invoke(null);
    }

    private static void SetExcludedArticleInMovieTitle(string value)
    {
        ZappitiBusiness.Instance.Settings.ArticlesFilters = value.TrimEnd('\n');
        // Runs on RootController so the save continues after the popup is gone; the refine task
        // starts whatever the save result is.
        RootController.Instance.StartCoroutine(ZappitiClient.SaveSettings(delegate (Renvetec.Api.Common.Results.SettingsResult k)
        {
            ZappitiController.Instance.StartTask(TaskType.RefineMoviesNFOs);
        }));
    }
}
}
