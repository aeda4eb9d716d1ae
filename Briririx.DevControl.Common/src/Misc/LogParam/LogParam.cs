/*
 * Two public string constants, each equal to its own name.
 */
namespace Briririx.DevControl.Common.Misc.LogParam
{
    public class LogParam
    {
        public const string ConsoleCmd = "ConsoleCmd";
        public const string ConsoleCmdResponse = "ConsoleCmdResponse";
    }
}
