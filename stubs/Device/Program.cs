// Stand-in for the phone: the console device; launches the app, prints its screen and reads one command a line.
using System;
using System.IO;
using System.Reflection;

namespace DalvoZo.Device
{
    public static class Program
    {
        /// <param name="args">Optionally the path of the app's Android assembly (default: DalvoZo.Droid beside the device).</param>
        public static int Main(string[] args)
        {
            var phone = new Phone();
            try
            {
                phone.Launch(args.Length > 0 ? Assembly.LoadFrom(Path.GetFullPath(args[0])) : null);
            }
            catch (Exception e) when (e is InvalidOperationException || e is IOException)
            {
                Console.Error.WriteLine($"The app does not start: {e.Message}");
                return 1;
            }

            string line;
            while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
                phone.Run(line);
            return 0;
        }
    }
}
