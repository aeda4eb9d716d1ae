namespace NordaLin.Model
{
    using Briririx.DevControl.Common.Network;

    /// <summary>
    /// Parses replies in the device-server format rather than the central-server one.
    /// </summary>
    internal class DevSdcClient : SdcClient
    {
        public DevSdcClient(ITcpClientHigh tcp, ISdcMsgReader msgReader, Settings settings)
            : base(tcp, msgReader, settings)
        {
        }

        protected override ServerResponse GetResponse(byte[] body)
        {
            return MessageBin.GetDevServerResponse(body);
        }
    }
}
