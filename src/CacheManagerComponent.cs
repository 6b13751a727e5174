/*
 * Shows how much disk space four groups of cache directories use and lets the user empty a group.
 * Start builds the directory lists, hands each list to its LineComponent, then measures each line.
 * ClearCache deletes a line's files and then measures that line again. Each LineComponent keeps
 * its own directory array, so sizing and clearing work on whatever Init gave it. Both look only at
 * files directly inside each directory, not in subdirectories.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Framework;
using Assets.Scripts.UI;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class CacheManagerComponent : MonoBehaviour
{
#pragma warning disable CS0649
    [SerializeField]
    private Button _closeButton;

    [SerializeField]
    private LineComponent _imagesLine;

    [SerializeField]
    private LineComponent _animatedBackgroundsLine;

    [SerializeField]
    private LineComponent _soundtracksLine;

    [SerializeField]
    private LineComponent _otherLine;

    private string[] _imagesDirectories;
    private string[] _animatedBackgroundsDirectories;
    private string[] _soundtracksDirectories;
    private string[] _otherDirectories;
#pragma warning restore CS0649

    #region Unity Callbacks

    private void Start()
    {
        // Paths must be built before the lines are initialised; otherwise each Init would receive
        // a null array and the size refresh below would fail when iterating it.
        InitPaths();
        _closeButton.gameObject.SetActive(true);
        _imagesLine.Init(_imagesDirectories);
        _animatedBackgroundsLine.Init(_animatedBackgroundsDirectories);
        _soundtracksLine.Init(_soundtracksDirectories);
        _otherLine.Init(_otherDirectories);
        // Each refresh runs to completion inside StartCoroutine, because the coroutine yields only
        // at its end, so all sizes are shown before Start returns.
        RefreshSize(_imagesLine);
        RefreshSize(_animatedBackgroundsLine);
        RefreshSize(_soundtracksLine);
        RefreshSize(_otherLine);
    }

    #endregion

    #region Initialization

    private void InitPaths()
    {
        // Seven image folders are grouped under one line, so that line's size and its clear action
        // cover all of them together.
        _imagesDirectories = new string[]
        {
            BusinessPath.GetContextualPath("Background"),
            BusinessPath.GetContextualPath("Poster"),
            BusinessPath.GetContextualPath("Silver-Background"),
            BusinessPath.GetContextualPath("Silver-Poster"),
            BusinessPath.GetContextualPath("Default-Background"),
            BusinessPath.GetContextualPath("Default-Poster"),
            BusinessPath.GetContextualPath("DownloadedPicture")
        };
        _animatedBackgroundsDirectories = new string[]
        {
            BusinessPath.GetContextualPath("AnimatedBackgrounds")
        };
        _soundtracksDirectories = new string[]
        {
            BusinessPath.GetContextualPath("Soundtracks")
        };
        _otherDirectories = new string[]
        {
            BusinessPath.GetContextualPath("updates")
        };
    }

    #endregion

    #region Actions

    public void ClearCache(LineComponent lineClicked)
    {
        StartCoroutine(ClearCacheCoroutine(lineClicked));
    }

    public IEnumerator ClearCacheCoroutine(LineComponent lineClicked)
    {
        // Only files directly inside each directory are deleted; subdirectories and their contents
        // stay. Directories that do not exist are skipped. If a Delete throws, the coroutine ends
        // there, and the remaining files and the size refresh are left undone.
        foreach (string directoryPath in lineClicked.Directories)
        {
            var directoryToClean = new DirectoryInfo(directoryPath);
            if (directoryToClean != null && directoryToClean.Exists)
            {
                foreach (var file in directoryToClean.GetFiles())
                {
                    file.Delete();
                }
            }
        }
        // The shown size is recomputed only after every delete has run.
        yield return RefreshSizeCoroutine(lineClicked);
    }

    #endregion

    #region Size

    private void RefreshSize(LineComponent component)
    {
        StartCoroutine(RefreshSizeCoroutine(component));
    }

    private IEnumerator RefreshSizeCoroutine(LineComponent component)
    {
        double totalSize = 0;
        foreach(string directoryPath in component.Directories)
        {
            DirectoryInfo directory = new DirectoryInfo(directoryPath);
            if(directory != null && directory.Exists)
            { totalSize += GetDirectorySize(directory); }
        }
        component.UpdateSizeValue(totalSize);
        yield break;
    }

    // Return size of files in path in bytes.
    public static long GetDirectorySize(DirectoryInfo directory)
    {
        long size = 0;

        if (directory == null)
        {
            return 0;
        }

        // GetFiles throws for a missing directory, which is why both callers check Exists before
        // calling this.
        foreach (FileInfo fileInfo in directory.GetFiles())
        {
            size += fileInfo.Length;
        }
        return size;
    }

    #endregion
}
