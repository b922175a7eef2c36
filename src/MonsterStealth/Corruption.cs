using UnityEngine;
using MonsterStealth.Services;

namespace MonsterStealth {
    public class Corruption : MonoBehaviour {
        public bool IsCorrupted { get; private set; }

        /// <summary>
        /// Marks this object corrupted and broadcasts "OnCorrupted".
        /// </summary>
        public void Corrupt() {
            IsCorrupted = true;
            MessageSystem.Broadcast("OnCorrupted", new MessageEventArgs(this, gameObject));
        }
    }
}
