/*
 * A crossfade test. Start spawns two players from a prefab under this object, plays the first clip
 * looped and readies the second. OnClick fades the first out and the second in, each over one
 * second.
 */
namespace Lib
{
    using UnityEngine;
    using UnityEngine.Audio;

    public class AudioTest : MonoBehaviour
    {
        public AudioClip m_BGMClip1 = null;
        public AudioClip m_BGMClip2 = null;

        public GameObject m_BGMPrefab = null;

        [SerializeField] AudioPlayer m_BGM1 = null;
        [SerializeField] AudioPlayer m_BGM2 = null;

        public AudioMixerGroup m_BGMMixerGroup = null;

        void Start()
        {
            m_BGM1 = Object.Instantiate(m_BGMPrefab).GetComponent<AudioPlayer>();
            m_BGM2 = Object.Instantiate(m_BGMPrefab).GetComponent<AudioPlayer>();

            m_BGM1.transform.SetParent(transform);
            m_BGM2.transform.SetParent(transform);

            m_BGM1.Play(m_BGMClip1, m_BGMMixerGroup, true);
            // Only readied, so a later SetFadeIn starts it from silence.
            m_BGM2.Ready(m_BGMClip2, m_BGMMixerGroup, true);
        }

        public void OnClick()
        {
            m_BGM1.SetFadeOut(1.0f);
            m_BGM2.SetFadeIn(1.0f, 1.0f);
        }
    }
}
