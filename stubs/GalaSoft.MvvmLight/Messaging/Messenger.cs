// Stand-in for MvvmLight's Messenger: delivers a sent message to the actions registered for its
// message type and token; Unregister(recipient) removes all of a recipient's registrations.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Messaging
{
    public class Messenger
    {
        private readonly List<Registration> _registrations = new List<Registration>();
        private readonly object _sync = new object();

        public static Messenger Default { get; } = new Messenger();

        /// <summary>
        /// Registers the recipient's action for messages of type TMessage sent with this token.
        /// </summary>
        public virtual void Register<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            if (recipient == null)
            {
                throw new ArgumentNullException(nameof(recipient));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            lock (_sync)
            {
                _registrations.Add(new Registration(recipient, typeof(TMessage), token, message => action((TMessage)message)));
            }
        }

        /// <summary>
        /// Sends the message to every action registered for its type (TMessage) and this token.
        /// </summary>
        public virtual void Send<TMessage>(TMessage message, object token)
        {
            List<Registration> targets;
            lock (_sync)
            {
                targets = _registrations
                    .Where(r => r.MessageType == typeof(TMessage) && Equals(r.Token, token))
                    .ToList();
            }
            foreach (var registration in targets)
            {
                registration.Action(message);
            }
        }

        public virtual void Unregister(object recipient)
        {
            if (recipient == null)
            {
                return;
            }
            lock (_sync)
            {
                _registrations.RemoveAll(r => ReferenceEquals(r.Recipient, recipient));
            }
        }

        private sealed class Registration
        {
            public Registration(object recipient, Type messageType, object token, Action<object> action)
            {
                Recipient = recipient;
                MessageType = messageType;
                Token = token;
                Action = action;
            }

            public object Recipient { get; }

            public Type MessageType { get; }

            public object Token { get; }

            public Action<object> Action { get; }
        }
    }
}
