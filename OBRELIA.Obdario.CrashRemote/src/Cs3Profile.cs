namespace OBRELIA.Obdario.CrashRemote
{
    /// <summary>
    /// A profile as ReadProfil returns it.
    /// </summary>
    public class Cs3Profile
    {
        public string ModuleIdLine { get; set; }
        public string TeachText { get; set; }
        public Cs3Para1 Para1 { get; set; }
        public Cs3Para2 Para2 { get; set; }
    }
}
