/*
 * Event data pairing a main/backup state with an untyped payload; both properties stay settable,
 * so handlers can change them after construction.
 */
using System;
using evdaro.Communication.MainBackup;

internal class MainBackupContextEventArgs : EventArgs
{
    private MainBackupStates state;
    private object payload;

    public MainBackupStates State { get => state; set => state = value; }
    public object Payload { get => payload; set => payload = value; }

    public MainBackupContextEventArgs()
    {
    }

    public MainBackupContextEventArgs(MainBackupStates state, object payload)
    {
        State = state;
        Payload = payload;
    }
}
