/*
 * Runs an FTP server on top of a line-based telnet server. FtpServer listens through a
 * TelnetServer, wraps each accepted connection in an FtpClient, and raises Connection with it.
 * FtpClient parses each command line and handles USER/PASS login through the server's Login. It
 * answers 530 to every other command until a login succeeds. LIST, RETR and STOR open a data
 * stream, either by accepting on the socket PASV created or by connecting to the endpoint PORT
 * stored, and hand that stream to the server's virtual List, Retreive and Store, which subclasses
 * override to supply files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.Net;
using LowLevel;
namespace Node
{
    public class FtpClient : EventEmitter
    {
        /// <summary>
        /// Control connection: every reply line goes out through it, and each command arrives as a
        /// CommandLine event.
        /// </summary>
        private TelnetClient control;
        private FtpServer handler;
        /// <summary>
        /// Data endpoint stored by PORT. If neither PASV nor PORT has run, it is null, Open's
        /// Connect throws, and the transfer command replies 451.
        /// </summary>
        private IPEndPoint Port;
        /// <summary>
        /// Listening socket created once by PASV. Once set, every later transfer accepts on it
        /// instead of connecting to Port, and it is closed when the control client ends.
        /// </summary>
        private Socket passive;
        /// <summary>
        /// Name given by USER; it is kept only until the next PASS or the next command rejected for
        /// lack of login.
        /// </summary>
        private string username;
        /// <summary>
        /// Set only from the result of Login in PASS, so a failed PASS also logs an existing
        /// session out.
        /// </summary>
        private bool loggedIn;
        private void WriteLine(string value)
        {
            control.WriteLine(value);
        }
        /// <summary>
        /// The End and CommandLine handlers are attached before the 220 greeting is written, so
        /// neither a reply nor a disconnect can be missed.
        /// </summary>
        internal FtpClient(TelnetClient control, FtpServer handler)
        {
            control.client.End += new EventHandler(client_End);
            this.control = control;
            this.handler = handler;
            control.CommandLine += new EventHandler<CommandLineEventArgs>(control_CommandLine);
            WriteLine("220 Service ready for new user.");
        }
        private void client_End(object sender, EventArgs e)
        {
            if (passive != null)
            {
                passive.Close();
            }
        }
        /// <summary>
        /// Passive mode takes precedence: Accept blocks until the client opens the data connection,
        /// and that stream ignores access. Otherwise it opens an outgoing TCP connection to the
        /// PORT endpoint, limited to the given access.
        /// </summary>
        private Stream Open(EndPoint remoteEP, FileAccess access)
        {
            if (passive != null)
            {
                return new NetworkStream(passive.Accept(), true);
            }
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(remoteEP);
            return new NetworkStream(socket, access, true);
        }
        private static string ToString(IPEndPoint endPoint)
        {
            byte[] buffer = endPoint.Address.GetAddressBytes();
            return String.Format("{0},{1},{2},{3},{4},{5}", buffer[0], buffer[1], buffer[2], buffer[3], (UInt16)endPoint.Port >> 8, (UInt16)endPoint.Port & 0xff);
        }
        private void control_CommandLine(object sender, CommandLineEventArgs e)
        {
            // The limit of 2 keeps spaces inside the argument, so "STOR my file.txt" yields
            // ["STOR", "my file.txt"].
            string[] args = e.CommandLine.Split(new char[] { ' ' }, 2);
            // The first switch handles authentication and blocks unauthenticated sessions. The
            // second runs only for logged-in users.
            switch (args[0].ToUpper())
            {
                // authentication
                case "USER":
                    if (args.Length != 2)
                    {
                        WriteLine("501 Syntax error in parameters or arguments.");
                        return;
                    }
                    username = args[1];
                    WriteLine("331 User name okay, need password.");
                    return;
                case "PASS":
                    if (args.Length != 2)
                    {
                        WriteLine("501 Syntax error in parameters or arguments.");
                    }
                    else if (username == null)
                    {
                        WriteLine("503 Bad sequence of commands.");
                    }
                    else if ((loggedIn = handler.Login(username, args[1])))
                    {
                        WriteLine("230 User logged in, proceed.");
                    }
                    else
                    {
                        WriteLine("530 Not logged in.");
                    }
                    // Cleared after every PASS, successful or not, so each new attempt needs a
                    // fresh USER.
                    username = null;
                    return;
                default:
                    if (!loggedIn)
                    {
                        WriteLine("530 Not logged in.");
                        username = null;
                        return;
                    }
                    break;
            }
            switch (args[0].ToUpper())
            {
                // Always accepted without changing any state; PWD likewise always reports "/".
                case "CWD":
                    WriteLine("250 Requested file action okay, completed.");
                    return;
                case "DELE":
                    if (args.Length != 2)
                    {
                        WriteLine("501 Syntax error in parameters or arguments.");
                        return;
                    }
                    try
                    {
                        handler.Delete(args[1]);
                        WriteLine("250 Requested file action okay, completed.");
                    }
                    catch (Exception)
                    {
                        WriteLine("450 Requested file action not taken.");
                    }
                    break;
                case "LIST":
                    try
                    {
                        WriteLine("150 File status okay; about to open data connection.");
                        // The optional argument is passed as null when absent. Disposing the
                        // writer flushes it and closes the data connection, which marks the end of
                        // the listing before 226 is sent.
                        using (TextWriter w = new StreamWriter(Open(Port, FileAccess.Write), Encoding.ASCII))
                        {
                            handler.List(args.Length > 1 ? args[1] : null, w);
                        }
                        WriteLine("226 Closing data connection.");
                    }
                    catch (Exception)
                    {
                        WriteLine("451 Requested action aborted: local error in processing.");
                    }
                    break;
                case "PASV":
                    try
                    {
                        if (passive == null)
                        {
                            // Bound to the control connection's local address with port 0, so the
                            // system picks a free port, which the 227 reply then reports.
                            passive = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                            passive.Bind(new IPEndPoint(control.client.LocalAddress, 0));
                            passive.Listen(5);
                        }
                        WriteLine(String.Format("227 Entering passive Mode ({0}).", ToString(passive.LocalEndPoint as IPEndPoint)));
                    }
                    catch (Exception)
                    {
                        WriteLine("451 Requested action aborted: local error in processing.");
                    }
                    return;
                case "PORT":
                    IPEndPoint port;
                    try
                    {
                        string[] buffer = args[1].Split(',');
                        port = new IPEndPoint(new IPAddress(new byte[] { byte.Parse(buffer[0]), byte.Parse(buffer[1]), byte.Parse(buffer[2]), byte.Parse(buffer[3]) }), byte.Parse(buffer[4]) << 8 | byte.Parse(buffer[5]));
                    }
                    catch (Exception)
                    {
                        WriteLine("501 Syntax error in parameters or arguments.");
                        return;
                    }
                    // The data connection goes only to the client's own address, never to a third host.
                    if (!port.Address.Equals(control.client.RemoteAddress))
                    {
                        WriteLine("504 Command not implemented for that parameter.");
                        return;
                    }
                    Port = port;
                    WriteLine("200 Command okay.");
                    return;
                case "RETR":
                    if (args.Length != 2)
                    {
                        WriteLine("501 Syntax error in parameters or arguments.");
                        return;
                    }
                    try
                    {
                        WriteLine("150 File status okay; about to open data connection.");
                        // RETR needs a writable stream toward the client, while STOR below opens a
                        // readable one.
                        using (Stream s = Open(Port, FileAccess.Write))
                        {
                            handler.Retreive(args[1], s);
                        }
                        WriteLine("226 Closing data connection.");
                    }
                    catch (Exception)
                    {
                        WriteLine("451 Requested action aborted: local error in processing.");
                    }
                    break;
                case "STOR":
                    if (args.Length != 2)
                    {
                        WriteLine("501 Syntax error in parameters or arguments.");
                        return;
                    }
                    try
                    {
                        WriteLine("150 File status okay; about to open data connection.");
                        using (Stream s = Open(Port, FileAccess.Read))
                        {
                            handler.Store(args[1], s);
                        }
                        WriteLine("226 Closing data connection.");
                    }
                    catch (Exception)
                    {
                        WriteLine("451 Requested action aborted: local error in processing.");
                    }
                    break;
                case "TYPE":
                    WriteLine("200 Command okay.");
                    break;
                case "OPTS":
                    WriteLine("200 Command okay.");
                    break;
                case "PWD":
                    WriteLine("257 \"/\"");
                    break;
                default:
                    WriteLine("502 Command not implemented.");
                    return;
            }
        }
    }
    public class FtpConnectionEventArgs : EventArgs
    {
        public readonly FtpClient Client;
        public FtpConnectionEventArgs(FtpClient client)
        {
            this.Client = client;
        }
    }
    public class FtpServer : EventEmitter
    {
        private TelnetServer telnetServer = new TelnetServer();
        public FtpServer()
        {
            telnetServer.Connection += new EventHandler<TelnetConnectionEventArgs>(telnetServer_Connection);
        }
        private void telnetServer_Connection(object sender, TelnetConnectionEventArgs e)
        {
            OnConnection(new FtpConnectionEventArgs(new FtpClient(e.Client, this)));
        }
        public static void WriteFileInfo(TextWriter output, int size, DateTime time, string name)
        {
            // Writes one Unix-style listing line with fixed permissions and owner, the size
            // right-aligned in six columns, and the date formatted in the invariant culture so
            // month names do not change with locale.
            output.WriteLine("-rw-rw-rw-  1 0 0 {0,6} {1} {2}", size, time.ToString("MMM dd  yyyy", System.Globalization.CultureInfo.InvariantCulture), name);
        }
        // authentication
        protected internal virtual bool Login(string username, string password)
        {
            return false;
        }
        // file actions
        protected internal virtual void Delete(string pathname)
        {
        }
        // formation of directory listings
        protected internal virtual void List(string pathname, TextWriter output)
        {
        }
        // file actions
        protected internal virtual void Retreive(string pathname, Stream output)
        {
        }
        // file actions
        protected internal virtual void Store(string pathname, Stream input)
        {
        }
        /// <summary>
        /// Connections accepted on this port reach telnetServer_Connection, which creates one
        /// FtpClient per connection.
        /// </summary>
        public void Listen(int port)
        {
            telnetServer.Listen(port);
        }
        public event EventHandler<FtpConnectionEventArgs> Connection;
        protected void OnConnection(FtpConnectionEventArgs e)
        {
            if (Connection != null)
            {
                Connection(this, e);
            }
        }
        /// <summary>
        /// Closes the telnet listener before the base disposal; FtpClient sessions already created
        /// are not closed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            telnetServer.Close();
            base.Dispose(disposing);
        }
    }
}
