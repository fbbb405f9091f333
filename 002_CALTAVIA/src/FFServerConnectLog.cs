/*
 * Keeps an in-memory, timestamped record of connection events in a single shared instance, echoing
 * each entry to the Unity log as it is added. Records accumulate until Clear is called. The list
 * can be read back as plain text, as JSON alongside device and app details, or as that JSON
 * gzip-compressed and Base64-encoded for compact transfer.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;
using System.IO.Compression;
using System;
using DisableLogging;
using I2.Loc;

public class FFServerConnectLog
{
    public enum LogLevel { INFO, WARNING, ERROR }
    public class FFServerConnectLogItem
    {
        public long time;
        public LogLevel level;
        public string message;

        public FFServerConnectLogItem(long time, LogLevel level, string message)
        {
            this.time = time;
            this.level = level;
            this.message = message;
        }

        public override string ToString()
        {
            return String.Format("{0} {1} {2}", this.time, this.level, this.message);
        }
    }
    public static readonly FFServerConnectLog Instance = new FFServerConnectLog();

    List<FFServerConnectLogItem> records = new List<FFServerConnectLogItem>();

    public void Clear()
    {
        this.records.Clear();
    }

    public void Info(string message)
    {
        this.addAndLog(LogLevel.INFO, message);
    }

    public void Warn(string message)
    {
        this.addAndLog(LogLevel.WARNING, message);
    }

    public void Error(string message)
    {
        this.addAndLog(LogLevel.ERROR, message);
    }

    public void Error(string message, System.Exception e)
    {
        this.addAndLog(LogLevel.ERROR, message, e);
    }

    void addAndLog(LogLevel logLevel, string message, System.Exception exception = null)
    {
        // Only the message is recorded. An exception passed in reaches the Unity log but not the
        // stored records or the exports.
        FFServerConnectLogItem newItem = new FFServerConnectLogItem(this.now(), logLevel, message);
        this.records.Add(newItem);
        if (logLevel == LogLevel.INFO)
        {
            DisableLogging.Logger.Log(newItem.ToString());
        }
        else
        {
            // WARNING and ERROR entries both go out as Unity warnings.
            if (logLevel == LogLevel.ERROR)
            {
                UnityEngine.Debug.LogWarning(newItem.ToString());
            }
            else
            {
                UnityEngine.Debug.LogWarning(newItem.ToString());
            }
            if (exception != null)
            {
                UnityEngine.Debug.LogException(exception);
            }
        }
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        // Writes one line per record, in the same time, level, message layout as the item's
        // ToString.
        this.records.ForEach(
            obj => {
                sb.AppendFormat("{0} {1} {2}", obj.time, obj.level, obj.message);
                sb.AppendLine();
                return;
            }
        );
        return sb.ToString();
    }

    public string ToJSON()
    {
        var settings = new JsonSerializerSettings();
        // Writes enums such as level, platform and internetReachability as their names instead of
        // numbers.
        settings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
        var data = new Dictionary<string, object>{};
        // Reads the last player id from PlayerPrefs, which gives an empty string when nothing is
        // stored.
        data.Add("lastPlayerId", PlayerPrefs.GetString("last_player_id"));
        data.Add("deviceType", SystemInfo.deviceType);
        data.Add("deviceModel", SystemInfo.deviceModel);
        data.Add("language", LocalizationManager.CurrentLanguageCode);
        data.Add("version", Application.version);
        data.Add("internetReachability", Application.internetReachability);
        data.Add("platform", Application.platform);
        data.Add("os", SystemInfo.operatingSystem);
        data.Add("osFamily", SystemInfo.operatingSystemFamily);
        // Records serialize through their public fields as objects with time, level and message.
        data.Add("log", this.records);
        return JsonConvert.SerializeObject(data, settings);
    }

    public string ToGzipBase64()
    {
        var data = Encoding.UTF8.GetBytes(this.ToJSON());
        using (var memoryStream = new System.IO.MemoryStream())
        {
            // leaveOpen keeps the memory stream usable after the gzip stream is disposed.
            // Disposing first flushes the compressed data and footer, which ToArray then reads.
            using (var gzipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
            {
                gzipStream.Write(data, 0, data.Length);
            }
            return Convert.ToBase64String(memoryStream.ToArray());
        }
    }

    long now()
    {
        // The timestamp comes from GameApi's Unix-time conversion of the current UTC time.
        return GameApi.GetUnixTime(System.DateTime.UtcNow);
    }
}
