/*
 * Edits a date through three numeric fields: day on the left, month in the middle and year on the
 * right. Whenever a field finishes editing, the fields are parsed, clamped into a valid date,
 * written back zero-padded and shown as a localized long date. Save recomputes the same date and
 * raises OnSave with its ticks. WaitForClose lets a caller wait until the popup object is
 * destroyed.
 */
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DatePopupComponent : MonoBehaviour
{
#pragma warning disable CS0649
    [SerializeField]
    private Text _titleText;

    [SerializeField]
    private InputField _leftInputField;
    [SerializeField]
    private InputField _middleInputField;
    [SerializeField]
    private InputField _rightInputField;
    [SerializeField]
    private Text _finalText;
    [SerializeField]
    private Button _cancelButton;
    [SerializeField]
    private Button _saveButton;
    [SerializeField]
    private Image _timer;
    [SerializeField]
    private Text _numbersHint;
    [SerializeField]
    private NumbersFocusSelectable _numbersFocusSelectable;

    private string _date;
    private DateTime _finalDate;
#pragma warning restore CS0649
    #region Unity Methods

    private bool _isDisposed = false;

    public event Action<long> OnSave;

    private void Start()
    {
        _leftInputField.interactable = true;
        _middleInputField.interactable = true;
        _rightInputField.interactable = true;
        _cancelButton.transform.parent.gameObject.SetActive(true);
        _timer.transform.parent.gameObject.SetActive(false);
        _numbersHint.gameObject.SetActive(false);
        _numbersFocusSelectable.gameObject.SetActive(false);
        // Clearing the selection leaves no field focused when the popup opens.
        EventSystem.current.SetSelectedGameObject(null);

        // Setting a field's text from code does not raise onEndEdit, so the write-back in
        // UpdateFinalDate does not trigger another update.
        _leftInputField.onEndEdit.AddListener((string a) => UpdatePopup());
        _middleInputField.onEndEdit.AddListener((string a) => UpdatePopup());
        _rightInputField.onEndEdit.AddListener((string a) => UpdatePopup());
    }

    private void Update()
    {
    }

    #endregion

    #region Init

    /// <summary>
    /// aired is a tick count, the same unit that OnSave emits; with null the fields keep whatever
    /// they already hold.
    /// </summary>
    public void InitDate(long? aired)
    {
        if (aired != null)
        {
            DateTime airedDate = new DateTime(aired.Value);
            UpdateFinalDate(airedDate);
        }
    }

    #endregion

    #region Popup

    public void Save()
    {
        _finalDate = GetValidDate();
        if (_finalDate != DateTime.MinValue)
        {
            OnSave?.Invoke(_finalDate.Ticks);
        }
    }

    private void UpdatePopup()
    {
        DateTime finalDate = GetValidDate();
        _finalDate = finalDate;
        UpdateFinalDate(finalDate);
    }

    private DateTime GetValidDate()
    {
        int year = 1800;
        int month = 1;
        int day = 1;

        // A failed parse writes 0 into the out variable, so an empty or non-numeric field ends up
        // at the lower bound after clamping: year 1800, month 1, day 1.
        int.TryParse(_rightInputField.text, out year);
        int.TryParse(_middleInputField.text, out month);
        int.TryParse(_leftInputField.text, out day);
        if (year < 1800)
        {
            year = 1800;
        }
        // Year and month are clamped before the day because DaysInMonth needs a valid year and
        // month. Example: day 31, month 2, year 2021 gives 28 February 2021; month 15 becomes 12.
        year = Math.Min(year, DateTime.MaxValue.Year);
        month = Math.Max(1, Math.Min(month, 12));
        day = Math.Max(1, Math.Min(day, DateTime.DaysInMonth(year, month)));
        return new DateTime(year, month, day);
    }

    private void UpdateFinalDate(DateTime date)
    {
        _leftInputField.text = date.ToString("dd");
        _middleInputField.text = date.ToString("MM");
        _rightInputField.text = date.ToString("yyyy");

        CultureInfo culture = LanguageDictionary.Current.Culture;
        string format = GetDateFormat(culture);
        if (string.IsNullOrWhiteSpace(format))
        {
            culture = new CultureInfo("EN-en");
            format = GetDateFormat(culture);
        }
        _finalText.text = date.ToString(format, culture);
    }

    /// <summary>
    /// Returns the first long-date pattern of the culture that contains exactly one 'd' character,
    /// so patterns that also spell out the weekday with 'dddd' are skipped. It returns null when no
    /// pattern qualifies, and UpdateFinalDate then retries with a fixed culture.
    /// </summary>
    private String GetDateFormat(CultureInfo culture)
    {
        String format = null;
        foreach (String dateFormat in culture.DateTimeFormat.GetAllDateTimePatterns('D'))
        {
            if (!string.IsNullOrWhiteSpace(dateFormat) && dateFormat.Split(new char[] { 'd' }).Length == 2)
            {
                {
                    return dateFormat;
                }
            }
        }
        return format;
    }
    #endregion

    #region Wait for popup to be closed

    private void OnDestroy()
    {
        _isDisposed = true;
    }

    /// <summary>
    /// Yields once per frame until OnDestroy sets the flag, so a caller can yield on this to wait
    /// until the popup is gone.
    /// </summary>
    public IEnumerator WaitForClose()
    {
        while (!_isDisposed)
        {
            yield return null;
        }
    }

    public void SetTitle(string title)
    {
        _titleText.text = title;
    }
    #endregion
}
