/*
 * Holds the current main/backup state and announces it: Initialize applies the configured initial
 * state, and SetState stores a state and then raises StateChanged synchronously on the calling
 * thread.
 */
using System;
using evdaro.Communication.MainBackup;

internal class MainBackupHandler
{
    private readonly MainBackupHandlerSettings settings;

    private MainBackupStates state;

    public MainBackupHandlerSettings Settings { get => settings; }

    public MainBackupHandler(MainBackupHandlerSettings settings)
    {
        this.settings = settings;
    }

    public void Initialize()
    {
        SetState(Settings.InitialState);
    }

    public MainBackupStates State
    {
        get => state;
        private set => state = value;
    }

    public event EventHandler<MainBackupStateEventArgs> StateChanged;

    /// <summary>
    /// Raises the event even when the new state equals the old one; with no subscribers nothing
    /// happens.
    /// </summary>
    public virtual void OnStateChanged(MainBackupStates state)
    {
        StateChanged?.Invoke(this, new MainBackupStateEventArgs(state));
    }

    public void SetState(MainBackupStates state)
    {
        // Stored before the event fires, so handlers reading State already see the new value.
        State = state;

        OnStateChanged(state);
    }
}

internal class MainBackupStateEventArgs : EventArgs
{
    private MainBackupStates state;

    public MainBackupStateEventArgs(MainBackupStates state)
    {
        State = state;
    }

    public MainBackupStates State { get => state; set => state = value; }
}
