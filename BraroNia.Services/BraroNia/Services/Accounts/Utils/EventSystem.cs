/*
 * Routes enum-keyed messages to listener delegates with up to six parameters. All state lives in
 * one static table that maps each Enum value to a single combined delegate. AddListener checks
 * that a new handler's delegate type equals the stored one and combines them. RemoveListener
 * validates, subtracts and drops the key once nothing remains. Broadcast casts the stored delegate
 * to the Action type implied by its own type arguments and invokes it, either inline or through
 * loom on the main thread, so a listener's generic types must match what broadcasters pass.
 */
using System;
using System.Collections.Concurrent;


namespace BraroNia.Services.Accounts.Utils
{
    public static class EventSystem
    {
        /// <summary>
        /// Must be assigned before any Broadcast with onMainThread true, or that call throws
        /// LoomException; broadcasts without the flag never use it.
        /// </summary>
        public static ILoom loom;
        /// <summary>
        /// Keys are boxed Enum values, and enum equality compares type as well as value, so two
        /// enum types with the same numeric member are separate keys. A present key normally holds
        /// a non-null delegate; a null value exists only between OnListenerAdding and the combine
        /// that follows it.
        /// </summary>
        static ConcurrentDictionary<Enum, Delegate> mEventTable = new ConcurrentDictionary<Enum, Delegate>();

        //Helper functions
        #region Exception
        public class BroadcastException : Exception
        {
            public BroadcastException(string msg) : base(msg)
            {
            }
        }
        /// <summary>
        /// Thrown by Broadcast when onMainThread is true and loom is unset.
        /// </summary>
        public class LoomException : Exception
        {
            public LoomException(string msg) : base(msg)
            {
            }
        }
        /// <summary>
        /// Thrown on add or remove when the event is unknown, holds no delegate, or holds a
        /// delegate of another type.
        /// </summary>
        public class ListenerException : Exception
        {
            public ListenerException(string msg) : base(msg)
            {
            }
        }

        /// <summary>
        /// BroadcastException is created only here, when the stored delegate can't be cast to the
        /// broadcaster's Action type.
        /// </summary>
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
                // A null placeholder is inserted so the indexer read in AddListener can't throw
                // KeyNotFoundException. Casting that null to an Action type gives null, and null
                // plus handler is just the handler.
                mEventTable.TryAdd(eventType, null);
            }

