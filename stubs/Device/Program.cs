// Stand-in for the phone: the console device; launches the app (again in a new process after it died), prints its screen and reads one command a line.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Android.Runtime;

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
            {
                if (line.Trim() == "launch" && PhoneOS.HasEnded && PhoneOS.EndReason != "closed")
                    return ColdStart(args);
                phone.Run(line);
            }

            return 0;
        }

        /// <summary>The app's process has died (killed or crashed): the launcher starts it in a new one, this device again on the
        /// same data folder, and the lines typed from now on go to it.</summary>
        private static int ColdStart(string[] args)
        {
            var start = new ProcessStartInfo(Environment.ProcessPath) { RedirectStandardInput = true };
            if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet")
                start.ArgumentList.Add(typeof(Program).Assembly.Location);
            foreach (string arg in args)
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            string line;
            while (!process.HasExited && (line = Console.In.ReadLine()) != null)
            {
                process.StandardInput.WriteLine(line);
                if (line.Trim() == "quit")
                    break;
            }

            process.StandardInput.Close();
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
