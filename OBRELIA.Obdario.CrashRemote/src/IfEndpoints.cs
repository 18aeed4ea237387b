/*
 * Target codes for IF pass-through commands, sent as their first data byte.
 */
namespace OBRELIA.Obdario.CrashRemote
{
    public enum IfEndpoints : byte
    {
        Ext = 0x00, // Bluetooth
        MCWlan = 0x01,
        Cs3 = 0x02
    }

}
