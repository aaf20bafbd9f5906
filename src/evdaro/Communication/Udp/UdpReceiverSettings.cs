/*
 * Stores three serializable settings (a host string, a port number and a line-end flag) and raises
 * PropertyChanged after each setter assigns, including when the value is unchanged. It also
 * formats them as a long or a short label.
 */
using System;
using System.Net.Sockets;

namespace evdaro.Communication.Udp
{
    [Serializable]
    public class UdpReceiverSettings : System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// Empty by default; ToString shows "All" when this is null or empty.
        /// </summary>
        private string remoteHostOnly = "";
        public string RemoteHostOnly
        {
            get
            {
                return remoteHostOnly;
            }
            set
            {
                remoteHostOnly = value;
                OnPropertyChanged("RemoteHostOnly");
            }
        }

        /// <summary>
        /// Defaults to 4444; the setter accepts any int without range checks.
        /// </summary>
        private int listeningPort = 4444;
        public int ListeningPort
        {
            get
            {
                return listeningPort;
            }
            set
            {
                listeningPort = value;
                OnPropertyChanged("ListeningPort");
            }
        }

        private bool appendLineEndOnNewPacket = false;
        public bool AppendLineEndOnNewPacket
        {
            get
            {
                return appendLineEndOnNewPacket;
            }
            set
            {
                appendLineEndOnNewPacket = value;
                OnPropertyChanged("AppendLineEndOnNewPacket");
            }
        }

        public override string ToString()
        {
            return (string.IsNullOrEmpty(RemoteHostOnly) ? "All" : RemoteHostOnly) + ",Port " + ListeningPort.ToString();
        }

        public string ToShortString()
        {
            // Only the port, e.g. "4444"; the host is left out.
            return listeningPort.ToString();
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Skips raising when no handler is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
