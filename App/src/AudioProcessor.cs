using System;

/// <summary>
/// The reverb half of the processor: eight parallel comb filters and four allpass filters in
/// series per channel, tuned for 44.1 kHz and scaled to the sample rate; the right bank is
/// lengthened by the spread passed in.
/// </summary>
internal sealed partial class AudioProcessor
{
    private static readonly int[] combTunings = { 1116, 1188, 1277, 1356, 1422, 1491, 1557, 1617 };
    private static readonly int[] allpassTunings = { 556, 441, 341, 225 };
    private const float InputGain = 0.015f;
    private const float RoomFeedback = 0.84f;
    private const float Damping = 0.2f;

    private static CombFilter[] CreateCombs(int rate, int spread) =>
        Array.ConvertAll(combTunings, length => new CombFilter(ScaleLength(length + spread, rate)));

    private static AllpassFilter[] CreateAllpasses(int rate, int spread) =>
        Array.ConvertAll(allpassTunings, length => new AllpassFilter(ScaleLength(length + spread, rate)));

    private static int ScaleLength(int length, int rate) => Math.Max(1, (int)((long)length * rate / 44100));

    /// <summary>
    /// Takes the mix from the spec: Width is the wet share (0..1), the rest stays dry. Without a
    /// spec the signal passes dry.
    /// </summary>
    internal void Configure(LayoutSpec? spec)
    {
        lock (this.syncRoot)
        {
            this.layout = spec ?? default;
            this.levelA = spec is { } value ? (float)Math.Clamp(value.Width, 0, 1) : 0f;
            this.levelB = 1f - this.levelA;
        }
    }

    /// <summary>
    /// Processes interleaved stereo samples in place; a trailing odd sample is left as it is.
    /// </summary>
    public void nrt(float[] buffer, int offset, int count)
    {
        lock (this.syncRoot)
        {
            if (this.levelA <= 0f)
            {
                return;
            }

            for (int i = offset; i + 1 < offset + count; i += 2)
            {
                float input = (buffer[i] + buffer[i + 1]) * InputGain;
                float left = 0f;
                float right = 0f;
                for (int c = 0; c < this.combsLeft.Length; c++)
                {
                    left += this.combsLeft[c].Process(input);
                    right += this.combsRight[c].Process(input);
                }

                for (int a = 0; a < this.allpassesLeft.Length; a++)
                {
                    left = this.allpassesLeft[a].Process(left);
                    right = this.allpassesRight[a].Process(right);
                }

                buffer[i] = buffer[i] * this.levelB + left * this.levelA;
                buffer[i + 1] = buffer[i + 1] * this.levelB + right * this.levelA;
            }
        }
    }

    /// <summary>
    /// Feedback comb with a one-pole low-pass in the loop.
    /// </summary>
    private sealed class CombFilter
    {
        private readonly float[] delay;
        private int position;
        private float store;

        public CombFilter(int length)
        {
            this.delay = new float[length];
        }

        public float Process(float input)
        {
            float output = this.delay[this.position];
            this.store = output * (1f - Damping) + this.store * Damping;
            this.delay[this.position] = input + this.store * RoomFeedback;
            this.position = (this.position + 1) % this.delay.Length;
            return output;
        }
    }

    private sealed class AllpassFilter
    {
        private readonly float[] delay;
        private int position;

        public AllpassFilter(int length)
        {
            this.delay = new float[length];
        }

        public float Process(float input)
        {
            float buffered = this.delay[this.position];
            this.delay[this.position] = input + buffered * 0.5f;
            this.position = (this.position + 1) % this.delay.Length;
            return buffered - input;
        }
    }
}
