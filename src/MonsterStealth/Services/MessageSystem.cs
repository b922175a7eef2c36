using UnityEngine;

namespace MonsterStealth.Services {
    public static class MessageSystem {
        /// <summary>
        /// Sends the message to every active object in the scene; a script receives it in a method
        /// of that name. Objects with no such method are passed over.
        /// </summary>
        public static void Broadcast(string message, MessageEventArgs args) {
            foreach (var gameObject in Object.FindObjectsOfType<GameObject>()) {
                gameObject.SendMessage(message, args, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
