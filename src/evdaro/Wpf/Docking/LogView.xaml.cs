/*
 * Shows log entries in a dockable panel, newest first, while the panel is active. Activation
 * subscribes to the log notifier's EntryAdded event, and deactivation unsubscribes. Each entry is
 * drawn on the UI thread, even when raised on another thread. An entry can be dragged out as a
 * copy once the mouse moves past the system drag distance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace evdaro.Wpf.Docking;

/// <summary>
/// Interaction logic for LogView.xaml
/// </summary>
internal partial class LogView : UserControl, DockablePanel
{
	public string Title => "Log";

	public ImageSource? Icon => null;

	public LogView()
    {
        InitializeComponent();
	}

	/// <summary>
	/// An active panel shows the log as it is written.
	/// </summary>
	public void Activate() => AttachEvents();

	/// <summary>
	/// Unsubscribing stops output and drops the notifier's reference to this panel.
	/// </summary>
	public void Deactivate() => DetachEvents();

	public void DetachEvents()
	{
		LogService.Notifier.EntryAdded -= OnLogWrittenEvent;
	}

	public void AttachEvents()
	{
		LogService.Notifier.EntryAdded += OnLogWrittenEvent;
	}

	private void OnLogWrittenEvent(object? sender, LogEventArgs e)
	{
		// The list may only be changed on the UI thread, so other threads wait on a synchronous
		// dispatch.
		if (Application.Current.Dispatcher.CheckAccess() == false)
			this.Dispatcher.Invoke(() => Output(e));
		else
			Output(e);

	}

	void Output(LogEventArgs e)
    {
		// Index 0 keeps the newest entry on top.
		this.LogListBox.Items.Insert(0, e);
	}

	/// <summary>
	/// Press position, compared on each move to tell a drag from a click.
	/// </summary>
	Point start;
	private void LogListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
	{
		start = e.GetPosition(null);
	}

	private void LogListBox_PreviewMouseMove(object sender, MouseEventArgs e)
	{
		Point current = e.GetPosition(null);

		Vector diff = start - current;

		if (e.LeftButton == MouseButtonState.Pressed &&
			(Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
			Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
		{
			ListBox? listBox = sender as ListBox;
			// Only rows carry an entry as DataContext, so a press on empty space starts no drag.
			LogEventArgs? item = ((FrameworkElement)e.OriginalSource).DataContext as LogEventArgs;
			if (item == null) return;

			DragDrop.DoDragDrop(listBox, item, DragDropEffects.Copy);
		}
	}

	private void ClearLogItems_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		LogListBox.Items.Clear();
	}
}
