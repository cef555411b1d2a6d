// Stand-in for Prism.Events (Prism.Core is not served here): one event object per type, and
// Publish delivers the payload to every subscriber on the publisher's thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            if (!_events.TryGetValue(typeof(TEventType), out var existing))
                _events[typeof(TEventType)] = existing = new TEventType();
            return (TEventType)existing;
        }
    }

    public abstract class EventBase
    {
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action) => _subscribers.Add(action);

        public void Publish(TPayload payload) => _subscribers.ToList().ForEach(x => x(payload));
    }
}
