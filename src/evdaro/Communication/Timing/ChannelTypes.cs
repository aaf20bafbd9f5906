/*
 * Classifies a timing channel entry, with explicit values 0 to 7 in declaration order.
 */
using System;


namespace evdaro.Communication.Timing
{
    public enum ChannelTypes
    {
        Regular = 0,
        Duplicated = 1,
        Deleted = 2,
        Manually = 3,
        Memory = 4,
        Blocked = 5,
        Flanke = 6,
        Totzeit = 7
    }
}
