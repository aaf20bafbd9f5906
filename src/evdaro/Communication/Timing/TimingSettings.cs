/*
 * Base for all timing settings. A static constructor collects, once, every concrete subclass in
 * the executing assembly, sorted by namespace and then by name. CreateTimingSettings builds a
 * chosen type through its public static GetDefaultSettings, or otherwise through its parameterless
 * constructor. Display names come from localized resources keyed by the type name with
 * "TimingSettings" removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace evdaro.Communication.Timing
{
    /// <summary>
    /// Serializable base class for timing settings, defines what kind of timing 
    /// decoders evdaRo.Communication.Timing supports.
    /// </summary>
    [Serializable]
    public abstract class TimingSettings : CommunicationSettings
    {
        static List<Type> _timingSettingsTypes;

        public string DisplayName
        {
            get
            {
                // For RaceresultDecoderTimingSettings the resource key is "RaceresultDecoder".
                return ResourceExtensions.GetFormattedString(Localization.Localization.ResourceManager, GetType().Name.Replace("TimingSettings", ""), Array.Empty<object>());
            }
        }


        static TimingSettings()
        {
            // Find all Timings Implentations List
            var type = typeof(TimingSettings);           

            try
            {
                _timingSettingsTypes = Assembly.GetExecutingAssembly().GetTypes().ToList(); // Auf start ausführen
            }
            catch (ReflectionTypeLoadException ex)
            {
                // If some types fail to load, the types that did load are still scanned.
                _timingSettingsTypes = ex.Types.Where(t => t != null).ToList();
            }

            _timingSettingsTypes = _timingSettingsTypes.Where(p => !p.IsAbstract && type.IsAssignableFrom(p)).OrderBy(o => o.Namespace).ThenBy(o => o.Name).ToList();
           
        }

        public static List<Type> AllTimingSettingsTypes
        {
            get
            {
                return _timingSettingsTypes;
            }
        }

        public TimingSettings()
            : base()
        {

        }

        public override string ToString()
        {
            return ResourceExtensions.GetFormattedString(Localization.Localization.ResourceManager, GetType().Name.Replace("TimingSettings", ""), Array.Empty<object>()) + " @ " + base.ToString();
        }

        public static TimingSettings CreateTimingSettings(Type timingType)
        {
            MethodInfo mi = timingType.GetMethod("GetDefaultSettings", BindingFlags.Public | BindingFlags.Static);
            if (mi != null)
            {
                // GetDefaultSettings is invoked with no instance and no arguments, so it must be
                // static and parameterless.
                return (TimingSettings)mi.Invoke(null, null);
            }
            else
            {
                // Types without GetDefaultSettings need a public parameterless constructor.
                return (TimingSettings)Activator.CreateInstance(timingType);
            }
        }
    }
}
