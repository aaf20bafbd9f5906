using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using evdaro.Wpf.Themes;

/// <summary>
/// Start-up, locale, theme and ownership helpers for the program and its windows.
/// </summary>
internal static partial class WindowHelper
{
    /// <summary>
    /// Held for the life of the first instance.
    /// </summary>
    private static Mutex instanceMutex;

    private static event EventHandler LanguageChanged;

    /// <summary>
    /// True for the one running instance; a second start shuts itself down.
    /// </summary>
    public static bool IsFirstInstance(Application app)
    {
        instanceMutex = new Mutex(true, "Local\\" + Assembly.GetEntryAssembly()?.GetName().Name, out var createdNew);
        if (!createdNew)
        {
            app.Shutdown();
        }
        return createdNew;
    }

    /// <summary>
    /// The program stops when its main window closes.
    /// </summary>
    public static void StopRunning(Application app)
    {
        app.ShutdownMode = ShutdownMode.OnMainWindowClose;
    }

    /// <summary>
    /// Sets the UI culture the resources use; an empty locale keeps the system's.
    /// </summary>
    public static void ChangeLocale(Application app, string locale)
    {
        if (!MessageFormatter.IsNull(locale))
        {
            var culture = new CultureInfo(locale);
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
        LanguageChanged?.Invoke(app, EventArgs.Empty);
    }

    public static void ChangeTheme(Application app, ThemeSettings theme)
    {
        ThemeManager.ApplyTheme(app, theme);
    }

    /// <summary>
    /// Lets the panels that were just closed finish before a new one is created.
    /// </summary>
    public static void Prepare(DockLayoutManager layoutManager)
    {
        Application.Current?.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
    }

    /// <summary>
    /// The main window owns every other window.
    /// </summary>
    public static void SetOwner(Window window)
    {
        var mainWindow = Application.Current?.MainWindow;
        if (mainWindow is not null && mainWindow != window)
        {
            window.Owner = mainWindow;
        }
    }

    /// <summary>
    /// The window takes the UI culture now and on every later ChangeLocale, until it closes.
    /// </summary>
    public static void ActivateLanguageWatcher(Window window)
    {
        void ApplyLanguage(object sender, EventArgs e) => window.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);

        ApplyLanguage(null, EventArgs.Empty);
        LanguageChanged += ApplyLanguage;
        window.Closed += (s, e) => LanguageChanged -= ApplyLanguage;
    }
}
