/*
 * Checks MPPluginInstance from MPDisplayAPI against LoopbackService over a real loopback socket.
 * The first object after Connect is the name string passed to Connect. Sends from several threads
 * reach the service whole, and in order within each thread. Objects the service sends raise the
 * client's events. With nothing listening, Connect does not throw and sends are dropped until a
 * later Connect succeeds.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MPDisplayAPI;
using Xunit;

namespace MPDisplay.Tests
{
    public class PluginInstanceTests
    {
        [Fact]
        public void SendsFromSeveralThreadsArriveWholeAndInOrder()
        {
            using (var service = new LoopbackService())
            {
                var client = new MPPluginInstance("127.0.0.1", service.Port);
                client.Connect("MPDisplayPlugin");
                // Four threads send 50 properties each, 200 in all. A 5000-byte image makes every
                // object large, so a write torn by another thread would break deserialization of
                // the stream. Order is checked only within each thread, since Parallel.For
                // interleaves them.
                Parallel.For(0, 4, thread =>
                {
                    for (int i = 0; i < 50; i++)
                        client.SendPropertyToMPDisplay(new MPProperty { Tag = "#t" + thread, TagValue = i.ToString(), Image = new byte[5000] });
                });
                // The list and the multi-message are sent after Parallel.For returns, so they must
                // arrive after all 200 properties.
                client.SendGUIListToMPDisplay(new MPGUIList { ListType = GUIListType.MenuList, ListItems = new List<MPGUIListItem> { new MPGUIListItem { Label = "Music" } } });
                client.SendMultiMsgToMPDisplay(new MPMultiMessage { MsgType = MultiMessageType.Equalizer, EQData = new[] { 1, 2 } });

                Assert.Equal("MPDisplayPlugin", service.Next<string>());
                // Next is called 200 times in a row, and each call fails after five seconds if a
                // property is missing.
                var properties = Enumerable.Range(0, 200).Select(i => service.Next<MPProperty>()).ToList();
                for (int thread = 0; thread < 4; thread++)
                    Assert.Equal(Enumerable.Range(0, 50).Select(i => i.ToString()), properties.Where(p => p.Tag == "#t" + thread).Select(p => p.TagValue));
                Assert.All(properties, p => Assert.Equal(5000, p.Image.Length));
                Assert.Equal("Music", service.Next<MPGUIList>().ListItems.Single().Label);
                Assert.Equal(new[] { 1, 2 }, service.Next<MPMultiMessage>().EQData);
                client.Disconnect();
                // Disconnect must close the socket, which the service sees as the end of the
                // stream.
                Assert.True(service.ClientClosed());
            }
        }

        [Fact]
        public void DisplayAnnouncementsAndMessagesRaiseTheirEvents()
        {
            using (var service = new LoopbackService())
            {
                var client = new MPPluginInstance("127.0.0.1", service.Port);
                var users = new BlockingCollection<MPDisplayUser>();
                var messages = new BlockingCollection<MPMessage>();
                client.OnMPDisplayNewUserConnected += (sender, user) => users.Add(user);
                client.OnMPMessageReceived += (sender, displayMessage) => messages.Add(displayMessage);
                client.Connect("MPDisplayPlugin");

                // A collection initializer without new adds to the PropertyWatch list that
                // MPDisplayUser already holds, so this throws if that list starts out null.
                service.Send(new MPDisplayUser { PropertyWatch = { new PropertyValue { PropertyType = PropertyType.Label, PropertyTag = "#title" } } });
                service.Send(new MPMessage { MessageType = MPMessageType.ListSelect, ListIndex = 2, ListText = "Videos" });

                MPDisplayUser received;
                // The events are raised off the test thread, so blocking queues with a five-second
                // wait hand the values over.
                Assert.True(users.TryTake(out received, 5000));
                Assert.Equal("#title", received.PropertyWatch.Single().PropertyTag);
                MPMessage message;
                Assert.True(messages.TryTake(out message, 5000));
                Assert.Equal(MPMessageType.ListSelect, message.MessageType);
                Assert.Equal(2, message.ListIndex);
                Assert.Equal("Videos", message.ListText);
                client.Disconnect();
            }
        }

        [Fact]
        public void ConnectWithNoServiceDoesNotThrowAndSendsAreDropped()
        {
            // Opening a listener on port 0 and stopping it at once yields a free port where
            // nothing is listening.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var client = new MPPluginInstance("127.0.0.1", port);
            client.Connect("MPDisplayPlugin");
            // This property is sent with no connection. After the reconnect, #sent must be the
            // only MPProperty, so this one was dropped rather than queued.
            client.SendPropertyToMPDisplay(new MPProperty { Tag = "#dropped" });
            using (var service = new LoopbackService(port))
            {
                client.Connect("MPDisplayPlugin");
                client.SendPropertyToMPDisplay(new MPProperty { Tag = "#sent" });
                // Drain waits until 700 ms pass with nothing arriving, which gives a queued
                // #dropped time to show up if it were going to.
                var all = service.Drain();
                Assert.Equal("MPDisplayPlugin", all[0]);
                Assert.Equal("#sent", ((MPProperty)all.Single(m => m is MPProperty)).Tag);
                client.Disconnect();
            }
        }
    }
}
