namespace evdaro.DataTypes
{
    internal static class ByteArrayExtensions
    {
        /// <summary>
        /// The start of every occurrence of pattern, in order; a match is not searched again for
        /// the next one, so "\r\n" in "a\r\nb\r\n" gives 1 and 4.
        /// </summary>
        public static List<int> IndexOfAll(this byte[] source, byte[] pattern)
        {
            var positions = new List<int>();
            if (pattern.Length == 0)
            {
                return positions;
            }

            for (var i = 0; i <= source.Length - pattern.Length; i++)
            {
                if (source.AsSpan(i, pattern.Length).SequenceEqual(pattern))
                {
                    positions.Add(i);
                    i += pattern.Length - 1;
                }
            }

            return positions;
        }
    }
}
