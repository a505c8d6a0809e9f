// Stands in for the Amplitude analytics plug-in: events are printed, not sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    public static Amplitude Instance { get; } = new Amplitude();

    public void init(string apiKey) { }

    public void logEvent(string eventName, IDictionary<string, object> properties)
    {
        string values = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
        Debug.Log("analytics " + eventName + values);
    }
}
