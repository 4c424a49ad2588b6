// Stand-in for the AVPro Video player package (namespace RenderHeads.Media.AVProVideo): a player that opens a
// real MP4 file, takes duration, size and frame rate from its header, and keeps play/pause/seek/loop/mute/volume
// state; time advances with the frame loop. No frames are decoded: the texture is blank, of the video's size.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public enum MediaPathType
    {
        AbsolutePathOrURL,
    }

    public enum ErrorCode
    {
        None,
        LoadFailed,
    }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error,
        }
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Seek(double time);
        void SeekFast(double time);
        void SetLooping(bool looping);
        void MuteAudio(bool mute);
        bool IsPlaying();
        bool IsPaused();
        double GetCurrentTime();
    }

    public interface IMediaInfo
    {
        double GetDuration();
        int GetVideoWidth();
        int GetVideoHeight();
        float GetVideoFrameRate();
    }

    public interface ITextureProducer
    {
        Texture GetTexture();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo, ITextureProducer
    {
        public string m_VideoPath = "";
        public MediaPlayerEvent Events = new MediaPlayerEvent();
        public bool AutoStart { get; set; }

        bool open, playing, paused, looping, muted, started;
        double duration, time;
        int width, height;
        float frameRate;
        float volume = 1f;
        Texture2D texture;

        public IMediaControl Control => this;
        public IMediaInfo Info => this;
        public ITextureProducer TextureProducer => open ? this : null;
        public bool AudioMuted => muted;

        public float AudioVolume
        {
            get { return volume; }
            set { volume = Mathf.Clamp01(value); }
        }

        // Times are in seconds. A path may use '\'; a relative one is taken from the current folder.
        public bool OpenMedia(MediaPathType pathType, string path, bool autoPlay)
        {
            CloseMedia();
            AutoStart = autoPlay;
            string file = path.Replace('\\', '/');
            if (!File.Exists(file) || !Mp4Header.Read(file, out duration, out width, out height, out frameRate))
            {
                Debug.LogError("MediaPlayer: cannot open " + path);
                Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                return false;
            }
            open = true;
            texture = new Texture2D(width, height);
            Events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
            Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
            if (AutoStart) Play();
            return true;
        }

        public void CloseMedia()
        {
            if (!open) return;
            Events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
            open = playing = paused = started = false;
            duration = time = 0;
            width = height = 0;
            frameRate = 0;
            texture = null;
        }

        public void Play()
        {
            if (!open) return;
            if (time >= duration) time = 0;
            playing = true;
            paused = false;
            if (started) return;
            started = true;
            Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
        }

        public void Pause()
        {
            if (!playing) return;
            playing = false;
            paused = true;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Rewind(bool pause)
        {
            if (!open) return;
            time = 0;
            if (!pause) return;
            playing = false;
            paused = true;
        }

        void Update()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (time < duration) return;
            if (looping)
            {
                time %= duration;
                return;
            }
            time = duration;
            playing = false;
            Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }

        void IMediaControl.Seek(double t)
        {
            if (open) time = Math.Clamp(t, 0, duration);
        }

        void IMediaControl.SeekFast(double t)
        {
            Control.Seek(t);
        }

        void IMediaControl.SetLooping(bool loop) => looping = loop;
        void IMediaControl.MuteAudio(bool mute) => muted = mute;
        bool IMediaControl.IsPlaying() => playing;
        bool IMediaControl.IsPaused() => paused;
        double IMediaControl.GetCurrentTime() => time;
        double IMediaInfo.GetDuration() => duration;
        int IMediaInfo.GetVideoWidth() => width;
        int IMediaInfo.GetVideoHeight() => height;
        float IMediaInfo.GetVideoFrameRate() => frameRate;
        Texture ITextureProducer.GetTexture() => texture;
    }

    // uGUI image that shows the current frame of its player.
    public class DisplayUGUI : MaskableGraphic
    {
        public MediaPlayer _mediaPlayer;

        public override Texture mainTexture
        {
            get { return _mediaPlayer != null && _mediaPlayer.TextureProducer != null ? _mediaPlayer.TextureProducer.GetTexture() : null; }
        }
    }

    // Reads an MP4 header: moov/mvhd (timescale, duration) and, of the first track with a size, trak/tkhd
    // (width, height), trak/mdia/mdhd (timescale) and trak/mdia/minf/stbl/stts (sample counts and deltas).
    static class Mp4Header
    {
        class Track
        {
            public int width, height;
            public long timescale, samples, ticks;
        }

        public static bool Read(string path, out double duration, out int width, out int height, out float frameRate)
        {
            duration = 0;
            width = height = 0;
            frameRate = 0;
            byte[] moov = null;
            using (FileStream fs = File.OpenRead(path))
            {
                byte[] h = new byte[16];
                long pos = 0;
                while (moov == null && pos + 8 <= fs.Length)
                {
                    fs.Position = pos;
                    fs.ReadAtLeast(h, 8, false);
                    long size = U32(h, 0);
                    int head = 8;
                    if (size == 1) { size = (long)U64(h, 8); head = 16; }
                    else if (size == 0) size = fs.Length - pos;
                    if (size < head || pos + size > fs.Length) return false;
                    if (Type(h, 0) == "moov")
                    {
                        moov = new byte[size - head];
                        fs.Position = pos + head;
                        fs.ReadExactly(moov);
                    }
                    pos += size;
                }
            }
            if (moov == null) return false;
            long movieScale = 0, movieLength = 0;
            Track video = null;
            Walk(moov, 0, moov.Length, null, ref movieScale, ref movieLength, ref video);
            if (movieScale <= 0 || movieLength <= 0 || video == null) return false;
            duration = (double)movieLength / movieScale;
            width = video.width;
            height = video.height;
            if (video.ticks > 0) frameRate = (float)((double)video.timescale * video.samples / video.ticks);
            return true;
        }

        static void Walk(byte[] b, int start, int end, Track track, ref long movieScale, ref long movieLength, ref Track video)
        {
            int p = start;
            while (p + 8 <= end)
            {
                long size = U32(b, p);
                int head = 8;
                if (size == 1) { size = (long)U64(b, p + 8); head = 16; }
                else if (size == 0) size = end - p;
                if (size < head || p + size > end) return;
                int body = p + head, bodyEnd = (int)(p + size);
                bool v1 = body < bodyEnd && b[body] == 1;
                switch (Type(b, p))
                {
                    case "mvhd":
                        movieScale = U32(b, body + (v1 ? 20 : 12));
                        movieLength = v1 ? (long)U64(b, body + 24) : U32(b, body + 16);
                        break;
                    case "trak":
                        Track t = new Track();
                        Walk(b, body, bodyEnd, t, ref movieScale, ref movieLength, ref video);
                        if (video == null && t.width > 0 && t.height > 0) video = t;
                        break;
                    case "mdia":
                    case "minf":
                    case "stbl":
                        Walk(b, body, bodyEnd, track, ref movieScale, ref movieLength, ref video);
                        break;
                    case "tkhd" when track != null:
                        int wh = body + (v1 ? 88 : 76);
                        track.width = (int)(U32(b, wh) >> 16);
                        track.height = (int)(U32(b, wh + 4) >> 16);
                        break;
                    case "mdhd" when track != null:
                        track.timescale = U32(b, body + (v1 ? 20 : 12));
                        break;
                    case "stts" when track != null:
                        long count = U32(b, body + 4);
                        for (int i = 0; i < count && body + 16 + 8 * i <= bodyEnd; i++)
                        {
                            long n = U32(b, body + 8 + 8 * i);
                            track.samples += n;
                            track.ticks += n * U32(b, body + 12 + 8 * i);
                        }
                        break;
                }
                p = bodyEnd;
            }
        }

        static string Type(byte[] b, int p) => Encoding.ASCII.GetString(b, p + 4, 4);
        static uint U32(byte[] b, int p) => (uint)(b[p] << 24 | b[p + 1] << 16 | b[p + 2] << 8 | b[p + 3]);
        static ulong U64(byte[] b, int p) => (ulong)U32(b, p) << 32 | U32(b, p + 4);
    }
}
