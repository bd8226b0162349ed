// Stand-in for the game's servers (HTTP backend and match server): the console program that runs them.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace StandInServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            GameServer server = new GameServer(8080, 54321, args.Length > 0 ? int.Parse(args[0]) : 11);
            server.Start();
            Console.WriteLine("stand-in game server: http://127.0.0.1:8080/, match server 127.0.0.1:54321, version " + server.Version);
            ManualResetEventSlim stop = new ManualResetEventSlim();
            Action<PosixSignalContext> onSignal = c => { c.Cancel = true; stop.Set(); };
            using PosixSignalRegistration sigInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal);
            using PosixSignalRegistration sigTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal);
            // Each line typed goes to every client as a message; the end of standard input leaves the server running.
            // Started with '&' from a shell, it waits to be in the foreground: reading the terminal would stop it.
            Thread input = new Thread(() =>
            {
                try
                {
                    string line;
                    while (true)
                    {
                        if (!Foreground()) { Thread.Sleep(500); continue; }
                        if ((line = Console.In.ReadLine()) == null) break;
                        if (line.Trim() != "") server.Broadcast(line);
                    }
                }
                catch (Exception) { }
            });
            input.IsBackground = true;
            input.Start();
            stop.Wait();
            server.Stop();
            Console.WriteLine("stand-in game server stopped");
        }

        [DllImport("libc")] static extern int tcgetpgrp(int fd);
        [DllImport("libc")] static extern int getpgrp();

        static bool Foreground()
        {
            try
            {
                int group = tcgetpgrp(0);
                return group == -1 || group == getpgrp();
            }
            catch (Exception) { return true; }
        }
    }
}
