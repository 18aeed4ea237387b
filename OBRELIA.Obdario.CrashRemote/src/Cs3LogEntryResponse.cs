using System;

namespace OBRELIA.Obdario.CrashRemote
{
    /// <summary>
    /// One CS-III logbook entry as read by ReadLog.
    /// </summary>
    public class Cs3LogEntryResponse
    {
        /// <summary>
        /// True while the module has more entries to send (N above 0).
        /// </summary>
        public bool HasNext { get; set; }

        public DateTime? Date { get; set; }

        /// <summary>
        /// The whole reply with all of the entry's fields.
        /// </summary>
        public string Text { get; set; }
    }
}
