/*
 * Wires a display to a content control by constructing a presenter for the pair and keeping no
 * reference to it.
 */
using System.Windows;
using System.Windows.Controls;

internal static class ContentAttachExtensions
{
    public static void BindDisplayContentView(this DisplayBase display, ContentControl control)
    {
        new TimingPresenterBase(display, control);
    }
}
