// The device's console: `dotnet run --project stubs/Device -- [--data DIR] [--installed PACKAGE]` prints
// the screen, then reads one command a line, printing the screen after each (a stand-in for a phone).
using System;
using System.Collections.Generic;
using System.IO;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Path.GetTempPath(), "docxresumecreator-device");
            var installed = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
                else if (args[i] == "--installed")
                {
                    installed.Add(args[i + 1]);
                }
            }
            using (var phone = Phone.Start(data, installed.ToArray()))
            {
                Console.Write(phone.Screen);
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    Console.WriteLine("> " + line);
                    Console.Write(phone.Run(line));
                }
            }
            return 0;
        }
    }
}
