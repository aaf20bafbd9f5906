/*
 * Serializable holder that pairs a value with a type name given as text.
 */
using System;

namespace evdaro.Communication
{
    [Serializable]
    public class JsonSerializationContainer
    {
        /// <summary>
        /// The value itself.
        /// </summary>
        public object Value { get; set; }

        public string Type { get; set; }
    }
}
