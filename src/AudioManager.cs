using UnityEngine;

namespace AudioManager
{
    /// <summary>
    /// Plays the clip of a given name, loaded from Resources/Sounds, as music or as an effect.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager m_instance;

        public AudioSource MusicSource;
        public AudioSource SFXSource;

        private void Awake()
        {
            m_instance = this;
        }

        public void PlayMusic(string name)
        {
            MusicSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
            MusicSource.Play();
        }

        public void PlaySFX(string name)
        {
            SFXSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name));
        }
    }
}
