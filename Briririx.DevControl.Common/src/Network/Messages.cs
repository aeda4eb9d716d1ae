namespace Briririx.DevControl.Common.Network
{
    public class AuthInfo
    {
        public string DevNum { get; set; }
        public string DevPass { get; set; }
    }

    public static class AuthInfoFactory
    {
        public static AuthInfo Create(string devNum, string devPass)
        {
            return new AuthInfo {DevNum = devNum, DevPass = devPass};
        }
    }

    public abstract class ServerResponse
    {
    }

    public class CntServerResponse : ServerResponse
    {
        public CntResponseStatus Status { get; set; }

        public bool IsOk()
        {
            return Status == CntResponseStatus.Ok;
        }

        public override string ToString()
        {
            return $"Status={Status}";
        }
    }

    public class DevServerResponse : ServerResponse
    {
        public DevResponseStatus Status { get; set; }
    }

    public class ConsoleCmd
    {
        public ConsoleCmd(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class ConsoleCmdResponse
    {
        public string Text { get; set; }
        public string CurrentDir { get; set; }
    }
}
