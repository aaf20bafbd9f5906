#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using evdaro.Settings;
using JsonSerializer = System.Text.Json.JsonSerializer;

#endregion

namespace evdaro.Wpf.CommandBindings
{
  /// <summary>
  ///   Wrapper supporting global Command Bindings.
  ///   To use start into a static property or start in Application.Start()
  /// </summary>
  [Serializable]
  public abstract class KeyboardBindings
  {
    private string _filename;

    #region GetOfType and Init Object

    /// <summary>
    ///   Should be overridden with a Key Commands
    ///   that must always exist in the binding list
    /// </summary>
    public abstract List<KeyboardBinding> GetDefaultBindings();

    #endregion

    /// <summary>
    ///   Starts command binding detection and loads the bindings.
    /// </summary>
    /// <param name="filename">Filename the bindings are stored in.</param>
    /// <param name="window">Window whose key events are monitored.</param>
    public void Start(string filename, Window window)
    {
      _filename = filename;

      var defaults = GetDefaultBindings();
      var customBindings = JsonSettingsProvider<List<KeyboardBinding>>.Deserialize(_filename);


      // filter the defaults that exist in the user dictionary
      var bindings = new List<KeyboardBinding>();
      // Only commands that appear in the defaults are considered, so a saved binding whose command
      // has no default is never loaded.
      foreach (var cat in defaults.GroupBy(c => c.Command))
      {
        // if any binding exists with the id in user file assume that the user replace this binding
        // eg. user file contains all entries defined as "Save"
        // and we don't add any defaults.
        var existing = customBindings.Where(c => c.Command == cat.Key).ToList();
        // One saved entry for a command replaces every default of that command. With two default
        // "Save" bindings and one saved "Save", only the saved one is kept.
        if (existing.Any())
          bindings.AddRange(existing);
        else
          bindings.AddRange(cat);
      }
        

      // Saved bindings carry only the Keys string, and MatchesEvent compares the parsed _key and
      // _modifierKeys, so this must run before any key event is matched.
      bindings.ForEach(c => c.Parse());
      Bindings = new ObservableCollection<KeyboardBinding>(bindings);

      if (window != null)
      {
        // The preview events tunnel, so bindings are checked before the focused control handles
        // the key.
        window.PreviewKeyDown += (s, e) => { OnKeyDown(e); };
        window.PreviewKeyUp += (s, e) => { OnKeyUp(e); };
      }
    }

    /// <summary>
    ///   The actively used list of binding in memory.
    /// </summary>
    public ObservableCollection<KeyboardBinding> Bindings { get; set; } = new();

    #region Command Bindings

    public void OnKeyDown(KeyEventArgs e)
    {
      var spec = GetBinding(e);
      OnKeyBinding(spec, e);
    }

    public void OnKeyUp(KeyEventArgs e)
    {
      var spec = GetBinding(e);
      OnKeyBinding(spec, e);
    }

    private void OnKeyBinding(KeyboardBinding spec, KeyEventArgs e)
    {
      if (spec == null)
        return;

      // When a text box has focus don't fire bindings with
      // keys used for typing and navigation; with Control or Alt they are no typing
      var tb = Keyboard.FocusedElement as TextBox;
      if (tb != null && (spec._modifierKeys & (ModifierKeys.Control | ModifierKeys.Alt)) == ModifierKeys.None)
      {
        var key = e.Key;
        // These ranges rely on the Key enum being contiguous: D0 to D9, A to Z, and Left, Up,
        // Right, Down.
        if ((key >= Key.D0 && key <= Key.D9) ||
            (key >= Key.A && key <= Key.Z) ||
            (key >= Key.Left && key <= Key.Down) ||
            key == Key.Back ||
            key == Key.Return ||
            key == Key.Delete ||
            key == Key.OemComma ||
            key == Key.OemPeriod)
          return;
      }

      OnProcessBinding(spec);
    }

    /// <summary>
    ///   Needs to be overridden to handle implementation specific
    ///   Execution of the specific command that was fired by the binding
    /// </summary>
    /// <param name="binding">The binding that was fired.</param>
    public abstract void OnProcessBinding(KeyboardBinding binding);

    public KeyboardBinding GetBinding(KeyEventArgs e)
    {
      // The first match in collection order wins, so the earlier of two bindings with the same
      // keys shadows the later one.
      return Bindings.FirstOrDefault(c => c.MatchesEvent(e));
    }

    public void RemoveBinding(KeyboardBinding commandBinding)
    {
      // Matching is by reference, and this throws if the binding is not in the collection.
      var existing = Bindings.First(cb => cb == commandBinding);
      Bindings.Remove(existing);
    }

    public KeyboardBinding AddBinding(string command)
    {
      var keyboardBinding = new KeyboardBinding(this, command);
      Bindings.Add(keyboardBinding);
      return keyboardBinding;
    }

    internal void SaveBindings()
    {
      // The whole in-memory list is written, defaults included. On the next Start every saved
      // command then overrides its defaults.
      JsonSettingsProvider<List<KeyboardBinding>>.Serialize(Bindings.ToList(), _filename);
    }

    #endregion
  }

  /// <summary>
  ///   Binding class that's used to define Key specific bindings to commands
  /// </summary>
  [Serializable]
  public class KeyboardBinding
  {
    [NonSerialized] private KeyboardBindings _commandBindings;

