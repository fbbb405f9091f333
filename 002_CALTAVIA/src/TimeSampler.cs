using System.Collections.Generic;

/// <summary>
/// Clock sync from ping/pong samples: the offset of the sample with the shortest round trip wins.
/// </summary>
public class TimeSampler
{
    private readonly int requiredSamples;

    private readonly int maxSamples;

    private readonly List<long[]> samples = new List<long[]>();

    public TimeSampler(int requiredSamples, int maxSamples)
    {
        this.requiredSamples = requiredSamples;
        this.maxSamples = maxSamples;
    }

    public int SampleCount { get; private set; }

    public long Latency { get; private set; }

    public bool NeedsMoreSamples
    {
        get { return SampleCount < requiredSamples; }
    }

    /// <summary>
    /// Returns the offset to add to the client's unix milliseconds to get the server's.
    /// </summary>
    public long Update(long clientSendMs, long serverMs, long clientReceiveMs)
    {
        long roundTrip = clientReceiveMs - clientSendMs;
        samples.Add(new long[] { roundTrip, serverMs - (clientSendMs + roundTrip / 2) });
        if (samples.Count > maxSamples)
        {
            samples.RemoveAt(0);
        }
        SampleCount++;
        long[] best = samples[0];
        foreach (long[] sample in samples)
        {
            if (sample[0] < best[0])
            {
                best = sample;
            }
        }
        Latency = best[0] / 2;
        return best[1];
    }
}
