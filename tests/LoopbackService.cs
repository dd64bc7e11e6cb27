/*
 * Stands in for the communication service in PluginInstanceTests. A TcpListener on loopback
 * accepts one client on a background thread; port 0 lets the system pick a free port, which Port
 * reads back. The thread then deserializes BinaryFormatter objects from the stream, one after
 * another, into a blocking queue that the test thread reads through Next, Drain and ClientClosed.
 * Send writes objects back to the client once it has connected. When reading fails, because the
 * client closed or Dispose ran, the queue is marked complete, and ClientClosed watches for that.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Xunit;

namespace MPDisplay.Tests
{
    /// <summary>
    /// A loopback listener acting as the communication service: it keeps what its one client sends
    /// and sends display messages back, in MPDisplayAPI's wire format.
    /// </summary>
    internal sealed class LoopbackService : IDisposable
    {
        private readonly TcpListener listener;
        /// <summary>
        /// Filled by the accept thread and emptied by the test thread.
        /// </summary>
        private readonly BlockingCollection<object> received = new BlockingCollection<object>();
        /// <summary>
        /// Set once the client exists, so Send waits on it before touching the client field, and
        /// the Set/Wait pair makes the field's value visible to the test thread.
        /// </summary>
        private readonly ManualResetEventSlim connected = new ManualResetEventSlim();
        private TcpClient client;

        public LoopbackService(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            // A background thread cannot keep the test process alive while it sits blocked in
            // AcceptTcpClient or Deserialize.
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        private void Accept()
        {
            try
            {
                client = listener.AcceptTcpClient();
                connected.Set();
                var formatter = new BinaryFormatter();
                // The loop ends only by an exception: Deserialize throws at the end of the stream,
                // and a socket closed by Dispose throws too.
                while (true)
                    received.Add(formatter.Deserialize(client.GetStream()));
            }
            catch (Exception)
            {
                // Once adding is complete, TryTake on the empty queue returns false at once
                // instead of waiting out its timeout.
                received.CompleteAdding();
            }
        }

        public void Send(object message)
        {
            Assert.True(connected.Wait(5000), "no client connected");
            new BinaryFormatter().Serialize(client.GetStream(), message);
        }

        /// <summary>
        /// Skips messages until one of type T that matches arrives, and fails after five seconds.
        /// </summary>
        public T Next<T>(Func<T, bool> match = null) where T : class
        {
            object message;
            var until = DateTime.Now.AddSeconds(5);
            // The remaining time is recomputed on each pass and clamped to zero, since TryTake
            // rejects a negative timeout. Messages that don't match are taken and discarded, so a
            // later Next cannot see them.
            while (received.TryTake(out message, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero))
            {
                var typed = message as T;
                if (typed != null && (match == null || match(typed)))
                    return typed;
            }
            throw new Xunit.Sdk.XunitException("no " + typeof(T).Name + " arrived");
        }

        /// <summary>
        /// Everything that arrives until the line is quiet for the given time.
        /// </summary>
        public object[] Drain(int quietMilliseconds = 700)
        {
            object message;
            var all = new System.Collections.Generic.List<object>();
            // Each take waits up to quietMilliseconds, so the loop ends at the first gap longer
            // than that, or at once when the queue is complete and empty.
            while (received.TryTake(out message, quietMilliseconds))
                all.Add(message);
            return all.ToArray();
        }

        public bool ClientClosed(int milliseconds = 5000)
        {
            // This turns true as soon as the reader has hit the end of the stream, even while the
            // queue still holds messages.
            return SpinWait.SpinUntil(() => received.IsAddingCompleted, milliseconds);
        }

        public void Dispose()
        {
            listener.Stop();
            if (client != null)
                client.Close();
        }
    }
}
