using Frame;
using PWID;
using PWUtil4;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PWDO_TCI.Tests
{
    /// <summary>
    /// Starts stubs/Frame in this process, runs its typed commands and gives back what it printed.
    /// </summary>
    internal sealed class TestFrame : IDisposable
    {
        internal const string TPF =
            "<InvocationInterface xmlns=\"urn:tci\">" +
            "<General PlcName=\"PLC1\" CommServer-ProgID=\"Comm.Server\"/>" +
            "<SubsystemList>" +
            "<SubsystemItem ID=\"S1\" Name=\"Line1\"><DeviceList>" +
            "<DeviceItem DeviceReference=\"R1\" Name=\"Pump\" IsSelected=\"tRuE\"><ParameterList>" +
            "<ParameterItem Name=\"BusAddress\" Value=\"5\"/><ParameterItem Name=\"UserComment\" Value=\"left pump\"/>" +
            "</ParameterList></DeviceItem>" +
            "<DeviceItem DeviceReference=\"R2\" Name=\"Valve\" IsSelected=\"false\"/>" +
            "</DeviceList></SubsystemItem>" +
            "<SubsystemItem ID=\"S2\" Name=\"Line2\"><DeviceList>" +
            "<DeviceItem DeviceReference=\"R3\" Name=\"Motor\"><ParameterList><ParameterItem Name=\"BusAddress\" Value=\"7\"/></ParameterList></DeviceItem>" +
            "</DeviceList></SubsystemItem>" +
            "</SubsystemList></InvocationInterface>";

        private StringWriter m_Out = new StringWriter();
        private TextWriter m_OldOut = Console.Out;
        private TextWriter m_OldError = Console.Error;
        private TextReader m_OldIn = Console.In;
        private clsFrame m_Frame = new clsFrame();

        public TestFrame()
        {
            Console.SetOut(m_Out);
            Console.SetError(TextWriter.Null);
            m_Frame.Start();
        }

        public clsFrame Frame
        {
            get { return m_Frame; }
        }

        /// <summary>
        /// Project node N (1-based), as the frame's project holds it.
        /// </summary>
        public IPACTwareProjectNode Node(int n)
        {
            return ((IPACTwareProjectNodeCollection)m_Frame.Kernel.Project.Nodes).Item(n);
        }

        /// <summary>
        /// What was printed since the last Run began.
        /// </summary>
        public string Output
        {
            get { return m_Out.ToString(); }
        }

        /// <summary>
        /// Runs the commands and returns what they printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            m_Out.GetStringBuilder().Clear();
            foreach (string command in commands)
            {
                m_Frame.Command(command);
            }
            return m_Out.ToString();
        }

        /// <summary>
        /// Runs a command that opens a window, which takes its window commands from input.
        /// </summary>
        public string RunWindow(string command, string input)
        {
            Console.SetIn(new StringReader(input));
            return Run(command);
        }

        /// <summary>
        /// A TCI project file in a new temporary folder, at a path without spaces.
        /// </summary>
        public static string TpfFile(string xml)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tpf");
            File.WriteAllText(file, xml);
            return file;
        }

        public void Dispose()
        {
            m_Frame.Stop();
            Console.SetOut(m_OldOut);
            Console.SetError(m_OldError);
            Console.SetIn(m_OldIn);
        }
    }

    /// <summary>
    /// Records what a node tells its sinks, 1.2 internal events included.
    /// </summary>
    internal class RecordingSink : clsPWBase, IPACTwareProjectNodeEvents, IPACTwareProjectNodeEvents3, IPACTwareProjectNodeIntEvents, IPACTwareProjectNodeIntEvents2
    {
        public List<string> Calls = new List<string>();

        public void OnOnlineState(IPACTwareProjectNode node, PACTwareEnumNodeOnlineState state) { Calls.Add("OnOnlineState " + state); }
        public void OnChangeState(IPACTwareProjectNode node, PACTwareEnumNodeChangeState state) { Calls.Add("OnChangeState " + state); }
        public void OnCaption(IPACTwareProjectNode node, string caption) { Calls.Add("OnCaption " + caption); }
        public void OnAddress(IPACTwareProjectNode node, string oldaddress, string newaddress) { Calls.Add("OnAddress " + oldaddress + ">" + newaddress); }
        public void OnSetTagname(IPACTwareProjectNode node, string oldtagname, string newtagname, bool success) { Calls.Add("OnSetTagname " + oldtagname + ">" + newtagname); }
        public void OnConnect(string systemtag) { Calls.Add("OnConnect " + systemtag); }
        public void OnDisConnect(string systemtag) { Calls.Add("OnDisConnect " + systemtag); }
        public void OnConnect(string systemtag, bool success) { Calls.Add("OnConnect " + systemtag + " " + success); }
        public void OnDisConnect(string systemtag, bool success) { Calls.Add("OnDisConnect " + systemtag + " " + success); }
    }

    /// <summary>
    /// A sink of the 1.1 internal events only.
    /// </summary>
    internal class OldSink : clsPWBase, IPACTwareProjectNodeIntEvents
    {
        public List<string> Calls = new List<string>();

        public void OnConnect(string systemtag) { Calls.Add("OnConnect " + systemtag); }
        public void OnDisConnect(string systemtag) { Calls.Add("OnDisConnect " + systemtag); }
    }
}
