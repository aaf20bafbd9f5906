using System;

namespace evdaro.Communication.Display
{
    /// <summary>
    /// Communication settings of a display board; each board's settings hide GetDefaultSettings
    /// with their own preset.
    /// </summary>
    [Serializable]
    public class DisplaySettings : CommunicationSettings
    {
        public static DisplaySettings GetDefaultSettings()
        {
            return new DisplaySettings();
        }
    }
}
