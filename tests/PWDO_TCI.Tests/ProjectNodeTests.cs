/*
 * Checks how the TCI project node reports changes to event sinks and to the project: tag changes,
 * connect and disconnect with and without a loaded TPF, and writes of component data. Each sink
 * records its callbacks as strings, so the tests compare exact order. RecordingSink implements the
 * public and both internal event interfaces, while OldSink implements only the older internal one.
 */
using PWID;
using Xunit;

namespace PWDO_TCI.Tests
{
    public class ProjectNodeTests
    {
        [Fact]
        public void TagnameChangesCaptionTellsSinksAndMarksTheNodeChanged()
        {
            using (TestFrame t = new TestFrame())
            {
                t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF), "add");
                // The node's data is read before the sinks are attached, after which the node
                // counts as unchanged.
                IPACTwareProjectNode node = t.Frame.TciNode();
                ((IPACTwarePersistentData)node).GetData();
                RecordingSink sink = new RecordingSink();
                node.AddEventSink(sink);
                ((IPACTwareProjectNode3)node).AddEventSink3(sink);
                Assert.Equal(PACTwareEnumNodeChangeState.PACTwareUnChanged, node.ChangeState);

                // A new tag sends, in this order, the tag change from the old tag, the change
                // state and the caption, which keeps its PLC prefix.
                Assert.Equal("tag: True\n", t.Run("tag T1"));
                Assert.Equal("<PLC1, T1>TCI Communication", node.Caption);
                Assert.Equal(new[] { "OnSetTagname TCI Communication>T1", "OnChangeState PACTwareChangeActiveNotValid", "OnCaption <PLC1, T1>TCI Communication" }, sink.Calls);
                Assert.Equal(PACTwareEnumNodeChangeState.PACTwareChangeActiveNotValid, node.ChangeState);

                // Setting the same tag again sends no events.
                t.Run("tag T1");
                Assert.Equal(3, sink.Calls.Count);
            }
        }

        [Fact]
        public void ConnectFailsWithoutOrWithServerAndDisconnectGoesOffline()
        {
            using (TestFrame t = new TestFrame())
            {
                t.Run("add");
                IPACTwareProjectNode node = t.Frame.TciNode();
                // The node's id is the system tag passed to connect events.
                string tag = ((IPACTwareDescriptor)node).id;
                RecordingSink sink = new RecordingSink();
                OldSink oldSink = new OldSink();
                node.AddEventSink(sink);
                ((IPACTwareProjectNodeInt)node).AddEventSink(sink);
                ((IPACTwareProjectNodeInt)node).AddEventSink(oldSink);

                // With no TPF loaded, connect fails at once.
                Assert.Equal("ERROR: Connection is not possible. There is no TCI communication object available!\nconnect: False\nonline: PACTwareOnlineNotConnected\n", t.Run("connect"));

                string output = t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF), "connect");
                Assert.Contains("ERROR: Error initializing communication server Comm.Server! Error: ", output);
                Assert.Contains("connect: False\nonline: PACTwareOnlineNotConnected\n", output);
                // Internal sinks receive each failed connect with its result, with the reload's
                // caption change in between, while the older sink gets no connect calls.
                Assert.Equal(new[] { "OnConnect " + tag + " False", "OnCaption <PLC1, TCI Communication>TCI Communication", "OnConnect " + tag + " False" }, sink.Calls);
                Assert.Empty(oldSink.Calls);

                // Disconnect succeeds even though the node never came online, and the older sink
                // hears it too, without a result.
                Assert.Equal("disconnect: True\nonline: PACTwareOnlineNotConnected\n", t.Run("disconnect"));
                Assert.Equal(new[] { "OnOnlineState PACTwareOnlineNotConnected", "OnDisConnect " + tag + " True" }, sink.Calls.GetRange(3, 2));
                Assert.Equal(new[] { "OnDisConnect " + tag }, oldSink.Calls);
            }
        }

        [Fact]
        public void SameComponentDataTwiceTriggersOneProjectChange()
        {
            using (TestFrame t = new TestFrame())
            {
                t.Run("add");
                IPACTwareProjectNode node = t.Frame.TciNode();
                // Baseline for counting project changes.
                int changes = t.Frame.Kernel.Project.Changes;

                node.SetPersistentData(t.Frame.Addin, "R1");
                // Writing the same value again is not counted as a change.
                node.SetPersistentData(t.Frame.Addin, "R1");
                Assert.Equal(changes + 1, t.Frame.Kernel.Project.Changes);
                node.SetPersistentData(t.Frame.Addin, "R2");
                Assert.Equal(changes + 2, t.Frame.Kernel.Project.Changes);
                Assert.Equal("R2", node.GetPersistentData(t.Frame.Addin));
            }
        }
    }
}
