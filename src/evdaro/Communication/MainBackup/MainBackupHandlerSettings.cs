/*
 * Serializable main/backup handler settings; Enabled defaults to false and InitialState to the
 * enum's default.
 */
using System;

namespace evdaro.Communication.MainBackup
{
    [Serializable]
    public class MainBackupHandlerSettings
    {
        public MainBackupHandlerSettings()
        {
        }

        public MainBackupStates InitialState { get; set; }

        public bool Enabled { get; set; }
    }
}
