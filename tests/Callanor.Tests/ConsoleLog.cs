using System;
using System.IO;

namespace Callanor.Tests
{
    /// <summary>
    /// The stand-ins log to the console; tests read what an action logged.
    /// </summary>
    public static class ConsoleLog
    {
        public static string Capture(Action action)
        {
            TextWriter oldOut = Console.Out;
            TextWriter oldError = Console.Error;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            Console.SetError(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }

            return writer.ToString();
        }
    }
}
