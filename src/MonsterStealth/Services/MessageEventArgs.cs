/*
 * Event data carrying a sender and its game object, both set once by the constructor; no other
 * class can change them.
 */
using System;
using UnityEngine;

namespace MonsterStealth.Services {
    public class MessageEventArgs : EventArgs {
        public object Sender { get; private set; }
        public GameObject GameObject { get; private set; }

        public MessageEventArgs(object sender, GameObject gameObject) {
            Sender = sender;
            GameObject = gameObject;
        }
    }
}
