/*
 * String-keyed publish-subscribe hub kept in a static instance. Initialize creates the hub, and
 * Subscribe adds a receiver and callback under a message ID. Send calls that ID's callbacks in
 * subscription order, passing the sender and the parameter, and Unsubscribe removes one matching
 * pair. Before Initialize or after Deinitialize, every call returns quietly and nothing is stored.
 * IDs are found by a linear scan, and an ID's entry stays in the list even after its last
 * subscriber leaves.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class Messages
    {
        private class MessageData
        {
            public string MessageID;
            public List<ReceiverData> Subscribers = new List<ReceiverData>();

            public void Add(object subscriber, Action<object, object> callback)
            {
                Subscribers.Add(new ReceiverData(subscriber, callback));
            }

            public void Remove(object subscriber, Action<object, object> callback)
            {
                // Both the receiver and the callback must match, and only the first match is
                // removed. A pair that was subscribed twice therefore needs two Unsubscribe calls.
                var receiverData = Subscribers.Find(receiver => receiver.Receiver == subscriber && callback == receiver.Callback);
                if(receiverData == null)
                {
                    return;
                }

                Subscribers.Remove(receiverData);
            }
        }

        private class ReceiverData
        {
            public object Receiver;
            public Action<object, object> Callback;

            public ReceiverData(object receiver, Action<object, object> callback)
            {
                Receiver = receiver;
                Callback = callback;
            }
        }

        private static Messages m_Instance;
        private List<MessageData> m_MessageData;

        private Messages()
        {
            // 128 is only the starting capacity, and the list grows beyond it.
            m_MessageData = new List<MessageData>(128);
        }

        public static void Initialize()
        {
            // Calling this again replaces the instance and drops every existing subscription.
            m_Instance = new Messages();
        }

        public static void Send(string messageID, object sender, object param = null)
        {
            if(m_Instance == null)
            {
                return;
            }

            MessageData messageData = m_Instance.GetMessageData(messageID);
            if(messageData == null)
            {
                return;
            }

            List<ReceiverData> subscribers = messageData.Subscribers;
            for(int i = 0; i < subscribers.Count; i++)
            {
                // Callbacks run synchronously in the order they subscribed. An exception thrown by
                // one propagates out of Send and skips the ones after it.
                subscribers[i].Callback(sender, param);
            }
        }

        public static void Subscribe(string messageID, object listener, Action<object, object> onMessageReceived)
        {
            if(m_Instance == null)
            {
                return;
            }

            MessageData messageData = m_Instance.GetMessageData(messageID);
            if(messageData == null)
            {
                // The first Subscribe for an ID creates its entry. Until then, Send to that ID
                // finds nothing and returns.
                messageData = new MessageData();
                messageData.MessageID = messageID;
                m_Instance.m_MessageData.Add(messageData);
            }

            messageData.Add(listener, onMessageReceived);
        }

        public static void Unsubscribe(string messageID, object subscriber, Action<object, object> onMessageReceived)
        {
            if(m_Instance == null)
            {
                return;
            }

            MessageData messageData = m_Instance.GetMessageData(messageID);
            if(messageData == null)
            {
                return;
            }

            messageData.Remove(subscriber, onMessageReceived);
        }

        public static void Deinitialize()
        {
            if(m_Instance == null)
            {
                return;
            }
            if(m_Instance.m_MessageData == null)
            {
                return;
            }
            
            m_Instance.m_MessageData.Clear();
            m_Instance = null;
        }


        private MessageData GetMessageData(string messageID)
        {
            for(int i = 0; i < m_MessageData.Count; i++)
            {
                MessageData data = m_MessageData[i];
                // IDs are compared by string value with ==, so case and every character must
                // match.
                if(data.MessageID == messageID)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
