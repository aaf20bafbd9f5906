/*
 * Keeps a connection to a remote timing service. The constructor makes sure a unique id exists and
 * starts an endless background loop that calls ConnectAsync and then waits. Every request goes
 * through CreateHttpClient, which adds the API key and unique id headers. Results land in Logs,
 * newest first. Logs holds both LogEntry items from AddLogMessage and RunsApiCall items from
 * UploadRuntime, so it is typed as object.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows;
using evdaro.Competition;
using evdaro.Communication.Networking;
using evdaro.Wpf;
using ValdeRix.Localization;

namespace ValdeRix.Communication;

public class LanraNiaApi : NotifyPropertyChanged
{
    private App app;
    private ConnectResponseDto connectDto;

    public ConnectResponseDto ConnectDto
    {
        get => connectDto;
        set
        {
            connectDto = value;
            OnPropertyChanged(nameof(ConnectDto));
        }
    }

    private readonly LanraNiaApiSettings settings;

    public LanraNiaApiSettings Settings => settings;
    private ObservableCollection<object> logs = new ObservableCollection<object>();

    public LanraNiaApi()
    {
        app = Application.Current as App;

        // Settings is the live object from the application settings, so an id generated below is
        // written back into it.
        settings = app.Settings.Value.LanraNia;
        if (Settings.UniqueId.IsNull())
        {
            Settings.UniqueId = Guid.NewGuid().ToString();
        }
        Task.Run(async () =>
        {
            try
            {
                // An exception escaping ConnectAsync or the delay ends this loop, and no further
                // connects run.
                while (true)
                {
                    await ConnectAsync();
                    // Waits at least 60 seconds between connects: a 30 second setting becomes 60
                    // seconds, while the 5 minute default is used as is.
                    await Task.Delay(Settings.RefreshRunInterval.TotalSeconds < 60d ? TimeSpan.FromSeconds(60d) : Settings.RefreshRunInterval);
                }
            }
            catch (Exception)
            {
            }
        });
    }

    public ObservableCollection<object> Logs
    {
        get => logs;
        set => logs = value;
    }

    public async Task ConnectAsync()
    {
        // Cleared first so that ConnectDto is null after any failed or skipped attempt and only
        // holds data from the latest successful connect.
        ConnectDto = null;
        if (Settings.UniqueId.IsNull())
        {
            AddLogMessage(Strings.NoUniqueIdSet);
            return;
        }
        if (Settings.ApiKey.IsNull())
        {
            AddLogMessage(Strings.NoApiKeySet);
            return;
        }

        try
        {
            using var client = CreateHttpClient();

            var response = await client.GetAsync($"connect");
            if (response.IsSuccessStatusCode)
            {
                var responseDto = await response.GetResponseFromJson<ResponseWithDataDto<ConnectResponseDto>>();
                if (responseDto.IsSuccess)
                    ConnectDto = responseDto.Data;
                else
                    AddLogMessage(responseDto.Message);
            }
            else
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    AddLogMessage(Strings.Unauthorized);
                }
                else
                {
                    AddLogMessage(string.Format(Strings.ErrorDownloading, response.StatusCode.ToString()));
                }
            }
        }
        catch (Exception e)
        {
            AddLogMessage(string.Format(Strings.ErrorDownloading, e.Message));
        }
    }

    internal void AddLogMessage(string message)
    {
        // Invoke runs the insert on the dispatcher thread, since this is called from the
        // background loop and Logs is an observable collection whose change events belong on that
        // thread.
        app.Dispatcher.Invoke(() =>
        {
            LogEntry entry = new LogEntry(message);
            this.Logs.Insert(0, entry);
        });
    }

    internal HttpClient CreateHttpClient()
    {
        // A new client is built for each request and disposed by the caller's using; relative
        // paths such as connect resolve against BaseUrl.
        return new HttpClient(new HttpClientHandler())
        {
            BaseAddress = new Uri(Settings.BaseUrl),
            DefaultRequestHeaders =
            {
                { "apikey", this.Settings.ApiKey },
                { "uniqueid", this.Settings.UniqueId }
            }
        };
    }

    internal void UploadRuntime(RuntimeDto runtime)
    {

        // Inserts without the dispatcher, so callers must already be on the UI thread, as Timing's
        // handler is; the upload is not awaited and reports progress through the call's Status.
        var apiCall = new RunsApiCall(this, runtime);
        this.Logs.Insert(0, apiCall);
        _ = apiCall.UploadAsync();
    }
}

[Serializable]
public class LanraNiaApiSettings : NotifyPropertyChanged
{
    private string _apiKey;
    public string ApiKey
    {
        get => _apiKey;
        set
        {
            _apiKey = value;
            OnPropertyChanged(nameof(ApiKey));
        }
    }

    private string _uniqueId;
    [Browsable(false)]
    public string UniqueId
    {
        get => _uniqueId;
        set
        {
            _uniqueId = value;
            OnPropertyChanged(nameof(UniqueId));
        }
    }

    public string BaseUrl { get; set; } = "https://mydnapi.azurewebsites.net/api/v2/";
    public TimeSpan RefreshRunInterval { get; set; } = TimeSpan.FromMinutes(5);
}
