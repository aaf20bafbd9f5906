using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace evdaro.Settings
{
    /// <summary>
    /// Persists setting options in JSON Format.
    /// </summary>
    [Serializable]
    public class JsonSettingsProvider<T>
        where T : new()
    {
        /// <summary>
        /// Null until a filename is passed to the constructor or a Load call; the save methods
        /// write to whatever path is here.
        /// </summary>
        string _filename;
        JsonSerializerOptions _options;
        T _initialValue;
        Action<string> _preJsonFix;

        /// <summary>
        /// Event is fired when <see cref="SerializeAsync()"/> or <see cref="Serialize()"/> is called
        /// </summary>
        public event EventHandler<SettingsChangedEventArgs<T>> SettingsSerialized;
        public T Value { get; set; }
        public Exception ExceptionOnLoading { get; private set; }
        public Exception ExceptionOnSerializing { get; private set; }

        /// <summary>
        /// Create new Serialization Provide with the specified Options
        /// </summary>
        /// <param name="converters">For custom Typeconverters</param>
        /// <param name="preJsonFix">If a json exception is thrown when loading or deserializing the json objects</param>
        public JsonSettingsProvider(List<JsonConverter> converters = null, Action<string> preJsonFix = null, string filename = null)
        {
            _filename = filename;

            // Enums are written as their names. Extra converters are appended after these two.
            _options = new JsonSerializerOptions
            {
                WriteIndented = true,
                Converters = { new JsonStringEnumConverter(), new TimeSpanJsonConverter() }
            };

            // System.Text.Json uses the first converter whose CanConvert matches, so the built-in
            // enum and TimeSpan converters win over added ones for those types.
            converters?.ForEach(AddConverter);
            _preJsonFix = preJsonFix;
        }

        private void AddConverter(JsonConverter converter) => _options.Converters.Add(converter);

        /// <summary>
        /// Load the object json asynchronously. If it doesn't exist create
        /// a new object.
        /// </summary>
        public async Task<JsonSettingsProvider<T>> LoadAsync(string filename)
        {
            _filename = filename;
            try
            {
                if (!File.Exists(filename))
                    Value = new T();
                else
                {
                    var json = File.ReadAllText(filename);
                    Value = JsonSerializer.Deserialize<T>(json, _options) ?? new T();
                }
                ExceptionOnLoading = null;
            }
            catch (Exception ex)
            {
                // Any load failure, not only a JSON error, runs the fix hook once. It is cleared
                // before the retry, so a second failure falls through to defaults instead of
                // recursing again.
                if (_preJsonFix != null)
                {
                    _preJsonFix(filename);
                    _preJsonFix = null;
                    return await LoadAsync(filename);
                }

                // Load never throws. The error is kept here and Value falls back to a new T().
                ExceptionOnLoading = ex;
                Value = new T();
            }

            // Runs on both success and fallback, so the next save event reports this state as
            // OldValue.
            SetInitialValue();
            return this;
        }

        /// <summary>
        /// Load the object json. If it doesn't exist create a new object.
        /// </summary>
        public JsonSettingsProvider<T> Load(string filename)
        {
            // Same rules as LoadAsync, with a synchronous retry.
            _filename = filename;
            try
            {
                if (!File.Exists(filename))
                    Value = new T();
                else
                {
                    var json = File.ReadAllText(filename);
                    Value = JsonSerializer.Deserialize<T>(json, _options) ?? new T();
                }
                ExceptionOnLoading = null;
            }
            catch (Exception ex)
            {
                if (_preJsonFix != null)
                {
                    _preJsonFix(filename);
                    _preJsonFix = null;
                    return Load(filename);
                }

                ExceptionOnLoading = ex;
                Value = new T();
            }

            SetInitialValue();
            return this;
        }

        void SetInitialValue() => _initialValue = ObjectComparison.DeepClone(Value);

        /// <summary>
        /// Save object to the json file. Firstly a temporary file is created and if no exception is thrown
        /// the original file is overwritten.
        /// </summary>
        public async Task SerializeAsync()
        {
            string tempFile = null;
            try
            {
                // A fresh temp file is created on every save, and deleted after it.
                tempFile = Path.GetTempFileName();

                using (var stream = new FileStream(tempFile, FileMode.Create))
                    await JsonSerializer.SerializeAsync(stream, Value, _options);

                // The target is only overwritten after the temp stream has been written and
                // closed. If serialization throws, the existing file stays as it was.
                File.Copy(tempFile, _filename, true);
                ExceptionOnSerializing = null;
            }
            catch (Exception ex)
            {
                ExceptionOnSerializing = ex;
            }
            finally
            {
                if (tempFile != null) File.Delete(tempFile);
            }

            // Fires even when the save failed, so listeners must check ExceptionOnSerializing. The
            // snapshot is taken afterwards, so OldValue is still the previous state.
            OnSettingsSerialized();
            SetInitialValue();
        }

        /// <summary>
        /// Save object to the json file. Firstly a temporary file is created and if no exception is thrown
        /// the original file is overwritten.
        /// </summary>
        public void Serialize()
        {
            string tempFile = null;
            try
            {
                tempFile = Path.GetTempFileName();

                // The writer is disposed before the stream, which flushes buffered JSON into the
                // file before the copy. It indents as the async save does.
                using (var stream = new FileStream(tempFile, FileMode.Create))
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = _options.WriteIndented }))
                    JsonSerializer.Serialize(writer, Value, _options);

                File.Copy(tempFile, _filename, true);
                ExceptionOnSerializing = null;
            }
            catch (Exception ex)
            {
                ExceptionOnSerializing = ex;
            }
            finally
            {
                if (tempFile != null) File.Delete(tempFile);
            }

            OnSettingsSerialized();
            SetInitialValue();
        }

        /// <summary>
        /// Public so callers can raise it with a tag. OldValue is the last loaded or saved
        /// snapshot.
        /// </summary>
        public void OnSettingsSerialized(object tag = null) =>
               SettingsSerialized?.Invoke(this, new SettingsChangedEventArgs<T>() { OldValue = _initialValue, NewValue = Value, Tag = tag, });

        /// <summary>
        /// Uses only the default converters and no fix hook. A save error stays on the discarded
        /// provider and is not returned.
        /// </summary>
        public static void Serialize(T value, string filename)
        {
            var prov = new JsonSettingsProvider<T>()
            {
                _filename = filename,
                Value = value
            };

            prov.Serialize();
        }

        /// <summary>
        /// A missing or unreadable file yields a new T() rather than an exception.
        /// </summary>
        public static T Deserialize(string filename)
        {
            var prov = new JsonSettingsProvider<T>();
            prov.Load(filename);
            return prov.Value;
        }
    }
}
