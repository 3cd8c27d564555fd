using System;

namespace tortevio
{

    class Program
    {
        static void Main(string[] args)
        {
            var m = Console.ReadLine();
            Console.WriteLine(m);
            // Throws on null, non-numeric or out-of-range text, after the echo has printed.
            var i = Int32.Parse(m);
            Console.WriteLine(i);
        }
    }
}
