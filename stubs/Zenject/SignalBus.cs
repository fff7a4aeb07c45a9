// Replacement for Zenject.SignalBus (Zenject): declared signals, subscriptions and firing; a container's bus sees its parents' declarations.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public class SignalBus
    {
        private readonly SignalBus _parentBus;
        private readonly Dictionary<Type, SignalDeclaration> _declarations = new Dictionary<Type, SignalDeclaration>();
        private readonly Dictionary<SubscriptionId, Subscription> _subscriptions = new Dictionary<SubscriptionId, Subscription>();
        private bool _disposed;

        public SignalBus(SignalBus parentBus)
        {
            _parentBus = parentBus;
        }

        /// <summary>
        /// Unlike Zenject, this stub declares a signal by its type alone, with no identifier and
        /// none of Zenject's binder options (RunAsync, OptionalSubscriber, RequireSubscriber), so
        /// every signal goes out synchronously inside the Fire call.
        /// </summary>
        internal void DeclareSignal(Type signalType)
        {
            if (_declarations.ContainsKey(signalType))
            {
                throw new ZenjectException($"Signal '{signalType.Name}' is declared twice in the same container");
            }
            _declarations.Add(signalType, new SignalDeclaration());
        }

        public bool IsSignalDeclared(Type signalType)
        {
            return GetDeclaration(signalType) != null;
        }

        public void Fire<TSignal>()
        {
            FireInternal(typeof(TSignal), Activator.CreateInstance(typeof(TSignal), true), true);
        }

        public void Fire<TSignal>(TSignal signal)
        {
            FireInternal(typeof(TSignal), signal, true);
        }

        public void TryFire(object signal)
        {
            FireInternal(signal.GetType(), signal, false);
        }

        public void Subscribe<TSignal>(Action callback)
        {
            SubscribeInternal(typeof(TSignal), callback, _ => callback());
        }

        public void Subscribe<TSignal>(Action<TSignal> callback)
        {
            SubscribeInternal(typeof(TSignal), callback, signal => callback((TSignal)signal));
        }

        public void Unsubscribe<TSignal>(Action callback)
        {
            UnsubscribeInternal(typeof(TSignal), callback, true);
        }

        public void Unsubscribe<TSignal>(Action<TSignal> callback)
        {
            UnsubscribeInternal(typeof(TSignal), callback, true);
        }

        public void TryUnsubscribe<TSignal>(Action callback)
        {
            UnsubscribeInternal(typeof(TSignal), callback, false);
        }

        public void TryUnsubscribe<TSignal>(Action<TSignal> callback)
        {
            UnsubscribeInternal(typeof(TSignal), callback, false);
        }

        /// <summary>
        /// Drops every subscription made through this bus (called when its context goes away).
        /// </summary>
        internal void UnsubscribeAll()
        {
            // Objects of the context going away may still unsubscribe in their OnDisable/OnDestroy: that is then a no-op.
            _disposed = true;
            foreach (Subscription subscription in _subscriptions.Values)
            {
                subscription.Declaration.Remove(subscription);
            }
            _subscriptions.Clear();
        }

        private SignalDeclaration GetDeclaration(Type signalType)
        {
            for (SignalBus bus = this; bus != null; bus = bus._parentBus)
            {
                if (bus._declarations.TryGetValue(signalType, out SignalDeclaration declaration))
                {
                    return declaration;
                }
            }
            return null;
        }

        private void FireInternal(Type signalType, object signal, bool requireDeclaration)
        {
            SignalDeclaration declaration = GetDeclaration(signalType);
            if (declaration == null)
            {
                if (requireDeclaration)
                {
                    throw new ZenjectException($"Fired undeclared signal '{signalType.Name}'");
                }
                return;
            }
            declaration.Fire(signal);
        }

        private void SubscribeInternal(Type signalType, Delegate token, Action<object> handler)
        {
            SignalDeclaration declaration = GetDeclaration(signalType);
            if (declaration == null)
            {
                throw new ZenjectException($"Tried subscribing to undeclared signal '{signalType.Name}'");
            }
            // Subscriptions are keyed by signal type and callback only: this stub has none of
            // Zenject's identifier overloads (SubscribeId, FireId), so signals cannot be told
            // apart by an identifier here.
            SubscriptionId id = new SubscriptionId(signalType, token);
            if (_subscriptions.ContainsKey(id))
            {
                throw new ZenjectException($"Tried subscribing to signal '{signalType.Name}' twice with the same callback");
            }
            Subscription subscription = new Subscription(declaration, handler);
            _subscriptions.Add(id, subscription);
            declaration.Add(subscription);
        }

        private void UnsubscribeInternal(Type signalType, Delegate token, bool throwIfMissing)
        {
            SubscriptionId id = new SubscriptionId(signalType, token);
            if (_subscriptions.TryGetValue(id, out Subscription subscription))
            {
                _subscriptions.Remove(id);
                subscription.Declaration.Remove(subscription);
            }
            else if (throwIfMissing && !_disposed)
            {
                throw new ZenjectException($"Called Unsubscribe for signal '{signalType.Name}' but found no matching Subscribe; use TryUnsubscribe if this is intended");
            }
        }

        private readonly struct SubscriptionId : IEquatable<SubscriptionId>
        {
            private readonly Type _signalType;
            private readonly Delegate _callback;

            public SubscriptionId(Type signalType, Delegate callback)
            {
                _signalType = signalType;
                _callback = callback;
            }

            public bool Equals(SubscriptionId other)
            {
                return _signalType == other._signalType && Equals(_callback, other._callback);
            }

            public override bool Equals(object obj)
            {
                return obj is SubscriptionId other && Equals(other);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(_signalType, _callback);
            }
        }

        private class Subscription
        {
            public readonly SignalDeclaration Declaration;
            public readonly Action<object> Handler;
            public bool Active = true;

            public Subscription(SignalDeclaration declaration, Action<object> handler)
            {
                Declaration = declaration;
                Handler = handler;
            }
        }

        private class SignalDeclaration
        {
            private readonly List<Subscription> _subscriptions = new List<Subscription>();

            public void Add(Subscription subscription)
            {
                _subscriptions.Add(subscription);
            }

            public void Remove(Subscription subscription)
            {
                subscription.Active = false;
                _subscriptions.Remove(subscription);
            }

            public void Fire(object signal)
            {
                // A handler may subscribe or unsubscribe while the signal is going out: work on a copy
                // and skip subscriptions removed in the meantime.
                Subscription[] snapshot = _subscriptions.ToArray();
                foreach (Subscription subscription in snapshot)
                {
                    if (subscription.Active)
                    {
                        subscription.Handler(signal);
                    }
                }
            }
        }
    }
}
