/*
 * Writes each design event to the Unity log with a fixed prefix and sends nothing elsewhere.
 */
using UnityEngine;

public static class CustomAnalytics
{
    public static void logDesignEvent(string eventName)
    {
        Debug.Log("CustomAnalytics::DesignEvent " + eventName);
    }
}
