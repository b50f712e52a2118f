/*
 * Provides callback-driven TCP networking. Server, SuperServer and TelnetServer listen for
 * connections, Client reads and writes one accepted socket, and TelnetClient turns a Client's
 * bytes into CR-terminated command lines. Each listener and each Client runs a polling loop on a
 * thread-pool thread, so events are raised on pool threads. Each loop holds a lock on its socket
 * or socket list that Dispose takes again, so Dispose waits for the loop to leave. Event add and
 * remove are synchronized on the instance, and EventEmitter.Close calls Dispose(true).
 */
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Node
{
    abstract public class EventEmitter : Component
    {
        protected EventEmitter()
        {
        }
        protected EventEmitter(IContainer container)
        {
            // Adding to the container makes the container's disposal dispose this emitter too.
            container.Add(this);
        }
        public void Close()
        {
            Dispose(true);
        }
    }

    public class DataEventArgs : EventArgs
    {
        public readonly int Offset = 0;
        public readonly int Count;
        public readonly byte[] Buffer = new byte[1500];
        /// <summary>
        /// The receive happens in the constructor, reading at most 1500 bytes in one call. A
        /// SocketException leaves Count at 0, the same value a closed peer gives, and Offset is
        /// always 0.
        /// </summary>
        internal DataEventArgs(Socket socket)
        {
            try
            {
                Count = socket.Receive(Buffer);
            }
            catch (SocketException)
            {
            }
        }
    }

    public class Client : EventEmitter
    {
        Socket client;
        bool working;
        /// <summary>
        /// Running byte totals, updated by OnData and Write respectively.
        /// </summary>
        public int Rx = 0;
        public int Tx = 0;
        internal Client(Socket client)
        {
            this.client = client;
        }

        /// <summary>
        /// Called after the Connection event has been raised, so handlers are subscribed before the
        /// read loop starts.
        /// </summary>
        internal void Resume()
        {
            working = true;
            ThreadPool.QueueUserWorkItem(Run);
        }

        /// <summary>
        /// Polls every 100 ms, since Poll takes microseconds. A readable socket with no bytes
        /// available counts as the peer closing: working is cleared and End is raised. Otherwise
        /// one receive is made and Data is raised. Handlers run inside the lock on this pool
        /// thread.
        /// </summary>
        void Run(object state)
        {
            if (this.client != null)
            {
                lock (this.client)
                {
                    while (working)
                    {
                        bool readable = client.Poll(100000, SelectMode.SelectRead);
                        if (readable)
                        {
                            // or FIN?
                            working = client.Available > 0;
                            if (working)
                                OnData(new DataEventArgs(client));
                            else
                                OnEnd(EventArgs.Empty);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loops because Send may send fewer bytes than asked, moving offset and count by what was
        /// sent. Once the socket field is null, the rest is dropped without error.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                if (this.client != null)
                {
                    int n = client.Send(buffer, offset, count, SocketFlags.None);
                    count -= n;
                    offset += n;
                    Tx += n;
                }
                else
                    break;
            }
        }
        /// <summary>
        /// Clearing working ends Run's loop, and taking the lock then waits for Run to release it.
        /// When Dispose is called from a handler on Run's own thread, the lock is simply
        /// re-entered. Closed is raised once, because the socket field is nulled first and later
        /// calls skip this block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.working = false;
                if (this.client != null)
                {
                    lock (this.client)
                    {
                        this.client.Close();
                    }

                    // keep pipes closeable even if threads are doing dispose().
                    this.client = null;

                    OnClosed(EventArgs.Empty);
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Shuts down only the sending side; the peer then sees end of stream while this side can
        /// still receive.
        /// </summary>
        public void Fin()
        {
            client.Shutdown(SocketShutdown.Send);
        }
        event EventHandler end;
        public event EventHandler End
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                end += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                end -= value;
            }
        }
        protected virtual void OnEnd(EventArgs e)
        {
            if (null != end)
                end(this, e);
        }
        event EventHandler<DataEventArgs> data;
        public event EventHandler<DataEventArgs> Data
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                data += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                data -= value;
            }
        }
        protected void OnData(DataEventArgs e)
        {
            // Counts received bytes before raising Data, including the 0 of a failed receive.
            Rx += e.Count;
            if (null != data)
                data(this, e);
        }
        event EventHandler closed;
        public event EventHandler Closed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                closed += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                closed -= value;
            }
        }
        protected void OnClosed(EventArgs e)
        {
            if (null != closed)
                closed(this, e);
        }
        /// <summary>
        /// LocalPort, LocalAddress and RemoteAddress throw after Dispose because the socket field is
        /// null by then.
        /// </summary>
        public int LocalPort
        {
            get
            {
                IPEndPoint localEndPoint = client.LocalEndPoint as IPEndPoint;
                return localEndPoint.Port;
            }
        }
        public IPAddress LocalAddress
        {
            get
            {
                IPEndPoint localEndPoint = client.LocalEndPoint as IPEndPoint;
                return localEndPoint.Address;
            }
        }
        public IPAddress RemoteAddress
        {
            get
            {
                IPEndPoint remoteEndPoint = client.RemoteEndPoint as IPEndPoint;
                return remoteEndPoint.Address;
            }
        }
        public override string ToString()
        {
            // After Dispose the socket field is null, and CLOSED replaces the remote endpoint.
            return string.Format("{0} Rx={1} Tx={2}", 
                null != client ? client.RemoteEndPoint.ToString() : "CLOSED"
                , Rx, Tx);
        }
    }

    public class ConnectionEventArgs : EventArgs
    {
        public readonly Client Client;
        public ConnectionEventArgs(Client client)
        {
            Client = client;
        }
    }

    /// <summary>
    /// Single-port listener that keeps a list of its live clients and removes each one when it
    /// raises Closed.
    /// </summary>
    public class Server : EventEmitter
    {
        int port;
        bool polling;
        Socket server;
        public Server()
        {
        }
        public Server(IContainer container)
            : base(container)
        {
        }
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }
        /// <summary>
        /// Port must be set first; binds all IPv4 interfaces with a backlog of 5 pending
        /// connections.
        /// </summary>
        public void Listen()
        {
            server = new Socket(AddressFamily.InterNetwork
                , SocketType.Stream, ProtocolType.Tcp);
            server.Bind(new IPEndPoint(IPAddress.Any, port));
            server.Listen(5);
            // polling is set before the work item is queued, so the accept loop sees it true.
            polling = true;
            ThreadPool.QueueUserWorkItem(Run);
        }
        readonly List<Client> connections = new List<Client>();
        /// <summary>
        /// Returns a copy taken under the lock. Callers can enumerate it while clients remove
        /// themselves on close, as TelnetServer.Dispose does.
        /// </summary>
        internal List<Client> Connections
        {
            get
            {
                lock (connections)
                {
                    return new List<Client>(connections);
                }
            }
        }
        /// <summary>
        /// Each accepted socket is recorded and subscribed to Closed. Connection is then raised so
        /// subscribers attach handlers, and only then does Resume start the client's read loop, so
        /// no data event fires before a handler exists.
        /// </summary>
        void Run(object state)
        {
            lock (server)
            {
                while (polling)
                {
                    bool acceptable = server.Poll(100000, SelectMode.SelectRead);
                    if (acceptable)
                    {
                        var client = new Client(server.Accept());
                        lock (connections)
                        {
                            connections.Add(client);
                        }
                        client.Closed += client_Closed;
                        OnConnection(new ConnectionEventArgs(client));
                        client.Resume();
                    }
                }
            }
        }
        void client_Closed(object sender, EventArgs e)
        {
            lock (connections)
            {
                connections.Remove(sender as Client);
            }
        }

        /// <summary>
        /// Same lock hand-off as Client.Dispose: the close waits for the accept loop to exit,
        /// within one 100 ms poll.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.polling = false;
                if (this.server != null)
                {
                    lock (this.server)
                    {
                        this.server.Close();
                    }
                }
                this.server = null;
            }
            base.Dispose(disposing);
        }
        event EventHandler<ConnectionEventArgs> connection;
        public event EventHandler<ConnectionEventArgs> Connection
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                connection += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                connection -= value;
            }
        }
        protected virtual void OnConnection(ConnectionEventArgs e)
        {
            if (null != connection)
                connection(this, e);
        }
        public override string ToString()
        {
            if (server != null)
                return string.Format("{0} {1}", 
                    server.LocalEndPoint.ToString(),
                    Connections.Count);
            return Port.ToString();
        }
    }

    /// <summary>
    /// Listens on several ports from one loop. Accepted clients are passed on through Connection
    /// and Resume but are not kept in any list here.
    /// </summary>
    public class SuperServer : EventEmitter
    {
        readonly List<Socket> servers = new List<Socket>();
        bool working;
        /// <summary>
        /// Binding stops at the first port that throws; earlier sockets stay bound in the list and
        /// the loop is not started.
        /// </summary>
        public void Listen(params int[] ports)
        {
            foreach (var port in ports)
            {
                var server = new Socket(AddressFamily.InterNetwork
                    , SocketType.Stream, ProtocolType.Tcp);
                server.Bind(new IPEndPoint(IPAddress.Any, port));
                server.Listen(5);
                servers.Add(server);
            }
            working = true;
            ThreadPool.QueueUserWorkItem(Run);
        }
        void Run(object state)
        {
            lock (servers)
            {
                while (working)
                {
                    // A fresh copy is made on each pass because Socket.Select removes non-ready
                    // sockets from the list it is given, waiting at most 100 ms.
                    var ready = new List<Socket>(servers);
                    Socket.Select(ready, null, null, 100000);
                    foreach (var socket in ready)
                    {
                        var client = new Client(socket.Accept());
                        OnConnection(new ConnectionEventArgs(client));
                        client.Resume();
                    }
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.working = false;
                // Waits for the loop to release the lock, closes every listening socket, then
                // empties the list.
                lock (servers)
                {
                    foreach (var server in servers)
                    {
                        server.Close();
                    }
                }
                servers.Clear();
            }
            base.Dispose(disposing);
        }
        event EventHandler<ConnectionEventArgs> connection;
        public event EventHandler<ConnectionEventArgs> Connection
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                connection += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                connection -= value;
            }
        }
        protected virtual void OnConnection(ConnectionEventArgs e)
        {
            if (null != connection)
                connection(this, e);
        }
    }

    public class CommandLineEventArgs : EventArgs
    {
        public readonly string CommandLine;
        public CommandLineEventArgs(string line)
        {
            CommandLine = line;
        }
    }

    public class TelnetClient : EventEmitter
    {
        internal Client client;
        StringBuilder sb = new StringBuilder();
        /// <summary>
        /// Subscribes to Data and End here, inside the Connection event and before Resume, so no
        /// bytes are missed.
        /// </summary>
        internal TelnetClient(Client client)
        {
            this.client = client;
            this.client.Data += client_Data;
            this.client.End += client_End;
        }
        void client_End(object sender, EventArgs e)
        {
            // Closing the underlying Client raises its Closed event and ends its read loop.
            client.Close();
        }
        void client_Data(object sender, DataEventArgs e)
        {
            // A zero count, from a closed peer or a failed receive, closes the connection.
            if (0 == e.Count)
            {
                client.Close();
                return;
            }
            // Bytes are decoded as ASCII. CR ends a line and raises CommandLine with the text
            // gathered so far, LF is dropped, and a line split across receives carries over in sb.
            // Example: "ls\r\nx" raises "ls" and leaves "x" buffered.
            var lines = Encoding.ASCII.GetString(e.Buffer, e.Offset, e.Count);
            for (int i = 0; i < lines.Length; i++)
            {
                var ch = lines[i];
                if ('\r' == ch)
                {
                    OnCommandLine(new CommandLineEventArgs(sb.ToString()));
                    sb = new StringBuilder();
                }
                else if ('\n' != ch)
                    sb.Append(ch);
            }
        }
        public void Write(string value)
        {
            var bytes = Encoding.ASCII.GetBytes(value);
            client.Write(bytes, 0, bytes.Length);
        }
        public void WriteLine(string value)
        {
            Write(value);
            // CR LF telnet line terminator
            Write("\r\n");
        }
        event EventHandler<CommandLineEventArgs> commandLine;
        public event EventHandler<CommandLineEventArgs> CommandLine
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                commandLine += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                commandLine -= value;
            }
        }
        protected void OnCommandLine(CommandLineEventArgs e)
        {
            if (null != commandLine)
                commandLine(this, e);
        }
    }

    public class TelnetConnectionEventArgs : EventArgs
    {
        public readonly TelnetClient Client;
        public TelnetConnectionEventArgs(TelnetClient client)
        {
            this.Client = client;
        }
    }

    /// <summary>
    /// Wraps a Server and re-raises each of its connections as a TelnetClient.
    /// </summary>
    public class TelnetServer : EventEmitter
    {
        Server server = new Server();
        public TelnetServer()
        {
            server.Connection += server_Connection;
        }

        void server_Connection(object sender, ConnectionEventArgs e)
        {
            OnConnection(new TelnetConnectionEventArgs(new TelnetClient(e.Client)));
        }
        public void Listen(int port)
        {
            server.Port = port;
            server.Listen();
        }
        event EventHandler<TelnetConnectionEventArgs> connection;
        public event EventHandler<TelnetConnectionEventArgs> Connection
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                connection += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                connection -= value;
            }
        }
        protected void OnConnection(TelnetConnectionEventArgs e)
        {
            if (null != connection)
                connection(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Closes the listener first so no new clients arrive, then closes each tracked client
            // from the Connections snapshot.
            server.Close();
            foreach (var client in server.Connections)
                client.Close();
            base.Dispose(disposing);
        }
    }
}
