/*
 * Channel options as byte bits that combine by OR, e.g. Active | AddToSum = 0x05.
 */
using System;

namespace OBRELIA.Obdario.CrashRemote
{
    [Flags]
    public enum ChannelFlags : byte
    {
        Active = 0x01,
        MaxTeach = 0x02,
        AddToSum = 0x04,
        AndMic = 0x08,
        AndVib = 0x10,
        ForMaxTeach = 0x20,
    }
}
