// Stand-in for UnityEngine.Video: VideoPlayer. No clip is decoded: Prepare makes it prepared at
// once, and Play reports the end of the clip (loopPointReached) on the next frame.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        private bool prepared;
        private bool playing;
        private Texture frame;

        public event EventHandler loopPointReached;

        public bool isPrepared => prepared;

        /// <summary>A blank frame texture.</summary>
        public Texture texture
        {
            get
            {
                if (ReferenceEquals(frame, null))
                    frame = new Texture2D(2, 2);
                return frame;
            }
        }

        public void Prepare()
        {
            prepared = true;
        }

        public void Play()
        {
            prepared = true;
            playing = true;
            Lifecycle.Later(() =>
            {
                if (playing && this && enabled && gameObject.activeInHierarchy)
                {
                    playing = false;
                    loopPointReached?.Invoke(this);
                }
            });
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
