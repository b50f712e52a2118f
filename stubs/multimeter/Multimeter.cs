// Stands in for the digital multimeter that SuperSverker's factory calibration
// (SverkerCalibrationForm, through DigitalMultiMeter) reaches over TCP. It talks in lines ended by
// CR LF: on a connect it sends a welcome line and its prompt; each line it gets it echoes, then,
// for the query READ?, the reading of what it is set to measure on a line of its own, then the
// prompt. CONF:<function> (CONF:VOLT:DC, CONF:CURR:DC) sets what it measures. What a function
// reads, in volts or amperes, the caller's measure gives (the boards' stand-in starts it when
// MULTIMETER_PORT is set, measuring the generator that puts out). It listens on loopback only, at
// the port it is given (0: a free one).
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Multimeter
{
    public class Meter : IDisposable
    {
        const string CR_LF = "\r\n";
        const string PROMPT = "> ";
        readonly TcpListener listener;
        readonly Func<string, double> measure;
        string function = "VOLT:DC";

        public Meter(int port, Func<string, double> measure)
        {
            this.measure = measure;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Multimeter" }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>Serves each host that connects, on a thread of its own, as a meter on a network
        /// takes several sessions, until Dispose stops the listener.</summary>
        void Serve()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() =>
                    {
                        using (client)
                            Talk(client.GetStream());
                    }) { IsBackground = true, Name = "Multimeter session" }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void Talk(NetworkStream stream)
        {
            var received = new StringBuilder();
            var buffer = new byte[256];
            try
            {
                Send(stream, "Welcome to the multimeter" + CR_LF + PROMPT);
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    received.Append(Encoding.ASCII.GetString(buffer, 0, count));
                    int end;
                    while ((end = received.ToString().IndexOf(CR_LF)) >= 0)
                    {
                        string line = received.ToString(0, end).Trim();
                        received.Remove(0, end + CR_LF.Length);
                        Send(stream, line + CR_LF + Answer(line) + PROMPT);
                    }
                }
            }
            catch (IOException)
            {
                // The host closed the connection.
            }
        }

        /// <summary>The reply line to a command, with its CR LF; none to a setting.</summary>
        string Answer(string line)
        {
            string command = line.ToUpperInvariant();
            if (command.StartsWith("CONF:"))
            {
                function = command.Substring("CONF:".Length);
                return "";
            }
            if (command == "READ?")
            {
                return measure(function).ToString("E8", CultureInfo.InvariantCulture) + CR_LF;
            }
            return "";
        }

        static void Send(NetworkStream stream, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
