using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace tortevio.Tests
{
    // One class, so the tests never redirect Console at the same time.
    public class ProgramTests
    {
        readonly StringWriter output = new StringWriter();
        readonly StringWriter error = new StringWriter();

        void RunMain(string input)
        {
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            Console.SetError(error);
            typeof(tortevio.lib.index).Assembly.EntryPoint
                .Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { new string[0] }, null);
        }

        [Fact]
        public void NumberIsEchoedThenWrittenAsInteger()
        {
            RunMain("42\n");
            Assert.Equal("42" + Environment.NewLine + "42" + Environment.NewLine, output.ToString());
        }

        [Fact]
        public void TextThatIsNoNumberIsEchoedThenReportedWithExitCode1()
        {
            RunMain("abc\n");
            var exitCode = Environment.ExitCode;
            Environment.ExitCode = 0;
            Assert.Equal("abc" + Environment.NewLine, output.ToString());
            Assert.Equal("Not a 32-bit integer: abc" + Environment.NewLine, error.ToString());
            Assert.Equal(1, exitCode);
        }
    }
}
