/*
 * Opens a serial port from the shared settings, hands its stream to the line-delimited base class
 * and reports each state change. If opening fails, a worker task waits one second and calls
 * Reconnect, unless Disconnect has been called. Disconnect sets its flag first, so a failure it
 * causes is not retried, and then releases the stream and the port.
 */
using evdaro.Communication;
using evdaro.Communication.Serial;
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

class SerialTransport : LineDelimitedConnection
{
	readonly evdaro.Communication.Communication Communication;

	System.IO.Ports.SerialPort serialPort;
    public SerialTransport(evdaro.Communication.Communication communication) : base(communication, communication.Settings, true)
    {
		Communication = communication;
	}

	public override void Connect()
	{
		disconnectRequested = false;

		ChangeConnectionState(ConnectionState.Connecting);

		try
		{
			serialPort = new System.IO.Ports.SerialPort(
			Communication.Settings.Serial.PortName,
			Communication.Settings.Serial.Baudrate)
			{
				DataBits = Communication.Settings.Serial.DataBits,
				Handshake = Communication.Settings.Serial.Handshake,
				Parity = Communication.Settings.Serial.Parity,
				StopBits = Communication.Settings.Serial.StopBits,
			};

			// Only Handshake.None drives RTS and DTR by hand, because setting RtsEnable while the
			// handshake itself uses RTS throws.
			switch (serialPort.Handshake)
			{
				case Handshake.None:
					serialPort.RtsEnable = Communication.Settings.Serial.UseHardwareHandshakeWhenNone;
					serialPort.DtrEnable = Communication.Settings.Serial.UseHardwareHandshakeWhenNone;
					break;
			}

			// A write blocked for over 500 ms throws TimeoutException instead of hanging the
			// caller.
			serialPort.WriteTimeout = 500;
			serialPort.Open();
			// BaseStream is only valid once the port is open, so this must follow Open.
			SetStream(serialPort.BaseStream);

			ChangeConnectionState(ConnectionState.Connected);
		}
		catch (Exception)
		{
			if (disconnectRequested is false)
			{
				Task.Run(WaitBeforeReconnect);
			}
		}
	}

	public override void Disconnect()
	{
		disconnectRequested = true;

		try
		{
			GetStream()?.Dispose();
			serialPort?.Dispose();
		}
		catch (Exception)
		{
		}
		finally
		{
			// Cleared even when a dispose throws, so SetDtr sees no port afterwards.
			serialPort = null; 
			SetStream(null);
		}
		ChangeConnectionState(ConnectionState.Disconnected);
	}

	public override object GetSettings() => Communication.Settings;
	public override void SetDtr(bool value)
	{
		if (serialPort is not null)
		{
			serialPort.DtrEnable = value;
		}
		// The base call runs even when no port is open.
		base.SetDtr(value);
	}

    /// <summary>
    /// Runs through Task.Run, so the one second sleep never blocks the caller of Connect.
    /// </summary>
    void WaitBeforeReconnect()
    {
		Thread.Sleep(1000);
		Reconnect();
    }

}
