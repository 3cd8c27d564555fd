using System;

namespace tortevio
{

    class Program
    {
        static void Main(string[] args)
        {
            var m = Console.ReadLine();
            Console.WriteLine(m);
            // Null, non-numeric or out-of-range text is reported after the echo, and the exit code is 1.
            if (!Int32.TryParse(m, out var i))
            {
                Console.Error.WriteLine("Not a 32-bit integer: " + m);
                Environment.ExitCode = 1;
                return;
            }
            Console.WriteLine(i);
        }
    }
}
