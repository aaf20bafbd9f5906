/*
 * Event data for a save: OnSettingsSerialized sets OldValue to the snapshot cloned at the last
 * load or save, and NewValue to the current Value.
 */
using System;

public class SettingsChangedEventArgs<T> : EventArgs
{
    private T _oldValue;
    private T _newValue;
    private object _tag;

    public T OldValue
    {
        get { return _oldValue; }
        set { _oldValue = value; }
    }
    public T NewValue
    {
        get { return _newValue; }
        set { _newValue = value; }
    }
    public object Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }
}
