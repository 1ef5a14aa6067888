// Replacement of the com.ootii.Messages plug-in: listeners by message type; a delay of 0 delivers
// at once, a longer one to the listeners present when that much frame time has passed.
using System.Collections.Generic;
using System.Linq;

namespace com.ootii.Messages
{
    /// <summary>
    /// The library's IMessage also carries the message Type, sender, recipient and delay; here only
    /// Data is on the interface, so handlers can read nothing else.
    /// </summary>
    public interface IMessage
    {
        object Data { get; }
    }

    public delegate void MessageHandler(IMessage rMessage);

    public static class MessageDispatcher
    {
        class Message : IMessage
        {
            public string Type { get; set; }
            public object Data { get; set; }
            public float delay;
        }

        static Dictionary<string, List<MessageHandler>> listeners = new Dictionary<string, List<MessageHandler>>();
        static List<Message> delayed = new List<Message>();

        public static void AddListener(string type, MessageHandler handler)
        {
            if (!listeners.ContainsKey(type)) listeners[type] = new List<MessageHandler>();
            listeners[type].Add(handler);
        }

        public static void RemoveListener(string type, MessageHandler handler)
        {
            if (listeners.ContainsKey(type)) listeners[type].Remove(handler);
        }

        public static void ClearListeners() { listeners.Clear(); }

        internal static void reset() { listeners.Clear(); delayed.Clear(); }

        public static void SendMessage(string type, float delay) { SendMessageData(type, null, delay); }

        public static void SendMessageData(string type, object data, float delay)
        {
            Message message = new Message { Type = type, Data = data, delay = delay };
            if (delay > 0) delayed.Add(message);
            else deliver(message);
        }

        static void deliver(Message message)
        {
            if (!listeners.ContainsKey(message.Type)) return;
            foreach (MessageHandler handler in listeners[message.Type].ToList()) handler(message);
        }

        internal static void tick(float deltaTime)
        {
            foreach (Message message in delayed.ToList())
            {
                message.delay -= deltaTime;
                if (message.delay > 0) continue;
                delayed.Remove(message);
                try { deliver(message); }
                catch (System.Exception e) { UnityEngine.Host.logError(e); }
            }
        }
    }
}
