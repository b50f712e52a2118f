/*
 * Handles the network side of the multimeter. It reads this computer's address and derives a
 * candidate remote address that shares the host's first three bytes. It then opens a TCP
 * connection with 200 ms send and receive timeouts, over which ASCII lines ending in CR LF are
 * written and read. The constructor starts a supervision thread that checks the host address,
 * pausing 100 ms between checks. When the address changes, any running ConnectDMM search is
 * stopped, the addresses are re-derived and the form's connection state is reset. ConnectDMM
 * drives the search through GetIpAddress, IncrementIPAddress, UpdateIpAndPort, Connect and Read,
 * and ParseResponse and ParseMessage pick apart the raw reply text.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Languages;

namespace SuperSverker.hmi.tools.Calibration
{
    public class DigitalMultiMeter
    {
        public const int DEFAULT_PORT = 5024;
        private IPAddress remoteIPAddress;
        private IPAddress hostIPAddress;
        private IPEndPoint remoteIP_endpoint;
        private IPEndPoint localIP_endpoint;
        private TcpClient tcpClient;
        private string hostAddress;
        private byte[] hostAddr_byte;
        /// <summary>
        /// Scan state for the remote address. getDeviceIPAddress resets it to the host's first
        /// three bytes with 1 as the last byte, IncrementIPAddress advances it, and GetIpAddress
        /// turns it into remoteIPAddress.
        /// </summary>
        private byte[] remoteAddr_byte = new byte [4];
        private string ipAddress;
        private int portNum = DEFAULT_PORT;
        private const string CR_LF = "\r\n";
        private NetworkStream tcpStream;
        private bool connected;
        public ConnectDMM connectDMM;
        public SverkerCalibrationForm parent;
        private Thread threadConSupervision;
        int threadConSupervision_ID;
        /// <summary>
        /// Written by the supervision thread on every check and read by thread_Connect. It is true
        /// while the polled address differs from hostAddress.
        /// </summary>
        public bool addressChanged;
        string hostAddressSupervision;

        public DigitalMultiMeter(SverkerCalibrationForm Parent)
        {
            parent = Parent;
            // GetIpAddress is called here for its side effect of building remoteIPAddress from
            // remoteAddr_byte. The supervision thread starts last, so hostAddress already holds
            // its first value when the checks begin.
            getDeviceIPAddress();
            GetIpAddress();
            GetPortNumber();
            if (hostAddress != "")
            {
                UpdateIpAndPort();
            }
            else
            {
                SetDMMIsConnected((uint)SverkerCalibrationForm.NETWORK_CONNECTION.COMPUTER_NOT_AVAILABLE);
            }
            threadConSupervision = new Thread (thread_ConSupervision);
            threadConSupervision_ID = threadConSupervision.ManagedThreadId;
            ThreadRegistartion.RegisterThread(threadConSupervision_ID, "threadConSupervision");
            threadConSupervision.Priority = ThreadPriority.AboveNormal;
            threadConSupervision.Start();
        }

        /// <summary>
        /// On success, hostAddress holds the parsed address and the remote scan restarts at last
        /// byte 1, whatever the host's own last byte is. If parsing fails, as with an empty string
        /// from GetIPConfigInformation, hostAddress becomes "" and the remote bytes keep their old
        /// values.
        /// </summary>
        private void getDeviceIPAddress()
        {
            hostAddress = GetIPConfigInformation();
            try
            {
                hostIPAddress = IPAddress.Parse(hostAddress);
                hostAddr_byte = hostIPAddress.GetAddressBytes();
                for (int k = 0; k < 4; k++)
                {
                    remoteAddr_byte[k] = hostAddr_byte[k];
                }
                remoteAddr_byte[3] = 1;
            }
            catch
            {
                hostAddress = "";
            }
        }

        /// <summary>
        /// Runs until StopSuperVision aborts it. hostAddress is re-read through UpdateIPAddress,
        /// either here once no search is running or at the end of a search. Until then each check
        /// finds the change again and keeps addressChanged true.
        /// </summary>
        private void thread_ConSupervision()
        {
            while (true)
            {
                hostAddressSupervision = GetIPConfigInformation();
                if(hostAddressSupervision != hostAddress)  // Host address changed
                {
                    addressChanged = true;
 
                    if (connectDMM != null)
                    {
                        // A running search is stopped first. StopConnect clears
                        // RUN_CONNECT_THREAD, so the check below passes in the same pass.
                        if (connectDMM.RUN_CONNECT_THREAD)
                        {
                            StopConnect();
                        }
                    }
                    if (connectDMM == null || (connectDMM != null && connectDMM.RUN_CONNECT_THREAD == false))
                    {
                        // Losing the address leaves connected mode. The connected flag is cleared
                        // only when no test is running, so a running test keeps it set.
                        if (UpdateIPAddress() == false)  // Host address is not available- disable connect
                        {
                            if (connected == true)  
                            {
                                parent.DisableConnectedMode();
                                if (parent.TestRunning() == false)
                                {
                                    connected = false;
                                }
                            }  
                        }
                        UpdateIpAndPort();
                        // While a test runs, the form's connection state is not overwritten. An
                        // empty polled address means there is no network address at all; anything
                        // else means the address moved and a new search is needed.
                        if (parent.TestRunning() == false)
                        {
                            if (hostAddressSupervision == "")
                            {
                                SetDMMIsConnected((uint)SverkerCalibrationForm.NETWORK_CONNECTION.COMPUTER_NOT_AVAILABLE);
                            }
                            else
                            {
                                SetDMMIsConnected((uint)SverkerCalibrationForm.NETWORK_CONNECTION.NOT_CONNECTED);
                            }
                        }
                    }
                }
                else  // Host address stable
                {
                    addressChanged = false;
                }
                
                
                Thread.Sleep(100);
            }
        }

        public void StopConnect()
        {
            // Close clears tcpClient and connected. Setting RUN_CONNECT_THREAD to false also marks
            // the stop as external, so thread_Connect ends without an error box. connectDMM must
            // not be null; the supervision thread checks that before calling.
            Close();
            tcpClient = null;
            connectDMM.RUN_CONNECT_THREAD = false;
        }

        // Connect to Digital multimeter set-up via network
        public void InitDMMConnect(bool startConnect)
        {
            // Each call builds a new ConnectDMM and replaces connectDMM, so the supervision thread
            // and StopConnectThread afterwards reach only the latest search.
            connectDMM = new ConnectDMM(this);
            connectDMM.ConnectMeasEquipment(startConnect);
        }

        // Stop connection thread
        public void StopConnectThread()
        {
            if (connectDMM != null)
            {
                connectDMM.StopConnectThread();
            }
        }

        // Stop supervision thread
        public void StopSuperVision()
        {
            if (threadConSupervision != null)
            {
                ThreadRegistartion.UnregisterThread(threadConSupervision_ID);
                threadConSupervision.Abort();
                // Join waits at most 100 ms before the reference is dropped.
                threadConSupervision.Join(100);
                threadConSupervision = null;
            }
        }

        public void UpdateIpAndPort()
        {
            // GetIpAddress also refreshes remoteIPAddress, which Connect depends on. With no host
            // address, the form receives null as the address.
            string ipFromGUI = GetIpAddress();
            string portNumFromGUI = GetPortNumber();
            parent.UpdateIpAndPort(ipFromGUI, portNumFromGUI);
        }

        public bool UpdateIPAddress()
        {
            // Re-reads the host address and restarts the remote scan at last byte 1. Returns false
            // when no host address could be found or parsed.
            getDeviceIPAddress();
            if (hostAddress == null || (hostAddress != null && hostAddress == ""))
            {
                hostAddress = "";
                return false;
            }
            return true;
        }

        public void SetDMMIsConnected(uint connectState)
        {
            parent.SetIsConnected((SverkerCalibrationForm.NETWORK_CONNECTION)connectState);
        }

        public int DEFAULT_IP_PORT_NUM
        {
            get { return DEFAULT_PORT; }
        }

        public string GetHostIpAddress()
        {
            return hostAddress;
        }

        private string GetIPConfigInformation()
        {
            // Takes the second entry of the host's DNS address list. It returns "" when the list
            // has fewer than two entries, the host name is empty, or Dns throws a SocketException
            // or ArgumentException; other exceptions propagate.
            string hostName = "";
            string msg = "";
            try
            {
                IPHostEntry hostEntryInfo = null;
                hostName = Dns.GetHostName();
                if (hostName != "")
                {
                    hostEntryInfo = Dns.GetHostEntry(hostName);
                }
                if (hostEntryInfo != null)
                {
                    IPAddress[] ipaddr = hostEntryInfo.AddressList;
                    // We want the second string in the ipaddress array.
                    if (ipaddr != null && ipaddr.Length >= 2)
                    {
                        msg = ipaddr[1].ToString();
                    }
                }
                else
                {
                    msg = "";
                }
            }
            catch (SocketException)
            {
            }
            catch (ArgumentException)
            {
            }
            return msg;
        }

        // <summary>
        // This function receives the port number and store the value in an localvariable 
        // after conversion to integer. No test or validation is done. 
        // Take care
        // <param>
        // port = number (string), do not test if alarm or contact information
        // </param>
        // <returns>true if the conversion succeeded, otherwise false and the default port is used</returns>
        // </summary>

        public bool SetPort(string portNumber)
        {
            // Text that is not a valid Int32, such as "abc" or a number beyond Int32 range, resets
            // the port to DEFAULT_PORT (5024). In-range numbers are stored unchecked; a port
            // outside 0 to 65535 later makes Connect return AddressErr when it builds the
            // endpoint.
            try
            {
                portNum = Convert.ToInt32(portNumber);
                return true;
            }
            catch 
            {
                portNum = DEFAULT_PORT;
                return false;
            }
        }

        /// <summary>
        /// This function receives the IP address and store the value in a localvariable. Convert from string to byte
        /// array which is used for the socket. The string parameters is parsed into the system,
        /// if the conversion is not possible, a alert is generated and the old stored value unchanged.
        /// <param>
        /// ipAddress string, normal IP address or alarm.
        /// </param>
        /// <returns>true/false if the convertion and parse lead to a valid IP address</returns>
        /// </summary>
        public bool SetIPAddress(string ipAddress)
        {
            // On success, remoteAddr_byte takes the parsed bytes, so a later IncrementIPAddress
            // continues from this address. On failure, remoteIPAddress and remoteAddr_byte keep
            // their previous values.
            try
            {
                remoteIPAddress = IPAddress.Parse(ipAddress);
                remoteAddr_byte = remoteIPAddress.GetAddressBytes();
                return true;
            }
            catch
            {
                MsgBox.Show(Translate.T("Illegal IP address"), Translate.T("Address error"));
                return false;
            }
        }

        public string GetPortNumber()
        {
            return portNum.ToString();
        }

        public void IncrementIPAddress()
        {
            // Only the last byte moves, it never passes 127, and the host's own last byte is
            // skipped. Example: with host last byte 5 and remote 4, the increment gives 5, which
            // equals the host's, so it moves on to 6. At 127, further calls change nothing.
            if (hostAddress == "")
            {
                return;
            }
            if (remoteAddr_byte[3] < 127)
            {
                remoteAddr_byte[3]++;
                if (hostAddr_byte[3] == remoteAddr_byte[3] && remoteAddr_byte[3] < 127)
                {
                    remoteAddr_byte[3]++;
                }
            }
        }

        // <summary>
        // Builds the remote IP address from the stored address bytes.
        // <returns>the IP address [string] ex "192.168.1.12" or null if error</returns>
        // </summary>
        public string GetIpAddress()
        {
            // Returns null when there is no host address or the stored bytes do not form a valid
            // address. On success it also stores the result in remoteIPAddress for Connect to use.
            if (hostAddress == "")
            {
                return null;
            }
            try
            {
                remoteIPAddress = new IPAddress(remoteAddr_byte);
            }
            catch (Exception)
            {
                return null;
            }
            return remoteIPAddress.ToString();
        }

        public COM_RESPONSE Connect()
        {
            // Each step maps its failure to its own COM_RESPONSE. No parsed host address gives
            // TcpErr from the local endpoint, a null remote address or invalid port gives
            // AddressErr, a failed connect gives ConnectErr, and a missing stream gives
            // CreateStreamErr. remoteIPAddress must already have been set by GetIpAddress or
            // SetIPAddress.
            try
            {
                localIP_endpoint = new IPEndPoint(hostIPAddress, 0); // Bind the endpoint to the first available port-ISO
            }
            catch
            {
                return COM_RESPONSE.TcpErr;
            }

            try
            {
                tcpClient = new TcpClient();  // local ip and port and connected to remote IP and port
            }
            catch (Exception)
            {
                return COM_RESPONSE.TcpErr;
            }

            int oldReceiveTimeout = tcpClient.ReceiveTimeout;  

            // These 200 ms limits make a Read or Write that gets no answer fail quickly, which
            // keeps each pass of the ConnectDMM search short.
            tcpClient.ReceiveTimeout = 200;    // Time for waiting on return message as MDM-5.
            tcpClient.SendTimeout = 200;
          
            try
            {
                remoteIP_endpoint = new IPEndPoint(remoteIPAddress, portNum);
            }
            catch (Exception)
            {
                return COM_RESPONSE.AddressErr;
            }
             
            try
            {
                tcpClient.Connect(remoteIP_endpoint);
            }
            catch (Exception)
            {
                if (tcpClient != null)
                {
                    tcpClient.Client.Close();
                    tcpClient.Close();
                }
                return COM_RESPONSE.ConnectErr;
            }

            try
            {
                Thread.Sleep(100);
                tcpStream = tcpClient.GetStream();
            }
            catch (Exception)
            {
                if (tcpClient != null)
                {
                    tcpClient.Client.Close();
                    tcpClient.Close();
                }
                return COM_RESPONSE.CreateStreamErr;
            }
            // connected is set only here. It is cleared by Close and the supervision thread, and
            // the CONNECTED property also lets callers set it.
            this.connected = true;
            return COM_RESPONSE.OK;
        }

        public bool CONNECTED
        {
            get { return connected;}
            set { connected = value; }
        }

        public COM_RESPONSE Close()
        {
            // With no client it only clears the flag. It returns OK in every case.
            if (tcpClient != null)
            {
                if (tcpClient.Client != null)
                {
                    tcpClient.Client.Close();
                }
                if (tcpClient != null)
                {
                    tcpClient.Close();   // Close client via network
                }
            }
            tcpClient = null;
            this.connected = false;
            return COM_RESPONSE.OK;
        }

        public string ParseResponse(string responseMsg, string message)
        {
            string tmpStr = null;
            // Returns the trimmed text between the first and second CR LF. It returns null when
            // the reply is too short, does not contain message, or has no second CR LF. Example
            // with message "X": the reply "X\r\n 1.5 \r\n" has length 10, above 1 + 4 + 1 = 6. The
            // text starts at index 3 and ends at index 8, giving " 1.5 ", which trims to "1.5".
            if (responseMsg.Length <= message.Length + CR_LF.Length * 2 + 1)
            {
                return null;
            }
            // handle multiple message transfer in the same thread
            if (responseMsg.Contains(message) == false)
            {
                return null;
            }

            int mess_nr_start = responseMsg.IndexOf(CR_LF) + CR_LF.Length;
            if (mess_nr_start == -1)
            {
                return null;
            }
            int mess_nr_end = responseMsg.IndexOf(CR_LF, mess_nr_start);
            if (mess_nr_end == -1)
            {
                return null;
            }
            tmpStr = responseMsg.Substring(mess_nr_start, mess_nr_end - mess_nr_start);
            tmpStr = tmpStr.Trim();
            return tmpStr;
        }
        
        public string ParseMessage(string responseMsg, string message)
        {
            // Returns message itself when the reply contains it, otherwise null. Replies of at
            // most message.Length + 2 characters are rejected, which also guarantees the Substring
            // below has enough characters. A reply containing "Welcom" must also start with
            // message, or it is rejected.
            if (responseMsg.Length <= message.Length + CR_LF.Length)
            {
                return null;
            }
            
            if (responseMsg.Contains("Welcom") == true)  // Welcome msg allways comes before answer to message.
            {
                if (responseMsg.Substring(0, message.Length).Equals(message) == false) // Ignore the welcom string in MDM-6
                {
                    return null;
                }
            }
            if (responseMsg.Contains(message) == true)
            {
                return message;
            }
            return null;
        }

        public COM_RESPONSE Write(string message)
        {
            // Appends CR LF and sends the text as ASCII. Any exception gives WriteErr, including a
            // null stream before the first Connect or a send timeout.
            try
            {
                byte[] messageData = new byte[256];
                messageData = Encoding.ASCII.GetBytes(message + CR_LF);

                tcpStream.Write(messageData, 0, messageData.Length);
            }
            catch (Exception)
            {
                return COM_RESPONSE.WriteErr;
            }
            return COM_RESPONSE.OK;
        }

        public COM_RESPONSE Read(out string responseData)
        {
            // Makes a single Read of up to 256 bytes, so a longer reply, or one split across
            // packets, comes back in parts over several calls. A timeout or failed read gives
            // ReadErr, while a read of zero bytes returns OK with an empty string.
            responseData = null;
            string tmpResponseData = string.Empty;
            
            Byte[] readBuffer = new Byte[256];
            int endRead = -1;
            try
            {
                endRead = tcpStream.Read(readBuffer, 0, readBuffer.Length);
            }
            catch (Exception)
            {
                return COM_RESPONSE.ReadErr;
            }
            try
            {
                tmpResponseData = Encoding.ASCII.GetString(readBuffer, 0, endRead);
                responseData = tmpResponseData;
            }
            catch (Exception)
            {
                return COM_RESPONSE.ReadErr;
            }
            return COM_RESPONSE.OK;
        }

    }
}