            Delegate d = mEventTable[eventType];
            // Types must match exactly. After AddListener<int>(E.A, h1), a call to
            // AddListener<long>(E.A, h2) throws here because Action<long> differs from
            // Action<int>.
            if (d != null && d.GetType() != listenerBeingAdded.GetType())
            {
                throw new ListenerException(string.Format(
                    "Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}",
                    eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
            }
        }


        /// <summary>
        /// Removal fails with an exception for an unknown key, a null entry or a type mismatch.
        /// Removing a handler that was never added passes these checks and leaves the delegate
        /// unchanged, because delegate subtraction then returns the original.
        /// </summary>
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


        /// <summary>
        /// Runs after the subtraction: once the last handler is gone the entry is null and is
        /// deleted. With h1 and h2 added, removing h1 keeps h2, and removing h2 deletes the key. A
        /// further removal then throws the unknown-event ListenerException.
        /// </summary>
        static void OnListenerRemoved(Enum eventType)
        {
            if (mEventTable[eventType] == null)
            {
                mEventTable.TryRemove(eventType, out _);
            }
        }

        /// <summary>
        /// Empty hook that every Broadcast overload runs first, so a check placed here covers all
        /// arities.
        /// </summary>
        static void OnBroadcasting(Enum eventType)
        {
        }
        #endregion
        #region AddListener
        //No parameters
        public static void AddListener(Enum eventType, Action handler)
        {
            OnListenerAdding(eventType, handler);
            // Reads, combines and writes back. Adding the same handler twice makes it run twice
            // per broadcast. Delegates are immutable, so a Broadcast already holding the old value
            // still calls the old set.
            mEventTable[eventType] = (Action)mEventTable[eventType] + handler;
        }

        //Single parameter
        public static void AddListener<T>(Enum eventType, Action<T> handler)
        {
            OnListenerAdding(eventType, handler);
            mEventTable[eventType] = (Action<T>)mEventTable[eventType] + handler;
        }

        //2 Parameters
        public static void AddListener<T, U>(Enum eventType, Action<T, U> handler)
        {
            OnListenerAdding(eventType, handler);
            mEventTable[eventType] = (Action<T, U>)mEventTable[eventType] + handler;
        }

        //3 Parameters
        public static void AddListener<T, U, V>(Enum eventType, Action<T, U, V> handler)
        {
            OnListenerAdding(eventType, handler);
            mEventTable[eventType] = (Action<T, U, V>)mEventTable[eventType] + handler;
        }

        //4 Parameters
        public static void AddListener<T, U, V, X>(Enum eventType, Action<T, U, V, X> handler)
        {
            OnListenerAdding(eventType, handler);
            mEventTable[eventType] = (Action<T, U, V, X>)mEventTable[eventType] + handler;
        }

        //5 Parameters
        public static void AddListener<T, U, V, X, Y>(Enum eventType, Action<T, U, V, X, Y> handler)
        {
            OnListenerAdding(eventType, handler);
            mEventTable[eventType] = (Action<T, U, V, X, Y>)mEventTable[eventType] + handler;
        }

        //6 Parameters
        public static void AddListener<T, U, V, X, Y, Z>(Enum eventType, Action<T, U, V, X, Y, Z> handler)
        {
            OnListenerAdding(eventType, handler);
            mEventTable[eventType] = (Action<T, U, V, X, Y, Z>)mEventTable[eventType] + handler;
        }


        #endregion

        #region RemoveListener
        //No parameters
        public static void RemoveListener(Enum eventType, Action handler)
        {
            OnListenerRemoving(eventType, handler);
            // If a handler was added more than once, subtraction removes only its last occurrence,
            // so each duplicate needs its own remove.
            mEventTable[eventType] = (Action)mEventTable[eventType] - handler;
            OnListenerRemoved(eventType);
        }

        //Single parameter
        public static void RemoveListener<T>(Enum eventType, Action<T> handler)
        {
            OnListenerRemoving(eventType, handler);
            mEventTable[eventType] = (Action<T>)mEventTable[eventType] - handler;
            OnListenerRemoved(eventType);
        }

        //2 Parameters
        public static void RemoveListener<T, U>(Enum eventType, Action<T, U> handler)
        {
            OnListenerRemoving(eventType, handler);
            mEventTable[eventType] = (Action<T, U>)mEventTable[eventType] - handler;
            OnListenerRemoved(eventType);
        }

        //3 Parameters
        public static void RemoveListener<T, U, V>(Enum eventType, Action<T, U, V> handler)
        {
            OnListenerRemoving(eventType, handler);
            mEventTable[eventType] = (Action<T, U, V>)mEventTable[eventType] - handler;
            OnListenerRemoved(eventType);
        }

        //4 Parameters
        public static void RemoveListener<T, U, V, X>(Enum eventType, Action<T, U, V, X> handler)
        {
            OnListenerRemoving(eventType, handler);
            mEventTable[eventType] = (Action<T, U, V, X>)mEventTable[eventType] - handler;
            OnListenerRemoved(eventType);
        }

        //5 Parameters
        public static void RemoveListener<T, U, V, X, Y>(Enum eventType, Action<T, U, V, X, Y> handler)
        {
            OnListenerRemoving(eventType, handler);
            mEventTable[eventType] = (Action<T, U, V, X, Y>)mEventTable[eventType] - handler;
            OnListenerRemoved(eventType);
        }


        //6 Parameters
        public static void RemoveListener<T, U, V, X, Y, Z>(Enum eventType, Action<T, U, V, X, Y, Z> handler)
        {
            OnListenerRemoving(eventType, handler);
            mEventTable[eventType] = (Action<T, U, V, X, Y, Z>)mEventTable[eventType] - handler;
            OnListenerRemoved(eventType);
        }

        #endregion

        #region Broadcast
        /// <summary>
        /// Unknown keys return silently. Broadcast(E.A, true) binds to this overload, not to
        /// Broadcast&lt;bool&gt;, because C# prefers the non-generic method. Write
        /// Broadcast&lt;bool&gt;(E.A, true) to send a bool argument.
        /// </summary>
        public static void Broadcast(Enum eventType, bool onMainThread = false)
        {
            OnBroadcasting(eventType);
            if (mEventTable.TryGetValue(eventType, out var d))
            {
                var callback = d as Action;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            // The callback is captured now, so listeners added or removed before
                            // the main thread runs it don't change who receives this message.
                            loom.RunOnMainThread(callback);
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }

                    // Runs on the calling thread; a listener that throws stops the rest, and the
                    // exception reaches the caller.
                    callback();
                }
                else
                {
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        public static void Broadcast<T>(Enum eventType, T arg1, bool onMainThread = false)
        {
            OnBroadcasting(eventType);
            if (mEventTable.TryGetValue(eventType, out var d))
            {
                // T is inferred from arg1 unless given, so Broadcast(E.A, 5) needs Action<int> and
                // Action<long> listeners make the cast fail. Action's contravariance lets
                // Action<object> listeners pass this cast for any reference-type T.
                var callback = d as Action<T>;
                if (callback != null)
                {
                    if (onMainThread)
                    {
                        if (loom != null)
                        {
                            // arg1 is captured in the closure and passed when the main thread runs
                            // it.
                            loom.RunOnMainThread(() => { callback(arg1); });
                            return;
                        }
                        throw new LoomException("Loom is null,please set loom .");
                    }
                    callback(arg1);
                }
                else
                {
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        public static void Broadcast<T, U>(Enum eventType, T arg1, U arg2, bool onMainThread = false)
        {
            OnBroadcasting(eventType);
            if (mEventTable.TryGetValue(eventType, out var d))
            {
                // Argument order matters as much as type: Action<int, string> listeners fail a
                // Broadcast(E.A, "x", 1).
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
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        public static void Broadcast<T, U, V>(Enum eventType, T arg1, U arg2, V arg3, bool onMainThread = false)
        {
            OnBroadcasting(eventType);
            if (mEventTable.TryGetValue(eventType, out var d))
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
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        public static void Broadcast<T, U, V, X>(Enum eventType, T arg1, U arg2, V arg3, X arg4, bool onMainThread = false)
        {
            OnBroadcasting(eventType);

            if (mEventTable.TryGetValue(eventType, out var d))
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
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        public static void Broadcast<T, U, V, X, Y>(Enum eventType, T arg1, U arg2, V arg3, X arg4, Y arg5,
            bool onMainThread = false)
        {
            OnBroadcasting(eventType);

            if (mEventTable.TryGetValue(eventType, out var d))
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
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        /// <summary>
        /// Same flow as the shorter overloads; six is the largest arity, matching the largest
        /// AddListener.
        /// </summary>
        public static void Broadcast<T, U, V, X, Y, Z>(Enum eventType, T arg1, U arg2, V arg3, X arg4, Y arg5, Z arg6,
            bool onMainThread = false)
        {
            OnBroadcasting(eventType);

            if (mEventTable.TryGetValue(eventType, out var d))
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
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        #endregion
    }
}
