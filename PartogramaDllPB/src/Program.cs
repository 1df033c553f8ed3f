/*
 * Prints the value fn_encripta_senha on velvibex.n_assembly returns for the first two command-line
 * arguments, both uppercased.
 */
using System;

namespace PartogramaDllPB
{
    class Program
    {
        static void Main(string[] args)
        {
            // With fewer than two arguments, indexing args throws IndexOutOfRangeException.
            Console.WriteLine(cryp(args[0], args[1]));
        }

        public static string cryp(string us, string pass)
        {
            // ToUpper uses the current culture, so the same input can be uppercased differently on
            // other machines.
            return new velvibex.n_assembly().fn_encripta_senha(us.ToUpper(), pass.ToUpper());
        }
    }
}
