/*
 * Turns a communication's received lines into race events for a family of timing decoders; Create
 * chooses the decoder class from the settings class and stores the dispatcher on it. Received
 * lines pass through a chain of overridable hooks that ends in the base communication raising
 * LineReceived, so a decoder parses where it overrides and must call the base to keep that event.
 * Decoders turn lines or raw bytes into race events through ParseLine and ParseBytes and report
 * them through the On…Received methods. Client connection changes take a similar detour through
 * OnConnectionStateUpdated.
 */
using System;
using System.ComponentModel;
using evdaro.Communication.Timing.Alge;
using evdaro.Communication.Timing.Evdaro;
using evdaro.Communication.Timing.Raceresult;
using evdaro.Communication.Timing.TagHeuer;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// A timing decoder: a communication whose received lines are parsed into race events.
    /// </summary>
    public abstract class Timing : Communication, IRaceEventSource, ILineParser
    {
        protected Timing(TimingSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// The decoder for the class of the settings.
        /// </summary>
        public static Timing Create(TimingSettings settings, ISynchronizeInvoke dispatcher)
        {
            // Each arm matches its settings class or a class derived from it, and the first match
            // wins; any other settings class throws ArgumentOutOfRangeException.
            Timing timing = settings switch
            {
                AlgeTimyBackupTimingSettings s => new AlgeTimyBackupTiming(s),
                AlgeTimyPcTimerTimingSettings s => new AlgeTimyPcTimerTiming(s),
                AlgeTimyStopwatchTimingSettings s => new AlgeTimyStopwatchTiming(s),
                EvdaroTransponderToolTimingSettings s => new TransponderToolTiming(s),
                RaceresultDecoderTimingSettings s => new RaceresultDecoder(s),
                RaceresultRawDataExporterTimingSettings s => new RaceresultRawDataExporter(s),
                TagHeuerTHCOM08TimingSettings s => new TagHeuerTHCOM08Timing(s),
                _ => throw new ArgumentOutOfRangeException(nameof(settings))
            };
            timing._dispatcher = dispatcher;
            return timing;
        }

        #region Line hooks
        // One hook under the names the decoders override: each passes the line on to the next,
        // and the last raises LineReceived, so a decoder parses where it overrides.
        public override void OnLineReceived(LineReceivedEventArgs e) => HandleReceivedLine(e);

        public virtual void HandleReceivedLine(LineReceivedEventArgs e) => ReceiveLine(e);

        /// <summary>
        /// This is the end of the chain: an override above it that does not reach here stops
        /// LineReceived for that line.
        /// </summary>
        public virtual void ReceiveLine(LineReceivedEventArgs e) => base.OnLineReceived(e);
        #endregion

        /// <summary>
        /// A client of the TCP server layer came or went; ClientConnectionStateChanged is raised
        /// by the base call.
        /// </summary>
        public virtual void OnConnectionStateUpdated(ClientStateEventArgs e) => base.OnClientConnectionStateChanged(e);

        /// <summary>
        /// Rerouted so that decoders override OnConnectionStateUpdated; an override that skips its
        /// base call suppresses ClientConnectionStateChanged.
        /// </summary>
        public override void OnClientConnectionStateChanged(ClientStateEventArgs e) => OnConnectionStateUpdated(e);

        #region ILineParser
        public abstract bool ParseLine(string line);

        /// <summary>
        /// The bytes are decoded in the encoding resolved from the settings and parsed as a single
        /// line, so several lines in one buffer reach ParseLine together.
        /// </summary>
        public virtual bool ParseBytes(byte[] data) => ParseLine(LineDelimitedConnection.ResolveEncoding(Settings.Encoding).GetString(data));

        public virtual void PrintLine(string line) => SendEncapsulated(line);
        #endregion

        #region IRaceEventSource
        public event EventHandler<TimeEventArgs> HeartbeatReceived;
        public event EventHandler<TimeFlagsEventArgs> ChannelStatesReceived;
        public event EventHandler<ChannelEventArgs> ImpulseReceived;
        public event EventHandler<StageEventArgs> StageReceived;
        public event EventHandler<ChannelStateEventArgs> PassingReceived;
        public event EventHandler<ChannelTimeEventArgs> RuntimeReceived;
        public event EventHandler<ChannelTimeInfoEventArgs> TotaltimeReceived;

        /// <summary>
        /// Each raiser does nothing when no handler is attached, and it calls the handlers on the
        /// calling thread.
        /// </summary>
        public void OnHeartbeatReceived(TimeEventArgs e) => HeartbeatReceived?.Invoke(this, e);

        public void OnChannelStatesReceived(TimeFlagsEventArgs e) => ChannelStatesReceived?.Invoke(this, e);

        public void OnImpulseReceived(ChannelEventArgs e) => ImpulseReceived?.Invoke(this, e);

        public void OnStageReceived(StageEventArgs e) => StageReceived?.Invoke(this, e);

        public void OnPassingReceived(ChannelStateEventArgs e) => PassingReceived?.Invoke(this, e);

        public void OnRuntimeReceived(ChannelTimeEventArgs e) => RuntimeReceived?.Invoke(this, e);

        public void OnTotaltimeReceived(ChannelTimeInfoEventArgs e) => TotaltimeReceived?.Invoke(this, e);
        #endregion
    }
}
