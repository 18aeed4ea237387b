/*
 * Plain mutable value type grouping a version string, 32-bit address and status byte.
 */
namespace OBRELIA.Obdario.Hybrid
{
    public struct AccGetStatusResponse
    {
        public string Version { get; set; }
        public uint ModuleAddress { get; set; }
        public byte EkStatus { get; set; }
    }
}
