/*
 * Connects two timing sources, a configured timing port and a USB device, and routes both into the
 * same handlers. Raw lines and regular runtimes are inserted at the top of Runtimes on the UI
 * thread. Runtimes are handed to the upload client when the setting allows. SimulateRuntime feeds
 * a made-up event through the same path.
 */
using System;
using evdaro.Communication.AlgeTimyUsb;
using evdaro.Communication.Timing;
using evdaro.Competition;
using System.IO.Ports;
using System.Collections.ObjectModel;
using System.Windows;
using evdaro.Communication.Timing.Alge;

namespace ValdeRix.Communication;

public class Timing
{
    private App app;

    public TimingSettings Settings { get; set; }
    public evdaro.Communication.Timing.Timing Port { get; set; }
    public AlgeTimyUsb TimyUsb { get; set; }

    private ObservableCollection<object> runtimes = new ObservableCollection<object>();

    public ObservableCollection<object> Runtimes
    {
        get { return runtimes; }
        set { runtimes = value; }
    }

    public Timing()
    {
        app = Application.Current as App;

        this.Settings = app.Settings.Value.Timing;

        Port = evdaro.Communication.Timing.Timing.Create(this.Settings.Timing, null);
        Port.RuntimeReceived += Port_RuntimeReceived;
        Port.LineReceived += Port_LineReceived;

        TimyUsb = new AlgeTimyUsb(this.Settings.TimyUsb, null);
        TimyUsb.RuntimeReceived += Port_RuntimeReceived;
        TimyUsb.LineReceived += Port_LineReceived;
    }

    private void Port_LineReceived(object sender, LineReceivedEventArgs e)
    {
        app.Dispatcher.Invoke(() =>
        {
            
            LineDto vm = new LineDto(e.Line);
            Runtimes.Insert(0,vm);
        });
    }

    private void Port_RuntimeReceived(object sender, ChannelTimeEventArgs e)
    {
        // Events of any type other than Regular, such as deletions, are dropped, so they are
        // neither shown nor uploaded.
        if (e.Type != ChannelTypes.Regular)
        {
            return;
        }
            // Both the list insert and UploadRuntime must run on the UI thread, because
            // UploadRuntime inserts into the client's Logs without its own dispatcher.
            app.Dispatcher.Invoke(() =>
        {
            
            var runtime = new RuntimeDto(e);
            Runtimes.Insert(0, runtime);
            if (Settings.UpdloadRuntimes)
            {
                app.LanraNiaClient.UploadRuntime(runtime);
            }
        });

    }

    internal void ReconnectDevices()
    {
        Port.Reconnect();
        TimyUsb.Reconnect();
    }

    internal void SimulateRuntime(string timeString)
    {
      
        Time time = null;
        if (!timeString.IsNull())
        {
            time = Time.ParseRuntime(timeString);

        }
        else
        {
            time = Time.GetRandomTime(Time.FromSeconds(60), 20);
        }
        // The simulated event uses bib 0 and passes the Regular filter, so it is shown and
        // uploaded like a real runtime.
        Port_RuntimeReceived(null, new ChannelTimeEventArgs 
        {
             Number = 0,
             EventTime = time, 
             Type =ChannelTypes.Regular
        });
    }
}
