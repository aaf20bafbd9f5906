using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;

/// <summary>
/// Class for synchronous and asnychronous deserialization or
/// serialization json files. All exceptions
/// are catched.
/// </summary>
public class NewtonsoftSettingsProvider<T>
    where T : new()
{
    /// <summary>
    /// Null until LoadAsync runs. Saving before then fails, and the error lands in
    /// ExceptionOnSaving.
    /// </summary>
    private string _filename;
    private JsonSerializerSettings _options;

    /// <summary>
    /// Only LoadAsync replaces it, so callers change the loaded object in place before saving.
    /// </summary>
    public T Value { get; private set; }
    public Exception ExceptionOnLoading { get; private set; }
    public Exception ExceptionOnSaving { get; private set; }

    public NewtonsoftSettingsProvider()
    {
        // With Auto, a $type field is written wherever the runtime type differs from the declared
        // type and is honoured on reading for types of T's assembly and of this library, so
        // derived types round-trip.
        _options = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new KnownTypesBinder(typeof(T).Assembly, typeof(NewtonsoftSettingsProvider<>).Assembly),
            Converters = new System.Collections.Generic.List<JsonConverter>(),
        };
    }

    /// <summary>
    /// Loads the <see cref="Value"/> from json file at the specified filepath.
    /// Value will be constructed via parameterless constructor if errors are
    /// thrown.
    /// </summary>
    public async Task<NewtonsoftSettingsProvider<T>> LoadAsync(string filename)
    {
        this._filename = filename;
        try
        {
            if (!File.Exists(filename))
                this.Value = new T();
            else
            {
                using (var reader = new StreamReader(filename))
                {
                    var json = await reader.ReadToEndAsync();
                    this.Value = JsonConvert.DeserializeObject<T>(json, _options) ?? new T();
                }
            }
            this.ExceptionOnLoading = null;
        }
        catch (Exception ex)
        {
            // There is no fix hook here. Any failure, including malformed JSON, leaves defaults.
            this.ExceptionOnLoading = ex;
            this.Value = new T();
        }
        return this;
    }

    /// <summary>
    /// Saves the <see cref="Value"/> to the json file, overwriting the old file.
    /// The memory consumption is very high for huge objects. Errors are catched
    /// and stored inside the property <see cref="ExceptionOnSaving"/>.
    /// </summary>
    public async Task SaveAsync()
    {
        try
        {
            // The JSON string is built before opening with append false truncates the existing
            // file. No event is raised and no snapshot is kept.
            var json = JsonConvert.SerializeObject(Value, _options);
            using (var writer = new StreamWriter(_filename, false))
            {
                await writer.WriteAsync(json);
            }
            this.ExceptionOnSaving = null;
        }
        catch (Exception ex)
        {
            this.ExceptionOnSaving = ex;
        }
    }

    /// <summary>
    /// Saves the <see cref="Value"/> to the json file synchronously. Errors are catched
    /// and stored inside the property <see cref="ExceptionOnSaving"/>.
    /// </summary>
    public void Save()
    {
        try
        {
            var json = JsonConvert.SerializeObject(Value, _options);
            using (var writer = new StreamWriter(_filename, false))
            {
                writer.Write(json);
            }
            this.ExceptionOnSaving = null;
        }
        catch (Exception ex)
        {
            this.ExceptionOnSaving = ex;
        }
    }
}
