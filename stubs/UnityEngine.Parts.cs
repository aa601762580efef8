// Stand-in for Unity's renderer, audio, animation, UI and video components. No sound, picture or
// video: each keeps the state that the scripts set, for the host's `show`. An Animator plays the
// clips that the host registers on it (what the clip animates, and the message at its end).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// The last clip played over the source.
        /// </summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            lastOneShot = clip;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        class Clip
        {
            public float Length;
            public Action<float> Animate;
            public string EndMessage;
        }

        readonly Dictionary<string, Clip> _clips = new Dictionary<string, Clip>();
        Clip _playing;
        float _clipTime;

        public string lastTrigger { get; private set; }

        /// <summary>
        /// Host: the clip that a trigger starts, as the animation asset would define it.
        /// </summary>
        public void AddClip(string trigger, float length, Action<float> animate, string endMessage)
        {
            _clips[trigger] = new Clip { Length = length, Animate = animate, EndMessage = endMessage };
        }

        /// <summary>
        /// Moves to the trigger's state: its clip, or none.
        /// </summary>
        public void SetTrigger(string name)
        {
            lastTrigger = name;
            _clips.TryGetValue(name, out _playing);
            _clipTime = 0;
        }

        void Update()
        {
            if (_playing == null)
            {
                return;
            }
            Clip clip = _playing;
            _clipTime += Time.deltaTime;
            clip.Animate?.Invoke(Math.Min(_clipTime / clip.Length, 1));
            if (_clipTime >= clip.Length)
            {
                _playing = null;
                gameObject.SendMessage(clip.EndMessage);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class RawImage : Behaviour
    {
        public Color color = Color.white;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing to load: no video is decoded here.
        /// </summary>
        public void Prepare()
        {
        }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
