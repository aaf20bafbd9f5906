/*
 * Event data holding one value of type T0 and an optional untyped tag, both freely settable.
 */
using System;

internal class ValueEventArgs<T0> : EventArgs
{
    private T0 _value;
    private object _tag;

    public T0 Value
    {
        get { return _value; }
        set { _value = value; }
    }
    public object Tag
    {
        get { return _tag; }
        set { _tag = value; }
    }
}