    #region Constructors

    public KeyboardBinding()
    {
    }

    public KeyboardBinding(KeyboardBindings commandBindings, string command)
    {
      _commandBindings = commandBindings;
      Command = command;
    }

    public KeyboardBinding(KeyboardBindings commandBindings, string command, string keys)
    {
      _commandBindings = commandBindings;
      Command = command;
      Keys = keys;
    }

    public KeyboardBinding(KeyboardBindings commandBindings, string command, Key key, bool? isDown = null)
    {
      _commandBindings = commandBindings;
      Command = command;
      IsDown = isDown;

      SetKeys(0, key);
    }

    public KeyboardBinding(KeyboardBindings commandBindings, string command, ModifierKeys modifierKeys, Key key)
    {
      _commandBindings = commandBindings;
      Command = command;
      SetKeys(modifierKeys, key);
    }

    #endregion

    public bool? IsDown { get; set; }

    /// <summary>
    ///   The string version of the hotkey
    /// </summary>
    public string Keys { get; set; }

    /// <summary>
    ///   The command text
    /// </summary>
    public string Command { get; set; }

    /// <summary>
    ///   The actual key combination
    /// </summary>
    private Key _key;

    public ModifierKeys _modifierKeys;

    /// <summary>
    ///   Sets keys from ModifierKeys and Keys
    /// </summary>
    /// <param name="mod"></param>
    /// <param name="key"></param>
    internal string SetKeys(ModifierKeys mod, Key key)
    {
      if (key != Key.None)
      {
        var keyList = new List<string>();
        // Enum.GetValues returns the flags in value order, so modifiers are always written as Alt,
        // Control, Shift, Windows. For example, Control|Shift with S gives "Control + Shift + S".
        foreach (ModifierKeys modKey in Enum.GetValues(typeof(ModifierKeys)))
        {
          if (modKey == ModifierKeys.None)
            continue;
          if ((mod & modKey) != modKey)
            continue;
          keyList.Add(modKey.ToString());
        }

        keyList.Add(key.ToString());

        _modifierKeys = mod;
        _key = key;
        Keys = string.Join(" + ", keyList);
      }
      else
      {
        // Only the text is cleared. The previously set _key and _modifierKeys stay in place.
        Keys = null;
      }

      return Keys;
    }

    /// <summary>
    ///   Parses the Key string into modifier keys and separate keys
    /// </summary>
    public void Parse()
    {
      if (MessageFormatter.IsNull(Keys))
        return;

      // This splits the text written by SetKeys back into words, for example "Control + S" becomes
      // "Control" and "S". A word is tried as a modifier first, and only otherwise as a key.
      string[] words = Keys.Split(new[] { " ", "{", "}", "+", "||" }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string subKey in words)
      {
        ModifierKeys mod;
        bool isMod = Enum.TryParse(subKey, out mod);
        if (isMod)
        {
          // Modifiers are OR-ed into the current value, so parsing the same text twice gives the
          // same result.
          _modifierKeys |= mod;
          continue;
        }

        Key key;
        if (Enum.TryParse(subKey, out key))
        {
          // If several words parse as keys, the last one wins.
          _key = key;
        }
      }
    }

    /// <summary>
    ///   Determines whether a given key combination matches
    ///   this key binding
    /// </summary>
    /// <param name="e"></param>
    internal bool MatchesEvent(KeyEventArgs e)
    {
      var pressedKey = e.Key;
      // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so Alt
      // combinations would never match without this.
      if (pressedKey == Key.System)
        pressedKey = e.SystemKey;

      if (_key != pressedKey)
        return false;

      // check that modifiers are pressed
      if ((_modifierKeys & ModifierKeys.Shift) == ModifierKeys.Shift)
        if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
          return false;
      if ((_modifierKeys & ModifierKeys.Control) == ModifierKeys.Control)
        if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
          return false;
      if ((_modifierKeys & ModifierKeys.Alt) == ModifierKeys.Alt)
        if (!Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt))
          return false;
      if ((_modifierKeys & ModifierKeys.Windows) == ModifierKeys.Windows)
        if (!Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.RWin))
          return false;

      // make sure no modifier key is pressed that shouldn't be
      if ((_modifierKeys & ModifierKeys.Shift) != ModifierKeys.Shift)
        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
          return false;
      if ((_modifierKeys & ModifierKeys.Control) != ModifierKeys.Control)
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
          return false;
      if ((_modifierKeys & ModifierKeys.Alt) != ModifierKeys.Alt)
        if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
          return false;


      // check whether the hotkey is a down press / up press or any
      if (IsDown == null && e.IsUp)
        return false;
      if (IsDown == true && (e.IsUp || e.IsRepeat))
        return false;
      if (IsDown == false)
      {
        if (e.IsDown || e.IsRepeat)
          return false;
      }

      return true;
    }


    /// <summary>
    ///   Determines whether the key binding matches the
    ///   raw Key structure alone regardless of state.
    /// </summary>
    /// <param name="key"></param>
    public bool Matches(Key key)
    {
      if (_key == key)
        return true;

      return false;
    }

    /// <summary>
    ///   Returns a parsed Command Value if Command binding was set up as a
    ///   known editor command.
    /// </summary>
    public T GetCommand<T>() where T : struct
    {
      // This throws if Command is not a member name of T.
      return Enum.Parse<T>(Command);
    }
  }
}
