namespace InterfacePlatineTerminal
{
    public interface ICommandSender
    {
        uint ModuleAddress { get; }

        /// <summary>
        /// The flag defaults to true, selecting the Obdario framing unless a caller passes false.
        /// </summary>
        void Send(byte[] payload, bool isObdarioProtocol = true);

        /// <summary>
        /// Opens a new connection from the window's settings; the caller owns it.
        /// </summary>
        OBRELIA.Obdario.CrashRemote.IoControllerConnection GetConfiguredConnection();
    }
}
