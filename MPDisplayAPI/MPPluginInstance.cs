using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace MPDisplayAPI
{
    /// <summary>
    /// The plugin's client of the communication service. On the wire each message is one of this
    /// library's [Serializable] types written by BinaryFormatter; the first thing a client sends
    /// is its name, as a string.
    /// </summary>
    public class MPPluginInstance
    {
        private readonly string ipAddress;
        private readonly int port;
        private readonly object sendLock = new object();
        private TcpClient client;

        public MPPluginInstance(string ipAddress, int port)
        {
            this.ipAddress = ipAddress;
            this.port = port;
        }

        public event EventHandler<MPDisplayUser> OnMPDisplayNewUserConnected;
        public event EventHandler<MPMessage> OnMPMessageReceived;

        /// <summary>
        /// Connects and registers under the name. When the service cannot be reached it returns
        /// quietly, and sends are dropped until a later Connect succeeds.
        /// </summary>
        public void Connect(string name)
        {
            Disconnect();
            var newClient = new TcpClient { NoDelay = true };
            try
            {
                newClient.Connect(ipAddress, port);
            }
            catch (SocketException)
            {
                newClient.Close();
                return;
            }
            lock (sendLock)
                client = newClient;
            Send(name);
            new Thread(() => Receive(newClient.GetStream())) { IsBackground = true, Name = "MPPluginInstance" }.Start();
        }

        public void Disconnect()
        {
            lock (sendLock)
            {
                if (client != null)
                    client.Close();
                client = null;
            }
        }

        public void SendMultiMsgToMPDisplay(MPMultiMessage message) { Send(message); }

        public void SendPropertyToMPDisplay(MPProperty property) { Send(property); }

        public void SendGUIListToMPDisplay(MPGUIList list) { Send(list); }

        /// <summary>
        /// The lock keeps messages sent from several threads from interleaving on the wire; a
        /// broken connection is dropped.
        /// </summary>
        private void Send(object message)
        {
            var buffer = new MemoryStream();
            new BinaryFormatter().Serialize(buffer, message);
            lock (sendLock)
            {
                if (client == null)
                    return;
                try
                {
                    buffer.WriteTo(client.GetStream());
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    client.Close();
                    client = null;
                }
            }
        }

        private void Receive(NetworkStream stream)
        {
            var formatter = new BinaryFormatter();
            while (true)
            {
                object message;
                try
                {
                    message = formatter.Deserialize(stream);
                }
                catch (Exception)
                {
                    return; // the connection is closed
                }
                if (message is MPDisplayUser)
                    OnMPDisplayNewUserConnected?.Invoke(this, (MPDisplayUser)message);
                else if (message is MPMessage)
                    OnMPMessageReceived?.Invoke(this, (MPMessage)message);
            }
        }
    }
}
