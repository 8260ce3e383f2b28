// Stand-in for the phone: starts the app as Android does, prints its screen after each step and
// reads the user's touches as typed lines from standard input ("help" lists them).
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new Screen();
            Console.WriteLine(phone.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0)
                    continue;
                Console.WriteLine("> " + line);
                try
                {
                    Console.WriteLine(phone.Do(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("!! " + e.Message);
                }
            }
            phone.Stop();
        }
    }
}
