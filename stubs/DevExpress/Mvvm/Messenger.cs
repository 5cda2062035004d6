// Stand-in for DevExpress.Mvvm.Messenger: delivers a message to the actions registered for its type
// and token by recipients that are still alive (a recipient is held weakly, with its actions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DevExpress.Mvvm
{
    public class Messenger
    {
        private sealed class Registration
        {
            public Type MessageType;
            public object Token;
            public Delegate Action;
        }

        private readonly ConditionalWeakTable<object, List<Registration>> _recipients = new ConditionalWeakTable<object, List<Registration>>();
        private readonly object _sync = new object();

        /// <summary>
        /// Fixed in this stub; DevExpress's Messenger.Default can be replaced by assigning another
        /// messenger.
        /// </summary>
        public static Messenger Default { get; } = new Messenger();

        /// <summary>
        /// Registers the recipient's action for messages of type TMessage sent with the token.
        /// </summary>
        public void Register<TMessage>(object recipient, object token, Action<TMessage> action)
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
                _recipients.GetOrCreateValue(recipient).Add(new Registration { MessageType = typeof(TMessage), Token = token, Action = action });
            }
        }

        /// <summary>
        /// Sends the message to the actions registered for its type and the token.
        /// </summary>
        public void Send<TMessage>(TMessage message, object token)
        {
            List<Action<TMessage>> actions;
            lock (_sync)
            {
                actions = _recipients
                    .SelectMany(r => r.Value)
                    .Where(r => r.MessageType == typeof(TMessage) && Equals(r.Token, token))
                    .Select(r => (Action<TMessage>)r.Action)
                    .ToList();
            }
            foreach (var action in actions)
            {
                action(message);
            }
        }

        /// <summary>
        /// Removes all registrations of the recipient.
        /// </summary>
        public void Unregister(object recipient)
        {
            if (recipient == null)
            {
                return;
            }
            lock (_sync)
            {
                _recipients.Remove(recipient);
            }
        }
    }
}
