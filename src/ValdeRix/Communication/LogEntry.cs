/*
 * Holds one log message as text, given at construction and readable or replaceable through the
 * Message property.
 */
using evdaro.Wpf;

namespace ValdeRix.Communication
{
    public class LogEntry : NotifyPropertyChanged
    {
        private string? message;

        public string? Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }
        /// <summary>
        /// Stores the given text unchanged as the entry's message.
        /// </summary>
        public LogEntry(string log)
        {
            Message = log;
        }
    }
}
