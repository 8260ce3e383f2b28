// Stand-in for the phone: starts the app as Android does, prints its screen after each step and
// reads the user's touches as typed lines from standard input ("help" lists them). The app's
// files stay in PHONE_FOLDER (a folder under the temporary folder by default).
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            var folder = Environment.GetEnvironmentVariable("PHONE_FOLDER") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "eldedex-phone");
            var phone = new Screen(folder);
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
                    Console.WriteLine("!! " + (e.InnerException ?? e).Message);
                }
            }
            phone.Stop();
        }
    }
}
