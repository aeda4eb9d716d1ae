namespace NordaLin.Model
{
    using Briririx.DevControl.Common.Network;

    /// <inheritdoc />
    internal class CntSdcClient : SdcClient
    {
        public CntSdcClient(ITcpClientHigh tcp, ISdcMsgReader msgReader, Settings ss)
            : base(tcp, msgReader, ss)
        {
        }

        protected override ServerResponse GetResponse(byte[] body)
        {
            return MessageBin.GetCntServerResponse(body);
        }
    }
}
