namespace NordaLin.Model
{
    using Briririx.DevControl.Common.Network;

    /// <inheritdoc />
    internal class VncClient : SdcClientBase, IVncClient
    {
        public VncClient(ITcpClientHigh tcp, ISdcMsgReader msgReader) : base(tcp, msgReader)
        {
        }
    }
}
