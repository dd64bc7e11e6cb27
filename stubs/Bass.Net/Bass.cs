// Plain stand-in for the audio library that MediaPortal ships (Bass.Net.dll). It plays and
// analyses nothing: each call fills the buffer with a simple spectrum that moves from call to
// call, falling off towards the higher bins.
using System;
using System.Threading;

namespace Un4seen.Bass
{
    public static class Bass
    {
        private static int calls;

        /// <summary>
        /// Fills the buffer for the channel and returns the number of bytes written.
        /// </summary>
        public static int BASS_ChannelGetData(int handle, float[] buffer, int length)
        {
            int call = Interlocked.Increment(ref calls);
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = (float)((1 + Math.Sin((call + i) * 0.3)) / (2 + i * 0.1));
            return buffer.Length * sizeof(float);
        }
    }
}
