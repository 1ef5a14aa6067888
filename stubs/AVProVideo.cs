// Stand-in of the RenderHeads.Media.AVProVideo video renderer: no picture; the time runs with
// frame time while playing, and the length comes from the video file's own header (mvhd).
using System;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaControl
    {
        internal bool playing, finished;
        internal float timeMs, durationMs;

        public bool IsPlaying() { return playing; }
        public bool IsFinished() { return finished; }
        public float GetCurrentTimeMs() { return timeMs; }
        public void Seek(float ms) { timeMs = Math.Max(0, Math.Min(ms, durationMs)); finished = false; }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL }

        public bool m_AutoStart = true;
        public bool m_Loop;
        public MediaControl Control = new MediaControl();

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay)
        {
            Control = new MediaControl();
            if (!File.Exists(path)) return false;
            Control.durationMs = readDurationMs(File.ReadAllBytes(path));
            Control.playing = autoPlay;
            return true;
        }

        // An MP4 keeps its length in the movie header box: version 0 has a 32-bit timescale and
        // duration after the version, flags and two times.
        static float readDurationMs(byte[] b)
        {
            for (int i = 4; i + 24 <= b.Length; i++)
            {
                if (b[i] != 'm' || b[i + 1] != 'v' || b[i + 2] != 'h' || b[i + 3] != 'd') continue;
                long timescale = readUInt(b, i + 16), duration = readUInt(b, i + 20);
                return timescale > 0 ? duration * 1000f / timescale : 0;
            }
            return 0;
        }

        static long readUInt(byte[] b, int at) { return ((long)b[at] << 24) | ((long)b[at + 1] << 16) | ((long)b[at + 2] << 8) | b[at + 3]; }

        public void Play() { if (!Control.finished) Control.playing = true; }
        public void Pause() { Control.playing = false; }
        public void Stop() { Control.playing = false; }

        void Update()
        {
            if (!Control.playing) return;
            Control.timeMs += Time.deltaTime * 1000;
            if (Control.timeMs < Control.durationMs) return;
            if (m_Loop) { Control.timeMs = 0; return; }
            Control.timeMs = Control.durationMs;
            Control.playing = false;
            Control.finished = true;
        }
    }
}
