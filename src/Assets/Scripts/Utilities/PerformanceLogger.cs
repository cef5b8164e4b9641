/*
 * Measures wall-clock durations keyed by feature and optional info. StartLogger stores
 * Time.realtimeSinceStartup under "feature:info"; EndLogger removes that entry and logs elapsed,
 * start and end, so an End without a matching Start logs nothing and a repeated Start overwrites
 * the earlier time.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PerformanceLogger
{
    private static Dictionary<string, float> startTimes = new Dictionary<string, float>();

    public static void StartLogger(string logFeature, string info = "")
    {
        startTimes[logFeature + ":" + info] = Time.realtimeSinceStartup;
    }

    public static void EndLogger(string logFeature, string info = "")
    {
        if (startTimes.Remove(logFeature + ":" + info, out float startTime)) LogTime(startTime, Time.realtimeSinceStartup, logFeature, info);
    }

    private static void LogTime(float startTime, float endTime, string logFeature, string info)
    {
        Debug.Log(string.Format("[PerformanceLogger] ({0}{1}) load time: {2}, load start: {3}, load end: {4}",
            logFeature, info != "" ? ":" + info : "", endTime - startTime, startTime, endTime));
    }
}
