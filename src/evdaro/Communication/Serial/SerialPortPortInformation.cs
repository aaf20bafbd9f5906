namespace evdaro.Communication.Serial
{
    using evdaro.Extensions;

    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using System.Management;

    using Microsoft.Win32;

    /// <summary>
    /// Provides informations about a serial port on the system.
    /// </summary>
    internal class SerialPortPortInformation
    {
        /// <summary>
        /// Gets or sets the name of the port.
        /// </summary>
        public string Port { get; set; }

        /// <summary>
        /// Gets or sets the description of the device belonging to this port.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer of the device belonging to this port.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets the description of the port containing the description and the manufacturer.
        /// </summary>
        public string DescriptionAndManufacturer
        {
            // Combines the parts that are set: both give "Description (Manufacturer)", one gives
            // that part alone, none gives an empty string.
            get
            {
                if (!string.IsNullOrEmpty(Description) && !string.IsNullOrEmpty(Manufacturer))
                {
                    return Description + " (" + Manufacturer + ")";
                }

                if (!string.IsNullOrEmpty(Description))
                {
                    return Description;
                }

                if (!string.IsNullOrEmpty(Manufacturer))
                {
                    return Manufacturer;
                }

                return "";
            }
        }

        /// <summary>
        /// Scans the system and returns all ports which are available right now.
        /// </summary>
        public static List<SerialPortPortInformation> GetPorts()
        {
            List<SerialPortPortInformation> portInformations = new List<SerialPortPortInformation>();
            // scanning Microsoft based systems
            try
            {
                // Any exception here ends the WMI scan. Ports already added are kept, and the
                // fallback below still runs.
                using (ManagementClass pnpEntities = new ManagementClass("Win32_PnPEntity"))
                {
                    foreach (ManagementObject device in pnpEntities.GetInstances())
                    {
                        object guid = device.GetPropertyValue("ClassGuid");
                        // Keeps only devices of this setup class. The comparison ignores case.
                        if (guid != null && guid.ToString().ToUpper() == "{4d36e978-e325-11ce-bfc1-08002be10318}".ToUpper())
                        {
                            String caption = device.GetPropertyValue("Caption").ToString();
                            String manufacturer = device.GetPropertyValue("Manufacturer")?.ToString();
                            String deviceId = device.GetPropertyValue("PnpDeviceId").ToString();
                            // The port name comes from the device's registry parameters, and an
                            // empty string is used when the value is missing.
                            string portName = Microsoft.Win32.Registry.GetValue($@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Enum\{deviceId}\Device Parameters", "PortName", "").ToString();
                            // Removes the port suffix from the caption, so "USB Serial Port
                            // (COM3)" becomes "USB Serial Port " (trailing space kept). A caption
                            // that starts with "(COM" is kept whole.
                            int suffixIndex = caption.IndexOf("(COM");
                            if (suffixIndex > 0)
                                caption = caption.Substring(0, suffixIndex);
                            SerialPortPortInformation portInformation = new SerialPortPortInformation { Port = portName, Description = caption, Manufacturer = manufacturer };
                            portInformations.Add(portInformation);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                LogService.Notifier?.Error(error, "Could not enumerate ports with WMI: " + error.Message);
            }
            // There are ports which may work but don't show up with the WMI search
            foreach (string portName in SerialPort.GetPortNames().ToList())
            {
                // Names are matched ignoring case, so a port already found by WMI is not listed
                // twice.
                if (!portInformations.Any(f => f.Port.Equals(portName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    portInformations.Add(new SerialPortPortInformation { Port = portName });
                }
            }
            return portInformations;
        }

        /// <summary>
        /// Gets a list with all serial ports which are connected to the system and thus available.
        /// </summary>
        public static List<SerialPortPortInformation> AvailablePortInformation
        {
            get
            {
                // Scans again on every read, so cache the result when you need it more than once.
                return GetPorts();
            }
        }
    }
}
