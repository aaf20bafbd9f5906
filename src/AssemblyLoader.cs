/*
 * Loads the AlgeTimyUsb assembly from a bitness-specific folder under the application base
 * directory when the runtime cannot find it on its own. RegisterResolver has to run before the
 * first use of that assembly, because the hook only sees resolution failures that happen after it
 * is attached. The handler delegates to LoadAssembly, which reports a missing or unloadable file
 * in a message box.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

static class AssemblyLoader
{
    public static void RegisterResolver()
    {
        AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
    }

    private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
    {
        return LoadAssembly(sender, args);
    }

    /// <summary>
    /// Handles only names containing "AlgeTimyUsb", choosing the DLL by process bitness. For
    /// anything else, or on failure, it returns null and the runtime goes on resolving.
    /// </summary>
    public static Assembly LoadAssembly(object sender, ResolveEventArgs args)
    {
        if (args.Name.Contains("AlgeTimyUsb"))
        {
            // Relative path chosen by bitness; for example, a 64-bit process gets
            // Assemblies\x64\AlgeTimyUsb.dll.
            var timyUsbAssemblyPath = @"Assemblies\" + (Environment.Is64BitProcess ? "x64" : "x86") + @"\AlgeTimyUsb.dll";
            string assemblyPath;

            // The assignment inside the condition keeps the full path, so the else branch can name
            // the file in its message.
            if (File.Exists(assemblyPath = Path.Combine(AppContext.BaseDirectory, timyUsbAssemblyPath)))
            {
                try
                {
                    // LoadFile loads from this exact path instead of relying on normal probing.
                    return Assembly.LoadFile(assemblyPath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("An error occurred while trying to load " + Path.GetFileName(assemblyPath) +
                                    ".\r\n\r\nMessage: " + ex.Message, "Startup Error", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show("Could not load " + Path.GetFileName(assemblyPath) +
                                ". Please make sure that the file is present.", "Startup Error", MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
        return null;
    }
}
