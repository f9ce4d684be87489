using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace KNmContrBD.Tests
{
    /// <summary>The stand-in server as its own process (mono AppServer.exe PORT) on a free loopback port.</summary>
    public sealed class AppServerProcess : IDisposable
    {
        public readonly string Port;
        private Process process;

        public AppServerProcess()
        {
            // Port 0 makes the OS pick a free port, which is read back and then released so that
            // the child process can bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port.ToString();
            free.Stop();
            Start();
        }

        public void Start()
        {
            ManualResetEvent listening = new ManualResetEvent(false);
            process = new Process();
            process.StartInfo = new ProcessStartInfo("mono", "AppServer.exe " + Port)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // The server prints this line only after its host has opened. e.Data is null when the
            // output stream closes, so the null check comes first.
            process.OutputDataReceived += (sender, e) => { if (e.Data != null && e.Data.StartsWith("Listening")) listening.Set(); };
            process.Start();
            process.BeginOutputReadLine();
            // If the server has not printed its Listening line within 60 seconds, the constructor
            // or restart fails instead of hanging.
            if (!listening.WaitOne(TimeSpan.FromSeconds(60))) throw new TimeoutException("the stand-in server did not start");
        }

        public void Stop()
        {
            // The exit check avoids killing a process that has already ended. WaitForExit makes
            // sure it is gone before Start reuses the port.
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
