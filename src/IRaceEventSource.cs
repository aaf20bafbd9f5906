/*
 * Contract for a source of timing events. For each kind (heartbeat, channel states, impulse,
 * stage, passing, runtime and total time), it pairs an event with an On method that takes the same
 * event args. It can also send encapsulated text.
 */
using System;

internal interface IRaceEventSource
{
    event EventHandler<TimeEventArgs> HeartbeatReceived;
    void OnHeartbeatReceived(TimeEventArgs e);

    event EventHandler<TimeFlagsEventArgs> ChannelStatesReceived;
    void OnChannelStatesReceived(TimeFlagsEventArgs e);

    event EventHandler<ChannelEventArgs> ImpulseReceived;
    void OnImpulseReceived(ChannelEventArgs e);

    event EventHandler<StageEventArgs> StageReceived;
    void OnStageReceived(StageEventArgs e);

    event EventHandler<ChannelStateEventArgs> PassingReceived;
    void OnPassingReceived(ChannelStateEventArgs e);

    event EventHandler<ChannelTimeEventArgs> RuntimeReceived;
    void OnRuntimeReceived(ChannelTimeEventArgs e);

    event EventHandler<ChannelTimeInfoEventArgs> TotaltimeReceived;
    void OnTotaltimeReceived(ChannelTimeInfoEventArgs e);

    void SendEncapsulated(string text);
}
