/*
 * A value type that bundles three long duration thresholds with a maintenance state, and can print
 * them as one line.
 */
namespace OBRELIA.Obdario.Hybrid
{
    public struct MaintenanceTimerDurationConfig
    {
        public long WarningDuration { get; set; }
        public long AlarmDuration { get; set; }
        public long DueDuration { get; set; }
        public MaintenanceTimerState State { get; set; }

        public override string ToString()
        {
            // With values 10, 20 and 30, this prints "Warning: 10, Alarm: 20, Due: 30, State: "
            // followed by the state's own text.
            return string.Format("Warning: {0}, Alarm: {1}, Due: {2}, State: {3}", WarningDuration, AlarmDuration, DueDuration, State.ToString());
        }

    }
}
