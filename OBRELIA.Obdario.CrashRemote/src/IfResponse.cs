namespace OBRELIA.Obdario.CrashRemote
{
    /// <summary>
    /// Interface Status (IfStat) is appended to the first response (ack/nak) of a request as well as any detached responses send by
    /// the controller or periferia.
    /// </summary>
    public enum IfResponse : byte
    {
        /// <summary>
        /// Only Ack is named. Any other byte counts as a negative ack.
        /// </summary>
        Ack = 0,
    }
}
