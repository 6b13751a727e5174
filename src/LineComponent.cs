/*
 * Displays one cache group's total size in a readable unit and keeps the directory list that the
 * group covers. The deleted-item marker is visible only while the button is selected.
 */
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LineComponent : MonoBehaviour
{
#pragma warning disable CS0649
    [SerializeField]
    private CustomButton _button;

    [SerializeField]
    private Text _valueText;

    [SerializeField]
    private CanvasGroup _deletedItemGroup;

    public string[] Directories { get; private set; }
#pragma warning restore CS0649

    private string[] _sizes = { "B", "KB", "MB", "GB", "TB" };

    private void Awake()
    {
        _deletedItemGroup.alpha = 0;
        _button.OnSelected += OnSelect;
        _button.OnDeselected += OnDeselect;
    }

    private void OnSelect()
    {
        _deletedItemGroup.alpha = 1;
    }

    private void OnDeselect()
    {
        _deletedItemGroup.alpha = 0;
    }

    public void Init(string[] directories)
    {
        Directories = directories;
    }

    public void UpdateSizeValue(double size)
    {
        _valueText.text = GetReadableSize(size);
    }

    private string GetReadableSize(double size)
    {
        // Returns size of files in bytes with size's symbol.
        int order = 0;
        // Divides by 1024 until the value is under 1024 or the unit reaches TB. Example: 1536
        // gives 1.5 KB and 5,000,000 gives 4.77 MB, with at most two decimals.
        while (size >= 1024 && order < _sizes.Length - 1)
        {
            order++;
            size /= 1024;
        }
        return String.Format("{0:0.##} {1}", size, _sizes[order]);
    }
}
