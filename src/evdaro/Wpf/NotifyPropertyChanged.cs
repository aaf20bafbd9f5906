using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace evdaro.Wpf
{
    /// <summary>
    /// Plain INotifyPropertyChanged base; it derives from no WPF type.
    /// </summary>
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
