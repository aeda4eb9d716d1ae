namespace NordaLin.Model
{
    using Briririx.DevControl.Common.Network;

    /// <inheritdoc />
    internal class CntSdcClient : SdcClient
    {
        public CntSdcClient(ITcpClientHigh tcp, ISdcMsgReader msgReader, Settings settings)
            : base(tcp, msgReader, settings)
        {
        }

        protected override ServerResponse GetResponse(byte[] body)
        {
            return MessageBin.GetCntServerResponse(body);
        }
    }
}
