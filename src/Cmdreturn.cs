/*
 * Holds the captured output text and exit code from one child-process run.
 */
namespace ConsoleApp
{
    class Cmdreturn
    {
        public string OutputString;
        public int ExitCode;
        public Cmdreturn(string str, int code)
        {
            OutputString = str;
            ExitCode = code;
        }
    }
}
