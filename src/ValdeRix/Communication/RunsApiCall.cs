/*
 * Tracks one runtime upload so it can sit in the log list and show its progress. The constructor
 * formats bib and time once into a TimeDto. UploadAsync then posts the time as form data to the
 * times path and moves Status from Transmitting to Finished or Failed. Message holds the reason
 * for most failures.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Windows;
using evdaro.Communication.Networking;
using evdaro.Wpf;
using ValdeRix.Localization;

namespace ValdeRix.Communication
{
    public class RunsApiCall:NotifyPropertyChanged
    {
        private readonly LanraNiaApi api;
        private ApiCallStatus status;
        private string message;
        private ResponseDto response;
        private TimeSpan duration;
        private TimeDto time;

        public ApiCallStatus Status
        {
            get => status;
            // Raising the four derived flags as well keeps bindings on IsWaiting, IsTransmitting,
            // HasFinished and HasFailed in step, since they have no setters of their own.
            set
            {
                status = value;
                OnPropertyChanged(nameof(Status));
                OnPropertyChanged(nameof(IsWaiting));
                OnPropertyChanged(nameof(HasFinished));
                OnPropertyChanged(nameof(HasFailed));
                OnPropertyChanged(nameof(IsTransmitting));
            }
        }

        public string Message
        {
            get => message;
            set
            {
                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Set only when the server replied with a success status code and a parsed body; stays
        /// null after HTTP errors and exceptions.
        /// </summary>
        public ResponseDto Response
        {
            get => response;
            set => response = value;
        }
        public TimeSpan Duration
        {
            get => duration;
            set => duration = value;
        }
        public TimeDto Time
        {
            get => time;
            set => time = value;
        }

        public RunsApiCall(LanraNiaApi api, RuntimeDto dto)
        {
            this.api = api;
            // The time string uses the precision from the application's timing client settings at
            // construction, so later precision changes do not alter it.
            Time = new TimeDto { Bib = dto.Bib.ToString(), Time = dto.Runtime.ToRuntimeString((Application.Current as App).TimingClient.Settings.Precision) };
        }

        public bool IsWaiting => Status == ApiCallStatus.Waiting;
        public bool IsTransmitting => Status == ApiCallStatus.Transmitting;
        public bool HasFinished => Status == ApiCallStatus.Finished;
        public bool HasFailed => Status == ApiCallStatus.Failed;

        public async Task UploadAsync()
        {
            try
            {
                Status = ApiCallStatus.Transmitting;
                using var client = api.CreateHttpClient();

                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "time",Time.Time}
                });

                var response = await client.PostAsync($"times", content);

                if (response.IsSuccessStatusCode)
                {
                    var responseDto = await response.GetResponseFromJson<ResponseDto>();
                    Response = responseDto;
                    if (responseDto.IsSuccess)
                    {
                        Status = ApiCallStatus.Finished;
                    }
                    else
                    {
                        Message = responseDto.Message;
                        Status = ApiCallStatus.Failed;
                    }
                }
                else
                {
                    // A 401 gets the localized unauthorized text; any other status code is
                    // formatted into the download error text, for example NotFound.
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        Message = Strings.Unauthorized;
                    }
                    else
                    {
                        Message = string.Format(Strings.ErrorDownloading, response.StatusCode.ToString());
                    }
                    Status = ApiCallStatus.Failed;
                }
            }
            catch (Exception e)
            {
                // Exceptions go to the shared api log rather than Message, so the row shows Failed
                // while the reason appears as a separate log entry.
                api.AddLogMessage(string.Format(Strings.ErrorDownloading, e.Message));
                Status = ApiCallStatus.Failed;
            }
        }

    }

}
