/*
 * Logic messages between game objects by name. RegisterLogicMsg keeps a callback under a message
 * name for its receiver, and SendLogicMsg hands the arguments to every callback under that name,
 * in the order they were registered. A receiver that is a destroyed Unity object is dropped and
 * never called.
 */
using System;
using System.Collections.Generic;

namespace EvriDor {
    /// <summary>
    /// Marks a class that registers for logic messages.
    /// </summary>
    public interface IMsgReceiver {
    }

    /// <summary>
    /// Marks a class that sends logic messages.
    /// </summary>
    public interface IMsgSender {
    }

    public static class MsgDispatcher {
        private class LogicMsgHandler {
            public readonly IMsgReceiver Receiver;
            public readonly Action<object[]> Callback;

            public LogicMsgHandler(IMsgReceiver receiver, Action<object[]> callback) {
                Receiver = receiver;
                Callback = callback;
            }
        }

        private static readonly Dictionary<string, List<LogicMsgHandler>> mMsgHandlerDict =
            new Dictionary<string, List<LogicMsgHandler>>();

        /// <summary>
        /// Registers the callback of a receiver for a message name. The same receiver and callback
        /// under the same name are kept once.
        /// </summary>
        public static void RegisterLogicMsg(IMsgReceiver receiver, string msgName, Action<object[]> callback) {
            if (string.IsNullOrEmpty(msgName) || callback == null) {
                return;
            }

            List<LogicMsgHandler> handlers;
            if (!mMsgHandlerDict.TryGetValue(msgName, out handlers)) {
                handlers = new List<LogicMsgHandler>();
                mMsgHandlerDict.Add(msgName, handlers);
            }

            handlers.RemoveAll(handler => IsDestroyed(handler.Receiver));
            foreach (var handler in handlers) {
                if (ReferenceEquals(handler.Receiver, receiver) && handler.Callback == callback) {
                    return;
                }
            }

            handlers.Add(new LogicMsgHandler(receiver, callback));
        }

        /// <summary>
        /// Hands the arguments to every callback registered under the message name. With no
        /// arguments the callbacks get an empty array.
        /// </summary>
        public static void SendLogicMsg(IMsgSender sender, string msgName, params object[] args) {
            if (string.IsNullOrEmpty(msgName)) {
                return;
            }

            List<LogicMsgHandler> handlers;
            if (!mMsgHandlerDict.TryGetValue(msgName, out handlers)) {
                return;
            }

            handlers.RemoveAll(handler => IsDestroyed(handler.Receiver));
            if (args == null) {
                args = new object[0];
            }

            // A copy is walked, so a callback may register further handlers while it runs.
            foreach (var handler in handlers.ToArray()) {
                if (IsDestroyed(handler.Receiver)) {
                    continue;
                }
                handler.Callback(args);
            }
        }

        /// <summary>
        /// True for a receiver that is a Unity object which has been destroyed: it is not a null
        /// reference, yet Unity's equality compares it equal to null.
        /// </summary>
        private static bool IsDestroyed(IMsgReceiver receiver) {
            var unityObject = receiver as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }
}
