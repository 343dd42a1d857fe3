// Stand-in for Plugin.MediaManager, which is not served here: a player that opens the stream's URL
// over HTTP and reads it while it plays. It makes no sound.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MediaManager.Playback;

namespace MediaManager
{
    public static class CrossMediaManager
    {
        public static StreamPlayer Current { get; } = new StreamPlayer();
    }

    public class StreamPlayer
    {
        static readonly HttpClient Http = new HttpClient();
        CancellationTokenSource reading;

        public MediaPlayerState State { get; private set; } = MediaPlayerState.Stopped;

        public event EventHandler StateChanged;

        public async Task Play(string uri)
        {
            var current = Restart();
            HttpResponseMessage response;
            Stream stream;
            try
            {
                response = await Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, current.Token);
                response.EnsureSuccessStatusCode();
                stream = await response.Content.ReadAsStreamAsync();
            }
            catch (Exception)
            {
                if (!current.IsCancellationRequested)
                    SetState(MediaPlayerState.Failed);
                return;
            }
            if (current.IsCancellationRequested)
            {
                response.Dispose();
                return;
            }
            SetState(MediaPlayerState.Playing);
            _ = Read(response, stream, current);
        }

        public Task Pause()
        {
            // Closes the stream instead of holding a position, so a later Play opens the URL
            // again.
            Restart();
            SetState(MediaPlayerState.Paused);
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            Restart();
            SetState(MediaPlayerState.Stopped);
            return Task.CompletedTask;
        }

        async Task Read(HttpResponseMessage response, Stream stream, CancellationTokenSource current)
        {
            var buffer = new byte[8192];
            try
            {
                while (await stream.ReadAsync(buffer, 0, buffer.Length, current.Token) > 0)
                {
                }
            }
            catch (Exception)
            {
            }
            response.Dispose();
            if (!current.IsCancellationRequested)
                SetState(MediaPlayerState.Stopped);
        }

        CancellationTokenSource Restart()
        {
            reading?.Cancel();
            return reading = new CancellationTokenSource();
        }

        void SetState(MediaPlayerState state)
        {
            if (State == state)
                return;
            State = state;
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace MediaManager.Playback
{
    /// <summary>
    /// Plugin.MediaManager's state also has Loading and Buffering; with neither here, Play keeps
    /// its previous state until headers arrive.
    /// </summary>
    public enum MediaPlayerState
    {
        Stopped,
        Playing,
        Paused,
        Failed
    }
}
