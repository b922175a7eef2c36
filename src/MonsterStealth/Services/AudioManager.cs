using UnityEngine;

namespace MonsterStealth.Services {
    public static class AudioManager {
        private static AudioSource _source;

        /// <summary>
        /// Plays the clip once, on an AudioSource made the first time one is needed.
        /// </summary>
        public static void PlaySingleSfx(AudioClip clip) {
            if (!_source) {
                _source = new GameObject("Audio Manager").AddComponent<AudioSource>();
            }
            _source.PlayOneShot(clip);
        }
    }
}
