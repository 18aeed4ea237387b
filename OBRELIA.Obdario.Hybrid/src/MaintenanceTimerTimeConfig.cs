/*
 * A value type that pairs optional warning, alarm and due times with a maintenance state.
 */
using System;

namespace OBRELIA.Obdario.Hybrid
{
    public struct MaintenanceTimerTimeConfig
    {
        public DateTime? WarningTime { get; set; }
        public DateTime? AlarmTime { get; set; }
        public DateTime? DueTime { get; set; }
        public MaintenanceTimerState State { get; set; }
    }
}
