// stubs/Frame, the plain stand-in for the frame application that loads the plug-in, and the plug-in's
// start. It creates the device object and the add-in, joins them as the frame does, and lets a user
// drive them by typed commands, one a line, from standard input. None of the plug-in's logic is here:
// it calls the plug-in and prints what comes back.
using Microsoft.Win32;
using PWDO_TCI;
using PWID;
using PWUtil4;
using System;
using System.IO;

namespace Frame
{
    public class clsFrame : clsPWBase, IPACTwareDeviceEvents, IPACTwareDeviceEvents2
    {
        private clsKernel m_Kernel;
        private clsPWDO m_Device;
        private clsAddin m_Addin;
        private IPACTwareCatalogueNodeCollection m_OfferedNodes = null;

        public static void Main(string[] args)
        {
            clsFrame frame = new clsFrame();
            string line;
            frame.Start();
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                frame.Command(line);
            }
            frame.Stop();
        }

        public clsKernel Kernel
        {
            get { return m_Kernel; }
        }

        public clsPWDO Device
        {
            get { return m_Device; }
        }

        public clsAddin Addin
        {
            get { return m_Addin; }
        }

        /// <summary>
        /// The frame's start: kernel, device object, add-in, then OnInitialisedFinished.
        /// </summary>
        public void Start()
        {
            m_Kernel = new clsKernel();
            m_Device = new clsPWDO();
            ((IPACTwareDeviceInt)m_Device).Initialise(m_Kernel);
            m_Kernel.DeviceObjects.Add(m_Device);
            ((IPACTwareDevice)m_Device).AddEventSink(this);
            ((IPACTwareDevice2)m_Device).AddEventSink(this);
            m_Addin = new clsAddin();
            ((IPACTwareAddinKernel)m_Addin).Initialise(m_Kernel.UIKernel);
            foreach (IPACTwareUIKernelEvents sink in m_Kernel.UIKernel.Sinks.ToArray())
            {
                sink.OnInitialisedFinished();
            }
            m_Kernel.UIKernel.RunQueue();
        }

        public void Stop()
        {
            ((IPACTwareAddinKernel)m_Addin).Unload();
            ((IPACTwareDeviceInt)m_Device).Terminate();
        }

