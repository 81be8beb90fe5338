// Stands in for the Google Analytics for Unity plugin (GoogleAnalyticsV3, EventHitBuilder): hits are kept, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    // Every event hit logged, in order.
    public List<EventHitBuilder> loggedEvents = new List<EventHitBuilder>();

    public void LogEvent(EventHitBuilder builder)
    {
        loggedEvents.Add(builder);
    }
}

public class EventHitBuilder
{
    string eventCategory = "";
    string eventAction = "";
    string eventLabel = "";
    long eventValue;

    public EventHitBuilder SetEventCategory(string eventCategory) { this.eventCategory = eventCategory; return this; }
    public EventHitBuilder SetEventAction(string eventAction) { this.eventAction = eventAction; return this; }
    public EventHitBuilder SetEventLabel(string eventLabel) { this.eventLabel = eventLabel; return this; }
    public EventHitBuilder SetEventValue(long eventValue) { this.eventValue = eventValue; return this; }

    public string GetEventCategory() { return eventCategory; }
    public string GetEventAction() { return eventAction; }
    public string GetEventLabel() { return eventLabel; }
    public long GetEventValue() { return eventValue; }
}
