using System;

namespace tortevio
{

    class Program
    {
        static void Main(string[] args)
        {
            var line = Console.ReadLine();
            Console.WriteLine(line);
            // Null, non-numeric or out-of-range text is reported after the echo, and the exit code is 1.
            if (!Int32.TryParse(line, out var number))
            {
                Console.Error.WriteLine("Not a 32-bit integer: " + line);
                Environment.ExitCode = 1;
                return;
            }
            Console.WriteLine(number);
        }
    }
}
