// Stand-in for the Google Analytics plug-in: kept across scenes; it logs what it would send.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("analytics: event " + eventCategory + "/" + eventAction + " (" + eventLabel + ") " + value);
    }

    public void LogScreen(string title)
    {
        Debug.Log("analytics: screen " + title);
    }
}
