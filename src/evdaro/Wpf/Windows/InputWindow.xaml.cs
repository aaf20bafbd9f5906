/*
 * Shows a modal one-line prompt and turns the typed text into a value of type T. ShowInput fills
 * the title, message and initial text, shows the text grid and hides the choices grid, then blocks
 * on ShowDialog. After the window closes, it reads the text box and parses the text for string,
 * int, byte or bool. Enter sets triggeredOK and closes the window, while Escape or any other way
 * of closing leaves it false. Acceptance and parse success are reported separately, so callers
 * check both.
 */
namespace evdaro.Wpf.Windows
{
    using evdaro.Extensions;

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for InputWindow.xaml
    /// </summary>
    internal partial class InputWindow : System.Windows.Window
    {
        /// <summary>
        /// Read into IsAccepted after the dialog closes. It starts false and only Enter sets it.
        /// </summary>
        private bool triggeredOK;

        public InputWindow()
        {
            InitializeComponent();
        }

        public static InputResult<T> ShowInput<T>(string titleSet, string messageSet, T initialValue)
        {
            InputWindow showWindow = new InputWindow();

            showWindow.Title = titleSet;
            showWindow.MessageLabel.Content = messageSet;
            // ToString is called on initialValue, so a null reference-type value throws here.
            showWindow.StringValueTextBox.Text = initialValue.ToString();
            showWindow.StringValueTextBox.SelectAll();
            showWindow.StringValueTextBox.Focus();
            showWindow.StringValueGrid.Visibility = System.Windows.Visibility.Visible;
            showWindow.ChoicesGrid.Visibility = System.Windows.Visibility.Collapsed;

            // Blocks until the window closes; the text box can still be read afterwards.
            showWindow.ShowDialog();
            InputResult<T> inputResult = new InputResult<T>();
            inputResult.IsAccepted = showWindow.triggeredOK;
            // Stays true for string and for any unlisted T, where Value remains default(T).
            inputResult.IsValid = true;
            if (typeof(T) == typeof(string))
            {
                inputResult.Value = (T)(object)showWindow.StringValueTextBox.Text;
            }
            else if (typeof(T) == typeof(Int32))
            {
                int result;
                // TryParse uses the current culture; for "abc" IsValid is false and Value is 0.
                inputResult.IsValid = Int32.TryParse(showWindow.StringValueTextBox.Text, out result);
                inputResult.Value = (T)(object)result;
            }
            else if (typeof(T) == typeof(byte))
            {
                byte result;
                // Values outside 0 to 255 fail, for example "300" gives IsValid false and Value 0.
                inputResult.IsValid = byte.TryParse(showWindow.StringValueTextBox.Text, out result);
                inputResult.Value = (T)(object)result;
            }
            else if (typeof(T) == typeof(bool))
            {
                bool result;
                // bool.TryParse accepts "true" or "false" in any letter case; anything else gives
                // false with IsValid false.
                inputResult.IsValid = bool.TryParse(showWindow.StringValueTextBox.Text, out result);
                inputResult.Value = (T)(object)result;
            }

            return inputResult;
        }

        private void StringValueTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape closes the window without setting triggeredOK, so the result is not accepted.
            switch (e.Key)
            {
                case Key.Escape:
                    {
                        Close();
                        break;
                    }
            }
            if (e.Key == Key.Enter)
            {
                // Set before Close so the flag is already true when ShowDialog returns.
                triggeredOK = true;
                Close();
            }
        }
    }
}

/// <summary>
/// Carries the outcome of an input prompt; ShowInput sets only Value, IsValid and IsAccepted.
/// </summary>
internal class InputResult<T1>
{
    public string Title { get; set; }

    public string Message { get; set; }

    public T1 InitialValue { get; set; }

    public T1 Value { get; set; }

    public bool IsValid { get; set; }

    public bool IsAccepted { get; set; }

    /// <summary>
    /// True when the text parsed but the window was not closed with Enter, for example on Escape.
    /// </summary>
    public bool IsValidButRejected =>
        IsValid && !IsAccepted;
}
