// Stand-in for Unity.Services.Analytics (Unity Gaming Services): consents and events are recorded in memory, nothing is sent.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Analytics
{
    public class ConsentCheckException : Exception
    {
        public ConsentCheckException(string message) : base(message)
        {
        }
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
            public Dictionary<string, object> Parameters;
            public bool Flushed;
        }

        private readonly List<RecordedEvent> _events = new List<RecordedEvent>();
        private readonly Dictionary<string, bool> _consents = new Dictionary<string, bool>();

        /// <summary>Consent identifiers that CheckForRequiredConsents reports (none by default; "pipl" for the opt-in flow).</summary>
        public List<string> RequiredConsents { get; } = new List<string>();

        public IReadOnlyList<RecordedEvent> Events => _events;
        public IReadOnlyDictionary<string, bool> Consents => _consents;
        public bool OptedOut { get; private set; }
        public int FlushCount { get; private set; }

        public Task<List<string>> CheckForRequiredConsents()
        {
            return Task.FromResult(new List<string>(RequiredConsents));
        }

        public void ProvideOptInConsent(string identifier, bool consent)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                throw new ConsentCheckException("No consent identifier was given.");
            }

            _consents[identifier] = consent;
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

            _events.Add(new RecordedEvent
            {
                Name = eventName,
                Parameters = eventParams == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventParams)
            });
        }

        public void Flush()
        {
            FlushCount++;
            foreach (var recorded in _events)
            {
                recorded.Flushed = true;
            }
        }
    }
}
