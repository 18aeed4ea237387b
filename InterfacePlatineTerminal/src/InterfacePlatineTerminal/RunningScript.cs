/*
 * Names the steps a script run can be in, with Idle meaning no script runs.
 */
namespace InterfacePlatineTerminal
{
    public enum RunningScript
    {
        Idle,
        ReadModuleAddressBeforeRead,
        ReadProfile,
        ReadClockBeforeRead,
        WriteAll1,
        WriteAll2,
        TeachOff,
        WaitingForResponse,
        ReadLog
    }
}
