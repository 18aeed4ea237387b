/*
 * Controllers a serial connection can switch to; SelectController resets for McIo, otherwise waits
 * for the controller's ID line, and only Hybrid or McIo leave echo expected.
 */
using System.ComponentModel;

namespace OBRELIA.Obdario.CrashRemote
{
    public enum SelectableController
    {
        [Description("Hybrid")]
        Hybrid = 0,

        [Description("MC-IO")]
        McIo = 1,

        [Description("CS-III")]
        Cs3 = 2,

        [Description("wlan")]
        Wlan = 3,

        [Description("MC-WLAN-S0")]
        McWlanS0 = 4,

        [Description("bluetooth")]
        Bluetooth = 5,

        [Description("WLAN-S1")]
        WlanS1 = 6,
    }
}
