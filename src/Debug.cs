/*
 * Wraps Unity's logger so nothing is logged unless IsDebugBuild is set, and each logged message is
 * also appended to log.txt. Because the class sits in the global namespace, unqualified Debug
 * calls in files that import UnityEngine bind here rather than to UnityEngine.Debug.
 */
using System;
using UnityEngine;
using System.IO;

public static class Debug
{
    #region static parameters
    /// <summary>
    /// Off by default, so every method here does nothing until something sets it to true.
    /// </summary>
    public static bool IsDebugBuild = false;
    static StreamWriter _writer;
    static readonly object Lock = new object();
    #endregion
    #region static methods
    public static void Log(object message)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.Log(message);
            Write(message.ToString());
        }
    }
    public static void Log(object message, UnityEngine.Object context)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.Log(message, context);
            Write(message.ToString(), context);
        }
    } 
    public static void LogError(object message)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogError(message);
            Write(message.ToString());
        }
    }
    public static void LogError(object message, UnityEngine.Object context)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogError(message, context);
            Write(message.ToString(), context);
        }
    }
    public static void LogWarning(object message)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogWarning(message.ToString());
            Write(message.ToString());
        }
    } 
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogWarning(message.ToString(), context);
            Write(message.ToString(), context);
        }
    }
    public static void LogException(Exception exception, UnityEngine.Object context = null)
    {
        if (IsDebugBuild)
        {
            UnityEngine.Debug.LogException(exception, context);
            Write(exception.ToString(), context);
        }
    }
    /// <summary>
    /// Writes under a lock so calls from several threads do not interleave. The first successful
    /// open deletes any existing log.txt and then appends, so the file holds only this process's
    /// output. Each entry gets a leading blank line and, when given, the context's ToString, and is
    /// flushed at once. Exceptions are swallowed; if opening failed, _writer stays null and the
    /// next call tries again.
    /// </summary>
    static void Write(string message, object context = null)
    {
        lock (Lock)
        {
            try
            {
                if (_writer == null)
                {
                    File.Delete("log.txt");
                    _writer = File.AppendText("log.txt");
                }
                _writer.WriteLine("");
                _writer.WriteLine(message);
                if (context != null)
                {
                    _writer.WriteLine(context.ToString());
                }
                _writer.Flush();
            }
            catch (Exception)
            {
            }
        }
    }
    #endregion
}
