// Stand-in for the analytics service: events are kept in a list and logged, nothing is sent.
using System.Collections.Generic;

public class AnalyticsManager
{
    public class AnalyticsEvent
    {
        public string m_name;
        public string m_value;
        public int m_amount;
    }

    public static AnalyticsManager Instance { get; } = new AnalyticsManager();

    public List<AnalyticsEvent> m_events = new List<AnalyticsEvent>();

    public void CreateEvent(string name, string value, int amount)
    {
        m_events.Add(new AnalyticsEvent { m_name = name, m_value = value, m_amount = amount });
        UnityEngine.Debug.Log("Analytics event " + name + ": " + value + " (" + amount + ")");
    }
}
