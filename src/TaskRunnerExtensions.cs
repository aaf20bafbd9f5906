/*
 * Two helpers wrap an awaited task with setup and cleanup. They either route a failure to a
 * handler or rethrow it when there is none.
 */
using Syncfusion.SfSkinManager;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

static class TaskRunnerExtensions
{
    /// <summary>
    /// Disables the UIElement for the duration of the Task to prevent multiple clicks while the task is still running  
    /// </summary>
    public static async Task RunWithDisabledElement(Func<Task> action, FrameworkElement element = null, Action<Exception> exceptionhandler = null)
    {
        try
        {
            if (element is not null)
                element.IsEnabled = false;
            // Because of the finally block, the element is re-enabled even if the action throws.
            await action();
        }
        catch (Exception ex)
        {
            if (exceptionhandler is null)
                throw;

            exceptionhandler(ex);
        }
        finally
        {
            if (element is not null)
                element.IsEnabled = true;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static async Task ContinueWithCleanup(this Task task, Action taskrunningstarted, Action taskrunningfinished, Action<Exception> exceptionhandler = null)
    {
        try
        {
            taskrunningstarted?.Invoke();
            // The task is already running when passed in, so the start callback runs before the
            // await, not before the work begins.
            await task;
        }
        catch (Exception ex)
        {
            if (exceptionhandler is null)
                throw;

            exceptionhandler?.Invoke(ex);
        }
        finally
        {
            // The finished callback runs after the handler or the rethrow, on success and failure
            // alike.
            taskrunningfinished?.Invoke();
        }
    }
}
