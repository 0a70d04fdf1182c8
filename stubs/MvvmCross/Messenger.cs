// Stand-in for the MvvmCross messenger plugin: only the members ObroMex calls.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; }
    }

    public sealed class MvxSubscriptionToken
    {
        internal MvxSubscriptionToken(Type messageType, Action<object> deliver)
        {
            MessageType = messageType;
            Deliver = deliver;
        }

        internal Type MessageType { get; }
        internal Action<object> Deliver { get; }
    }

    public interface IMvxMessenger
    {
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
    }

    // Subscriptions are keyed by message type and held strongly until unsubscribed.
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, List<MvxSubscriptionToken>> _subscriptions = new Dictionary<Type, List<MvxSubscriptionToken>>();

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            MvxSubscriptionToken[] targets;
            lock (_subscriptions)
            {
                targets = _subscriptions.TryGetValue(typeof(TMessage), out var list) ? list.ToArray() : Array.Empty<MvxSubscriptionToken>();
            }

            foreach (var token in targets)
            {
                token.Deliver(message);
            }
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            if (deliveryAction == null)
            {
                throw new ArgumentNullException(nameof(deliveryAction));
            }

            // MvvmCross holds such a subscription weakly by default, so there it lapses once
            // nothing keeps its token.
            var token = new MvxSubscriptionToken(typeof(TMessage), m => MvxMainThread.Run(() => deliveryAction((TMessage)m)));
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                {
                    _subscriptions[typeof(TMessage)] = list = new List<MvxSubscriptionToken>();
                }

                list.Add(token);
            }

            return token;
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage
        {
            if (subscriptionId == null)
            {
                return;
            }

            lock (_subscriptions)
            {
                if (_subscriptions.TryGetValue(typeof(TMessage), out var list))
                {
                    list.Remove(subscriptionId);
                }
            }
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            lock (_subscriptions)
            {
                return _subscriptions.TryGetValue(typeof(TMessage), out var list) && list.Any();
            }
        }
    }
}