        /// <summary>
        /// Runs one typed command, then the calls that wait in the queue.
        /// </summary>
        public void Command(string line)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, 2);
            string arg = (words.Length > 1) ? words[1].Trim() : "";
            string[] args = arg.Split(' ');
            IPACTwareProjectNode tci = TciNode();
            try
            {
                switch (words[0])
                {
                    case "catalogue":
                        OfferedNodes();
                        for (int i = 1; i <= m_OfferedNodes.Count; i++)
                        {
                            IPACTwareCatalogueNode node = m_OfferedNodes.Item(i);
                            Console.WriteLine(i.ToString() + ": " + node.Name + " | " + node.Vendor + " | " + node.Group + " | " + node.Description);
                        }
                        Console.WriteLine(m_OfferedNodes.Count.ToString() + " catalogue node(s)");
                        break;
                    case "add":
                        if (OfferedNodes().Count == 0)
                        {
                            Console.WriteLine("no TCI catalogue node is offered");
                            break;
                        }
                        Console.WriteLine("create: " + ((IPACTwareDevice)m_Device).CreateNode(null, null, m_OfferedNodes.Item(1)).ToString());
                        break;
                    case "dtm":
                        clsGsdCatalogueNode gsd = null;
                        if (args.Length > 2)
                        {
                            gsd = new clsGsdCatalogueNode(Path.GetFileName(args[2]), File.ReadAllText(args[2]));
                            m_Kernel.Catalogue.Add(gsd);
                        }
                        m_Kernel.Project.Nodes.Add(new clsDeviceNode(args[0], args[1], gsd));
                        break;
                    case "list":
                        List();
                        break;
                    case "select":
                        m_Kernel.SelectedProjectNode = ((IPACTwareProjectNodeCollection)m_Kernel.Project.Nodes).Item(int.Parse(arg));
                        break;
                    case "menu":
                        IPACTwareMenu menu = ((IPACTwareAddinKernel)m_Addin).GetMenu(PACTwareEnumMenuTyp.Metamenu, m_Kernel.SelectedProjectNode);
                        for (int i = 1; menu != null && i <= menu.Count; i++)
                        {
                            Console.WriteLine(i.ToString() + ": " + menu.Item(i).Text + (menu.Item(i).Enabled ? "" : " (disabled)"));
                        }
                        Console.WriteLine(((menu != null) ? menu.Count : 0).ToString() + " menu item(s)");
                        break;
                    case "run":
                        IPACTwareMenuItem item = ((IPACTwareAddinKernel)m_Addin).GetMenu(PACTwareEnumMenuTyp.Metamenu, m_Kernel.SelectedProjectNode).Item(int.Parse(arg));
                        if (item.Enabled)
                        {
                            ((IPACTwareAddinKernel)m_Addin).StartApplication(item.Typ, item.Typinfo);
                        }
                        else
                        {
                            Console.WriteLine("'" + item.Text + "' is disabled");
                        }
                        break;
                    case "about":
                        m_Kernel.UIKernel.ShowModalWindow(m_Addin, PACTwareEnumUserinterfaceType.HelpAbout, "");
                        break;
                    case "tag":
                        Console.WriteLine("tag: " + ((IPACTwareProjectNode3)tci).SetTagname(arg).ToString());
                        break;
                    case "connect":
                        Console.WriteLine("connect: " + ((IPACTwareProjectNodeInt)tci).Connect().ToString());
                        break;
                    case "disconnect":
                        Console.WriteLine("disconnect: " + ((IPACTwareProjectNodeInt)tci).Disconnect().ToString());
                        break;
                    case "scan":
                        m_Kernel.ScanDeviceCatalogue();
                        PrintDPDevices();
                        break;
                    case "save":
                        File.WriteAllText(arg, ((IPACTwarePersistentData)tci).GetData());
                        break;
                    case "open":
                        if (tci != null)
                        {
                            ((IPACTwareDevice)m_Device).DeleteNode(tci, true);
                            m_Kernel.UIKernel.RunQueue();
                        }
                        Console.WriteLine("open: " + ((IPACTwareDeviceInt)m_Device).CreateNodeFromBlob(null, File.ReadAllText(arg)).ToString());
                        break;
                    case "delete":
                        Console.WriteLine("delete: " + ((IPACTwareDevice)m_Device).DeleteNode(tci, true).ToString());
                        break;
                    case "reload":
                        foreach (IPACTwareUIKernelEvents4 sink in m_Kernel.UIKernel.Sinks4.ToArray())
                        {
                            sink.OnSingleInstanceReloaded(arg);
                        }
                        break;
                    case "language":
                        m_Kernel.UIKernel.Language = int.Parse(arg);
                        ((IPACTwareAddinKernel)m_Addin).Language = m_Kernel.UIKernel.Language;
                        ((IPACTwareDevice)m_Device).Language = m_Kernel.UIKernel.Language;
                        Console.WriteLine("add-in: " + ((IPACTwareInfomation)m_Addin).Name);
                        break;
                    case "":
                        break;
                    default:
                        Console.WriteLine("commands: catalogue, add, dtm TAG ADDRESS [GSDFILE], list, select N, menu, run K, about, tag TEXT, connect, disconnect, scan, save FILE, open FILE, delete, reload ARGS, language LCID, quit");
                        break;
                }
                m_Kernel.UIKernel.RunQueue();
                if (tci != null && (words[0] == "connect" || words[0] == "disconnect"))
                {
                    Console.WriteLine("online: " + tci.OnlineState.ToString());
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("failed: " + ex.Message);
            }
        }

        /// <summary>
        /// The project node that is not a device node of the frame's own.
        /// </summary>
        public IPACTwareProjectNode TciNode()
        {
            foreach (object node in m_Kernel.Project.Nodes)
            {
                if (!(node is clsDeviceNode))
                {
                    return (IPACTwareProjectNode)node;
                }
            }
            return null;
        }

        private IPACTwareCatalogueNodeCollection OfferedNodes()
        {
            ((IPACTwareDevice)m_Device).GetCatalogueNodes();
            m_Kernel.UIKernel.RunQueue();
            return m_OfferedNodes;
        }

        private void List()
        {
            IPACTwareProjectNodeCollection nodes = m_Kernel.Project.Nodes;
            for (int i = 1; i <= nodes.Count; i++)
            {
                IPACTwareProjectNode node = nodes.Item(i);
                string line = i.ToString() + (node == m_Kernel.SelectedProjectNode ? "* " : "  ") + node.Caption;
                string device = node.GetPersistentData(m_Addin);
                line += (device != "") ? " | TCI device " + device : "";
                line += (node is clsDeviceNode) ? " | busAddress " + ((clsDeviceNode)node).BusAddress : "";
                Console.WriteLine(line);
            }
            Console.WriteLine(nodes.Count.ToString() + " node(s)");
        }

        private static void PrintDPDevices()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PROFIBUS International\TCI\DP-Devices");
            string[] names = (key != null) ? key.GetSubKeyNames() : new string[0];
            foreach (string name in names)
            {
                Console.WriteLine("DP-Devices\\" + name + " " + string.Join(" ", key.OpenSubKey(name).GetSubKeyNames()));
            }
            Console.WriteLine(names.Length.ToString() + " DP device key(s)");
        }

        void IPACTwareDeviceEvents.OnGetCatalogueNodes(IPACTwareCatalogueNodeCollection nodes)
        {
            m_OfferedNodes = nodes;
        }

        void IPACTwareDeviceEvents.OnCreateNode(IPACTwareProjectNode node)
        {
        }

        void IPACTwareDeviceEvents.OnDeleteNode(IPACTwareProjectNode node)
        {
        }

        void IPACTwareDeviceEvents2.OnCreateNode(IPACTwareProjectNode parent, IPACTwareProjectNode node, bool success)
        {
            if (success && node != null)
            {
                m_Kernel.Project.Nodes.Add(node);
                Console.WriteLine("created: " + node.Caption);
            }
            else
            {
                Console.WriteLine("not created");
            }
        }

        void IPACTwareDeviceEvents2.OnDeleteNode(IPACTwareProjectNode node, bool success)
        {
            if (success)
            {
                m_Kernel.Project.Nodes.Remove(node);
                Console.WriteLine("deleted: " + node.Caption);
            }
            else
            {
                Console.WriteLine("not deleted");
            }
        }
    }
}
