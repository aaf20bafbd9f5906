using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;
using evdaro.Communication.Brainboxes;
using evdaro.Communication.Serial;

class BrainboxesRelay : evdaro.Communication.Communication
{
    private readonly BrainboxesRelaySettings _brainboxesRelaySettings;
    public BrainboxesRelaySettings Settings => _brainboxesRelaySettings;

    public BrainboxesRelay(BrainboxesRelaySettings settings)
        : base(settings)
    {
        _brainboxesRelaySettings = settings;
    }

    public void SetRelay(int coil, bool value)
    {
        try
        {
            // coil has no meaning when using the TCP ASCII protocol
            SendEncapsulated("RLY" + (value ? "1" : "0"));
        }
        catch (System.Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Blocks the calling thread for duration plus any extraWait. Example: value true with 500
    /// ms sends RLY1, waits 500 ms, then sends RLY0.
    /// </summary>
    public void SetRelayPulse(int coil, bool value, TimeSpan duration, TimeSpan? extraWait = null)
    {
        try
        {
            SendEncapsulated("RLY" + (value ? "1" : "0"));

            Thread.Sleep(duration);

            SendEncapsulated("RLY" + (!value ? "1" : "0"));

            // The wait comes after the relay is switched back, so the call returns only once it
            // ends.
            if (extraWait != null)
                Thread.Sleep(extraWait.Value);
        }
        catch (System.Exception ex)
        {
            throw;
        }
    }
}
