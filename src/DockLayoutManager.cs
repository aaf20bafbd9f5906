/*
 * Manages the panels hosted in a Syncfusion DockingManager and keeps their arrangement in a layout
 * file. AddPanel shows one control as a document that fills the area and has no layout file.
 * AddPanelTypes creates a set of panels and restores their arrangement from a file. Both first
 * call ClearPanels, which saves the layout to the current _layoutFilePath before removing the
 * panels, so that path must still name the old layout at that point. LoadLayout and SaveLayout
 * both read that field: when it is null, nothing is saved and nothing is loaded.
 */
using Syncfusion.Windows.Tools.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

abstract class DockLayoutManager
{
    readonly Syncfusion.Windows.Tools.Controls.DockingManager _dockingManager;
    string _layoutFilePath;

    public abstract void InitializeLayout();

    protected DockLayoutManager(Syncfusion.Windows.Tools.Controls.DockingManager dockingManager)
    {
        _dockingManager = dockingManager;
        _dockingManager.UseDocumentContainer = true;
        _dockingManager.IsVS2010DraggingEnabled = true;

        if (DesignerProperties.GetIsInDesignMode(_dockingManager.Parent))
            return;
    }

    public void AddPanel(Type type, params object[] o)
    {
        // Clearing runs before the path is nulled, so the previous layout is still saved; with a
        // null path, this document's arrangement is not saved at the next clear.
        ClearPanels();
        _layoutFilePath = null;
        WindowHelper.Prepare(this);

        // If the type is not a UserControl, the 'as' cast yields null, and RegisterPanel then
        // throws.
        var result = Activator.CreateInstance(type, o) as UserControl;

        RegisterPanel(result);

        Syncfusion.Windows.Tools.Controls.DockingManager.SetDockToFill(result, true);
        DockingManager.SetState(result, Syncfusion.Windows.Tools.Controls.DockState.Document);
    }

    /// <summary>
    /// The control must be a DockablePanel; otherwise the null panel throws when the default name,
    /// header or Activate is used. The default name is the full type name with dots turned
    /// into underscores, for example A.B becoming A_B.
    /// </summary>
    public void RegisterPanel(UserControl control, string name = null, string header = null)
    {
        var panel = control as DockablePanel;
        if (name is null)
            name = panel.GetType().FullName.Replace(".","_");
        control.Name = name;
        _dockingManager.Children.Add(control);
        SetPanelHeader(control, header ?? panel.Title);
        // Registered panels start with closing turned off, so the user cannot remove them.
        SetPanelCanClose(control, false);

        DockingManager.SetCanDock(control, true);
        DockingManager.SetCanDocument(control, true);
        panel.Activate();
    }

    public void SetPanelHeader(FrameworkElement control, string header)
    {
        DockingManager.SetHeader(control, header);
    }

    public void SetPanelIcon(FrameworkElement control, System.Windows.Media.ImageSource icon)
    {
        // A null icon leaves any icon already set unchanged.
        if (icon == default) return;

        DockingManager.SetIcon(control, new System.Windows.Media.ImageBrush(icon));
    }

    public void SetPanelCanClose(FrameworkElement control, bool isenabled)
    {
        DockingManager.SetCanClose(control, isenabled);
    }

    public void AddPanelTypes(string layoutpath, params Type[] additionaltypes)
    {
        ClearPanels();

        _layoutFilePath = layoutpath;

        for (int j = 0; j < additionaltypes.Length; j++)
        {
            var item = additionaltypes[j];
            // Null entries in the type list are skipped rather than failing the whole call.
            if (item is null)
                continue;

            var viewlet = Activator.CreateInstance(item) as UserControl;
            RegisterPanel(viewlet);
        }

        // Loading runs after every panel is registered, so the stored layout is applied to panels
        // that already exist.
        LoadLayout();
    }

    public void ClearPanels()
    {
        SaveLayout();
        // Only DockablePanel children get Deactivate; any other child is simply removed by Clear.
        foreach (DockablePanel element in _dockingManager.Children.OfType<DockablePanel>())
            element.Deactivate();

        _dockingManager.Children.Clear();
    }

    public void SwitchLayout(string layoutPath)
    {
        // The same panels stay in place: the current arrangement is saved under the old path, then
        // the new path's layout is applied.
        SaveLayout();
        _layoutFilePath = layoutPath;
        LoadLayout();
    }

    void LoadLayout()
    {
        try
        {
            // File.Exists returns false for a null or missing path, and the current arrangement
            // then stays as it is.
            if (File.Exists(_layoutFilePath) is true)
                _dockingManager.LoadDockState(_layoutFilePath);
        }
        catch(Exception)
        {
            // A layout that fails to load is ignored; execution breaks only when a debugger is
            // attached.
            if(Debugger.IsAttached)
                Debugger.Break();
        }
    }

    void SaveLayout()
    {
        if (_layoutFilePath is not null)
            _dockingManager.SaveDockState(_layoutFilePath);
    }


    public T FindPanel<T>() where T : class
    {
        // Returns the first DockablePanel child that is a T, or null when none matches.
        return _dockingManager.Children.OfType<DockablePanel>().FirstOrDefault(x => x is T) as T;
    }

    public void CopyDockState(FrameworkElement oldcontrol, FrameworkElement newcontrol)
    {
        var state = DockingManager.GetState(oldcontrol);
        DockingManager.SetState(newcontrol, state);
        // The docked side is copied only for docked panels; other states carry no side.
        if (state == DockState.Dock)
        {
            var side = DockingManager.GetSideInDockedMode(oldcontrol);
            DockingManager.SetSideInDockedMode(newcontrol, side);
        }
    }
}
