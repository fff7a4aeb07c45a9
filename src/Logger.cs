using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's session log. Created once from its prefab by the project context and injected where needed. Every
/// entry is appended to this session's file under persistentDataPath/Logs (the developer console reads it back
/// through GetCurrentLogFileName) and echoed to the Unity console.
/// </summary>
public class Logger : MonoBehaviour
{
    private const string LogsFolder = "/Logs";

    private readonly object _fileLock = new object();
    private string _logFileName;

    private void Awake()
    {
        EnsureLogFile();
    }

    /// <summary>
    /// The name (not the path) of this session's file inside persistentDataPath/Logs.
    /// </summary>
    public string GetCurrentLogFileName()
    {
        EnsureLogFile();
        return _logFileName;
    }

    public void Log(object context, string message, string details = "")
    {
        Log(LogType.Log, LogCategory.Info, context, message, details);
    }

    /// <summary>
    /// Writes one entry. <paramref name="context"/> is the object that logs (a component or a plain class);
    /// <paramref name="method"/> and <paramref name="line"/> point to the caller when given.
    /// </summary>
    public void Log(LogType type, string tag, object context, string message, string details = "", string method = "", int line = 0)
    {
        StringBuilder entry = new StringBuilder();
        entry.Append('[').Append(tag).Append("] ");
        if (context != null)
        {
            entry.Append('(').Append(DescribeContext(context));
            if (!string.IsNullOrEmpty(method))
            {
                entry.Append('.').Append(method);
                if (line > 0)
                {
                    entry.Append(':').Append(line);
                }
            }
            entry.Append(") ");
        }
        entry.Append(message);
        if (!string.IsNullOrEmpty(details))
        {
            entry.Append(Environment.NewLine).Append("    ").Append(details);
        }

        string text = entry.ToString();
        WriteLine(type, text);
        Echo(type, text, context as UnityEngine.Object);
    }

    private void Echo(LogType type, string text, UnityEngine.Object context)
    {
        switch (type)
        {
            case LogType.Error:
            case LogType.Exception:
            case LogType.Assert:
                Debug.LogError(text, context);
                break;
            case LogType.Warning:
                Debug.LogWarning(text, context);
                break;
            default:
                Debug.Log(text, context);
                break;
        }
    }

    private static string DescribeContext(object context)
    {
        if (context is UnityEngine.Object unityObject)
        {
            return $"{unityObject.GetType().Name} \"{unityObject.name}\"";
        }
        return context.GetType().Name;
    }

    private void EnsureLogFile()
    {
        if (_logFileName != null)
        {
            return;
        }
        DateTime now = DateTime.Now;
        _logFileName = $"Log_{now:yyyy-MM-dd_HH-mm-ss}.txt";
        string header = $"[{LogCategory.SystemInfo}] Session started {now:yyyy-MM-dd HH:mm:ss}, {Environment.OSVersion}, "
            + $"{Environment.ProcessorCount} processors, data path \"{Application.persistentDataPath}\"";
        WriteLine(LogType.Log, header);
    }

    /// <summary>
    /// Appends and closes at once, sharing the file, so the developer console can read or append to it meanwhile.
    /// IO failures are swallowed: logging never throws.
    /// </summary>
    private void WriteLine(LogType type, string text)
    {
        EnsureLogFile();
        string line = $"{DateTime.Now:HH:mm:ss.fff} {type}: {text}{Environment.NewLine}";
        lock (_fileLock)
        {
            try
            {
                string directory = Application.persistentDataPath + LogsFolder;
                Directory.CreateDirectory(directory);
                using (FileStream stream = new FileStream(Path.Combine(directory, _logFileName), FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(line);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
