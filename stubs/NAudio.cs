// Stand-in for the two NAudio types that come only from packages not served here: WaveOut and
// WaveCallbackInfo (NAudio.WinForms) and AudioFileReader (the NAudio umbrella package, whose 2.2.1
// needs NAudio.WinForms). Each hands on to a served NAudio package: WaveOut to NAudio.WinMM's
// WaveOutEvent, which also plays through winmm without a window; AudioFileReader to NAudio.Core's
// WAV and AIFF readers, as IEEE float samples. Only the members the program calls are here.
using System;

namespace NAudio.Wave
{
    public sealed class WaveCallbackInfo
    {
        private WaveCallbackInfo()
        {
        }

        public static WaveCallbackInfo FunctionCallback() => new WaveCallbackInfo();
    }

    public sealed class WaveOut : IWavePlayer
    {
        private readonly WaveOutEvent device = new WaveOutEvent();

        public WaveOut(WaveCallbackInfo callbackInfo)
        {
        }

        public int DesiredLatency { get => device.DesiredLatency; set => device.DesiredLatency = value; }

        public int NumberOfBuffers { get => device.NumberOfBuffers; set => device.NumberOfBuffers = value; }

        public float Volume { get => device.Volume; set => device.Volume = value; }

        public PlaybackState PlaybackState => device.PlaybackState;

        public WaveFormat OutputWaveFormat => device.OutputWaveFormat;

        public event EventHandler<StoppedEventArgs> PlaybackStopped
        {
            add => device.PlaybackStopped += value;
            remove => device.PlaybackStopped -= value;
        }

        public void Init(IWaveProvider waveProvider) => device.Init(waveProvider);

        public void Play() => device.Play();

        public void Stop() => device.Stop();

        public void Pause() => device.Pause();

        public void Dispose() => device.Dispose();
    }

    public sealed class AudioFileReader : WaveStream, ISampleProvider
    {
        private readonly WaveStream reader;
        private readonly ISampleProvider samples;

        public AudioFileReader(string fileName)
        {
            string extension = System.IO.Path.GetExtension(fileName);
            reader = extension.Equals(".aif", StringComparison.OrdinalIgnoreCase) || extension.Equals(".aiff", StringComparison.OrdinalIgnoreCase)
                ? new AiffFileReader(fileName)
                : new WaveFileReader(fileName);
            samples = reader.ToSampleProvider();
        }

        public override WaveFormat WaveFormat => samples.WaveFormat;

        public override long Length => reader.Length / reader.BlockAlign * WaveFormat.BlockAlign;

        public override long Position
        {
            get => reader.Position / reader.BlockAlign * WaveFormat.BlockAlign;
            set => reader.Position = value / WaveFormat.BlockAlign * reader.BlockAlign;
        }

        public int Read(float[] buffer, int offset, int count) => samples.Read(buffer, offset, count);

        public override int Read(byte[] buffer, int offset, int count)
        {
            WaveBuffer floats = new WaveBuffer(buffer);
            return Read(floats.FloatBuffer, offset / 4, count / 4) * 4;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                reader.Dispose();
            base.Dispose(disposing);
        }
    }
}
