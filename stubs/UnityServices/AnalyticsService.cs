// Stand-in for Unity.Services.Analytics (Unity Gaming Services): events are recorded in memory, nothing is sent; no consent
// is required.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Analytics
{
    public class ConsentCheckException : Exception
    {
    }

    public interface IAnalyticsService
    {
        Task<List<string>> CheckForRequiredConsents();
        void ProvideOptInConsent(string identifier, bool consent);
        void OptOut();
        void CustomData(string eventName, IDictionary<string, object> eventParams);
        void Flush();
    }

    public static class AnalyticsService
    {
        public static IAnalyticsService Instance { get; private set; } = new LocalAnalyticsService();

        /// <summary>Forgets what was recorded and consented: a new start of the game (tests boot again in one process).</summary>
        public static void Reset()
        {
            Instance = new LocalAnalyticsService();
        }
    }

    /// <summary>The in-memory analytics service: what the game recorded can be read back.</summary>
    public class LocalAnalyticsService : IAnalyticsService
    {
        public class RecordedEvent
        {
            public string Name;
        }

        private readonly List<RecordedEvent> _events = new List<RecordedEvent>();

        public IReadOnlyList<RecordedEvent> Events => _events;
        public bool OptedOut { get; private set; }

        public Task<List<string>> CheckForRequiredConsents()
        {
            return Task.FromResult(new List<string>());
        }

        public void ProvideOptInConsent(string identifier, bool consent)
        {
        }

        public void OptOut()
        {
            OptedOut = true;
            _events.Clear();
        }

        public void CustomData(string eventName, IDictionary<string, object> eventParams)
        {
            if (OptedOut)
            {
                return;
            }

            _events.Add(new RecordedEvent { Name = eventName });
        }

        public void Flush()
        {
        }
    }
}
