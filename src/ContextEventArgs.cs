/*
 * Event arguments that hand a text value and a DbContext to event handlers.
 */
using System;
using Microsoft.EntityFrameworkCore;

public class ContextEventArgs : EventArgs
{
    public string Text { get; set; }
    public DbContext Context { get; set; }
}
