using System;
using System.Collections.Concurrent;


namespace BraroNia.Services.Accounts.Utils
{
    public static class EventSystem
    {
        public static ILoom loom;
        static ConcurrentDictionary<Enum, Delegate> mEventTable = new ConcurrentDictionary<Enum, Delegate>();

        //Helper functions
        #region Exception
        public class BroadcastException : Exception
        {
            public BroadcastException(string msg) : base(msg)
            {
            }
        }
        public class LoomException : Exception
        {
            public LoomException(string msg) : base(msg)
            {
            }
        }
        public class ListenerException : Exception
        {
            public ListenerException(string msg) : base(msg)
            {
            }
        }

        static BroadcastException CreateBroadcastSignatureException(Enum eventType)
        {
            return new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.",
                eventType));
        }
        #endregion

        #region Broadcast Helpers
        static void OnListenerAdding(Enum eventType, Delegate listenerBeingAdded)
        {
            //Add the event to the event table if it doesn't exist
            if (!mEventTable.ContainsKey(eventType))
            {
                mEventTable.TryAdd(eventType, default(Delegate));
            }

            Delegate d = mEventTable[eventType];
            if (d != null && d.GetType() != listenerBeingAdded.GetType())
            {
                throw new ListenerException(string.Format(
                    "Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}",
                    eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
            }
        }


        static void OnListenerRemoving(Enum eventType, Delegate listenerBeingRemoved)
        {
            if (mEventTable.ContainsKey(eventType))
            {
                Delegate d = mEventTable[eventType];

                if (d == null)
                {
                    throw new ListenerException(string.Format("Attempting to remove listener with for event type \"{0}\" but current listener is null.", eventType));
                }

                if (d.GetType() != listenerBeingRemoved.GetType())
                {
                    throw new ListenerException(string.Format(
                        "Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}",
                        eventType, d.GetType().Name, listenerBeingRemoved.GetType().Name));
                }
            }
            else
            {
                throw new ListenerException(string.Format("Attempting to remove listener for type \"{0}\" but Messenger doesn't know about this event type.",
                    eventType));
            }
        }


        static void OnListenerRemoved(Enum eventType)
        {
            if (mEventTable[eventType] == null)
            {
                mEventTable.TryRemove(eventType, out var value);
            }
        }

        static void OnBroadcasting(Enum eventType)
        {
        }
        #endregion
        #region AddListener
        //No parameters
        public static void AddListener(Enum eventType, Action handler)
        {
            var t = eventType;
            OnListenerAdding(t, handler);
            mEventTable[t] = (Action)mEventTable[t] + handler;
        }

        //Single parameter
        public static void AddListener<T>(Enum eventType, Action<T> handler)
        {
            var t = eventType;
            OnListenerAdding(t, handler);
            mEventTable[t] = (Action<T>)mEventTable[t] + handler;
        }

        //2 Parameters
        public static void AddListener<T, U>(Enum eventType, Action<T, U> handler)
        {
            var t = eventType;
            OnListenerAdding(t, handler);
            mEventTable[t] = (Action<T, U>)mEventTable[t] + handler;
        }

        //3 Parameters
        public static void AddListener<T, U, V>(Enum eventType, Action<T, U, V> handler)
        {
            var t = eventType;
            OnListenerAdding(t, handler);
            mEventTable[t] = (Action<T, U, V>)mEventTable[t] + handler;
        }

        //4 Parameters
        public static void AddListener<T, U, V, X>(Enum eventType, Action<T, U, V, X> handler)
        {
            var t = eventType;
            OnListenerAdding(t, handler);
            mEventTable[t] = (Action<T, U, V, X>)mEventTable[t] + handler;
        }

        //5 Parameters
        public static void AddListener<T, U, V, X, Y>(Enum eventType, Action<T, U, V, X, Y> handler)
        {
            var t = eventType;
            OnListenerAdding(t, handler);
            mEventTable[t] = (Action<T, U, V, X, Y>)mEventTable[t] + handler;
        }

        //6 Parameters
        public static void AddListener<T, U, V, X, Y, Z>(Enum eventType, Action<T, U, V, X, Y, Z> handler)
        {
            var t = eventType;
            OnListenerAdding(t, handler);
            mEventTable[t] = (Action<T, U, V, X, Y, Z>)mEventTable[t] + handler;
        }


        #endregion

        #region RemoveListener
        //No parameters
        public static void RemoveListener(Enum eventType, Action handler)
        {
            var t = eventType;
            OnListenerRemoving(t, handler);
            mEventTable[t] = (Action)mEventTable[t] - handler;
            OnListenerRemoved(t);
        }

        //Single parameter
        public static void RemoveListener<T>(Enum eventType, Action<T> handler)
        {
            var t = eventType;
            OnListenerRemoving(t, handler);
            mEventTable[t] = (Action<T>)mEventTable[t] - handler;
            OnListenerRemoved(t);
        }

        //2 Parameters
        public static void RemoveListener<T, U>(Enum eventType, Action<T, U> handler)
        {
            var t = eventType;
            OnListenerRemoving(t, handler);
            mEventTable[t] = (Action<T, U>)mEventTable[t] - handler;
            OnListenerRemoved(t);
        }

        //3 Parameters
        public static void RemoveListener<T, U, V>(Enum eventType, Action<T, U, V> handler)
        {
            var t = eventType;
            OnListenerRemoving(t, handler);
            mEventTable[t] = (Action<T, U, V>)mEventTable[t] - handler;
            OnListenerRemoved(t);
        }

        //4 Parameters
        public static void RemoveListener<T, U, V, X>(Enum eventType, Action<T, U, V, X> handler)
        {
            var t = eventType;
            OnListenerRemoving(t, handler);
            mEventTable[t] = (Action<T, U, V, X>)mEventTable[t] - handler;
            OnListenerRemoved(t);
        }

        //5 Parameters
        public static void RemoveListener<T, U, V, X, Y>(Enum eventType, Action<T, U, V, X, Y> handler)
        {
            var t = eventType;
            OnListenerRemoving(t, handler);
            mEventTable[t] = (Action<T, U, V, X, Y>)mEventTable[t] - handler;
            OnListenerRemoved(t);
        }


        //6 Parameters
        public static void RemoveListener<T, U, V, X, Y, Z>(Enum eventType, Action<T, U, V, X, Y, Z> handler)
        {
            var t = eventType;
            OnListenerRemoving(t, handler);
            mEventTable[t] = (Action<T, U, V, X, Y, Z>)mEventTable[t] - handler;
            OnListenerRemoved(t);
        }

        #endregion

        #region Broadcast
        public static void Broadcast(Enum eventType, bool onMainThread = false)
        {
            var t = eventType;
            OnBroadcasting(t);
            if (mEventTable.TryGetValue(t, out var d))
            {
                var callback = d as Action;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            loom.RunOnMainThread(callback);
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }

                    callback();
                }
                else
                {
                    throw CreateBroadcastSignatureException(t);
                }
            }
        }

        public static void Broadcast<T>(Enum eventType, T arg1, bool onMainThread = false)
        {
            var t = eventType;
            OnBroadcasting(t);
            if (mEventTable.TryGetValue(t, out var d))
            {
                var callback = d as Action<T>;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            loom.RunOnMainThread(() => { callback(arg1); });
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }
                    callback(arg1);
                }
                else
                {
                    throw CreateBroadcastSignatureException(t);
                }
            }
        }

        public static void Broadcast<T, U>(Enum eventType, T arg1, U arg2, bool onMainThread = false)
        {
            var t = eventType;
            OnBroadcasting(t);
            if (mEventTable.TryGetValue(t, out var d))
            {
                var callback = d as Action<T, U>;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            loom.RunOnMainThread(() => { callback(arg1, arg2); });
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }
                    callback(arg1, arg2);
                }
                else
                {
                    throw CreateBroadcastSignatureException(t);
                }
            }
        }

        public static void Broadcast<T, U, V>(Enum eventType, T arg1, U arg2, V arg3, bool onMainThread = false)
        {
            var t = eventType;
            OnBroadcasting(t);
            if (mEventTable.TryGetValue(t, out var d))
            {
                var callback = d as Action<T, U, V>;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            loom.RunOnMainThread(() => { callback(arg1, arg2, arg3); });
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }
                    callback(arg1, arg2, arg3);
                }
                else
                {
                    throw CreateBroadcastSignatureException(t);
                }
            }
        }

        public static void Broadcast<T, U, V, X>(Enum eventType, T arg1, U arg2, V arg3, X arg4, bool onMainThread = false)
        {
            var t = eventType;
            OnBroadcasting(t);

            if (mEventTable.TryGetValue(t, out var d))
            {
                var callback = d as Action<T, U, V, X>;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            loom.RunOnMainThread(() => { callback(arg1, arg2, arg3, arg4); });
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }
                    callback(arg1, arg2, arg3, arg4);
                }
                else
                {
                    throw CreateBroadcastSignatureException(t);
                }
            }
        }

        public static void Broadcast<T, U, V, X, Y>(Enum eventType, T arg1, U arg2, V arg3, X arg4, Y arg5,
            bool onMainThread = false)
        {
            var t = eventType;
            OnBroadcasting(t);

            if (mEventTable.TryGetValue(t, out var d))
            {
                var callback = d as Action<T, U, V, X, Y>;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            loom.RunOnMainThread(() => { callback(arg1, arg2, arg3, arg4, arg5); });
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }
                    callback(arg1, arg2, arg3, arg4, arg5);
                }
                else
                {
                    throw CreateBroadcastSignatureException(t);
                }
            }
        }

        public static void Broadcast<T, U, V, X, Y, Z>(Enum eventType, T arg1, U arg2, V arg3, X arg4, Y arg5, Z arg6,
            bool onMainThread = false)
        {
            var t = eventType;
            OnBroadcasting(t);

            if (mEventTable.TryGetValue(t, out var d))
            {
                var callback = d as Action<T, U, V, X, Y, Z>;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            loom.RunOnMainThread(() => { callback(arg1, arg2, arg3, arg4, arg5, arg6); });
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }

                    callback(arg1, arg2, arg3, arg4, arg5, arg6);
                }
                else
                {
                    throw CreateBroadcastSignatureException(t);
                }
            }
        }

        #endregion
    }
}
