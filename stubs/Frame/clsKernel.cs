// Part of stubs/Frame, the plain stand-in for the frame application: its kernel, project, database
// and user-interface kernel, as far as the plug-in calls them. Log lines go to standard error, errors
// and messages to standard output.
using PWID;
using PWUtil4;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Frame
{
    /// <summary>
    /// 1-based list that serves as the frame's project node, catalogue and device collections.
    /// </summary>
    public class clsList : List<object>, IPACTwareProjectNodeCollection, IPACTwareCatalogueNodeCollection, IPACTwareDeviceCollection
    {
        IPACTwareProjectNode IPACTwareProjectNodeCollection.Item(object index)
        {
            return (IPACTwareProjectNode)this[(int)index - 1];
        }

        IPACTwareCatalogueNode IPACTwareCatalogueNodeCollection.Item(object index)
        {
            return (IPACTwareCatalogueNode)this[(int)index - 1];
        }

        IPACTwareDevice IPACTwareDeviceCollection.Item(object index)
        {
            return (IPACTwareDevice)this[(int)index - 1];
        }
    }

    public class clsKernel : clsPWBase, IPACTwareKernel, IPACTwareKernel3, IPACTwareKernelInt, IPACTwareAction, IPACTwareErrorHandler, IPACTwareLog, IPACTwareDatabase
    {
        private clsProject m_Project = new clsProject();
        private clsList m_Catalogue = new clsList();
        private clsList m_DeviceObjects = new clsList();
        private List<IPACTwareActionEvents> m_ActionSinks = new List<IPACTwareActionEvents>();
        private List<IPACTwarePersistentData> m_PersistentObjects = new List<IPACTwarePersistentData>();
        private IPACTwareProjectNode m_SelectedProjectNode = null;
        private clsUIKernel m_UIKernel;

        public clsKernel()
        {
            m_UIKernel = new clsUIKernel(this);
        }

        public clsProject Project
        {
            get { return m_Project; }
        }

        public clsList Catalogue
        {
            get { return m_Catalogue; }
        }

        public clsList DeviceObjects
        {
            get { return m_DeviceObjects; }
        }

        public clsUIKernel UIKernel
        {
            get { return m_UIKernel; }
        }

        public List<IPACTwarePersistentData> PersistentObjects
        {
            get { return m_PersistentObjects; }
        }

        /// <summary>
        /// Tells every action sink that the device catalogue was scanned.
        /// </summary>
        public void ScanDeviceCatalogue()
        {
            foreach (IPACTwareActionEvents sink in m_ActionSinks.ToList())
            {
                sink.OnScanDeviceCatalgue(true);
            }
        }

        IPACTwareProject IPACTwareKernel.Project()
        {
            return m_Project;
        }

        IPACTwareCatalogueNodeCollection IPACTwareKernel.Catalogue()
        {
            return m_Catalogue;
        }

        IPACTwareDatabase IPACTwareKernel.Database()
        {
            return this;
        }

        IPACTwareUIKernel IPACTwareKernel.UserInterface()
        {
            return m_UIKernel;
        }

        public IPACTwareProjectNode SelectedProjectNode
        {
            get { return m_SelectedProjectNode; }
            set { m_SelectedProjectNode = value; }
        }

        IPACTwareDeviceCollection IPACTwareKernelInt.DeviceObjects()
        {
            return m_DeviceObjects;
        }

        bool IPACTwareAction.AddEventSink(IPACTwareActionEvents sink)
        {
            m_ActionSinks.Add(sink);
            return true;
        }

        bool IPACTwareAction.RemoveEventSink(IPACTwareActionEvents sink)
        {
            return m_ActionSinks.Remove(sink);
        }

        void IPACTwareErrorHandler.Add(object sender, string text)
        {
            Console.WriteLine("ERROR: " + text);
        }

        void IPACTwareLog.Add(object sender, PACTwareEnumLogTyp typ, string text)
        {
            Console.Error.WriteLine(typ.ToString() + ": " + text);
        }

        void IPACTwareDatabase.AddPersistentObject(IPACTwarePersistentData obj)
        {
            m_PersistentObjects.Add(obj);
        }

        void IPACTwareDatabase.RemovePersistentObject(IPACTwarePersistentData obj)
        {
            m_PersistentObjects.Remove(obj);
        }
    }

    public class clsProject : IPACTwareProject, IPACTwareProject3
    {
        private clsList m_Nodes = new clsList();
        private int m_Changes = 0;

        public clsList Nodes
        {
            get { return m_Nodes; }
        }

        /// <summary>
        /// How often the project was told of a change.
        /// </summary>
        public int Changes
        {
            get { return m_Changes; }
        }

        IPACTwareProjectNodeCollection IPACTwareProject.Collection
        {
            get { return m_Nodes; }
        }

        void IPACTwareProject3.TriggerProjectChange()
        {
            m_Changes++;
        }
    }

    /// <summary>
    /// The user-interface kernel. Calls handed to BeginInvoke wait in a queue that RunQueue works off
    /// on the main thread.
    /// </summary>
    public class clsUIKernel : clsPWBase, IPACTwareUIKernel, IPACTwareUIKernel3, IPACTwareUIKernel4, IPACTwareWindowCollection, IPACTwareGUIThreadInvoker
    {
        private clsKernel m_Kernel;
        private int m_Language = 0;
        private List<IPACTwareUIKernelEvents> m_Sinks = new List<IPACTwareUIKernelEvents>();
        private List<IPACTwareUIKernelEvents4> m_Sinks4 = new List<IPACTwareUIKernelEvents4>();
        private Queue<KeyValuePair<Delegate, object[]>> m_Queue = new Queue<KeyValuePair<Delegate, object[]>>();

        public clsUIKernel(clsKernel kernel)
        {
            m_Kernel = kernel;
        }

        public List<IPACTwareUIKernelEvents> Sinks
        {
            get { return m_Sinks; }
        }

        public List<IPACTwareUIKernelEvents4> Sinks4
        {
            get { return m_Sinks4; }
        }

        public void RunQueue()
        {
            while (m_Queue.Count > 0)
            {
                KeyValuePair<Delegate, object[]> call = m_Queue.Dequeue();
                call.Key.DynamicInvoke(call.Value);
            }
        }

        public int Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        IPACTwareKernel IPACTwareUIKernel.PACTwareKernel()
        {
            return m_Kernel;
        }

        bool IPACTwareUIKernel.AddEventSink(IPACTwareUIKernelEvents sink)
        {
            m_Sinks.Add(sink);
            return true;
        }

        bool IPACTwareUIKernel.RemoveEventSink(IPACTwareUIKernelEvents sink)
        {
            return m_Sinks.Remove(sink);
        }

        bool IPACTwareUIKernel4.AddEventSink4(IPACTwareUIKernelEvents4 sink)
        {
            m_Sinks4.Add(sink);
            return true;
        }

        bool IPACTwareUIKernel4.RemoveEventSink4(IPACTwareUIKernelEvents4 sink)
        {
            return m_Sinks4.Remove(sink);
        }

        PACTwareEnumMessageReturn IPACTwareUIKernel.ShowMessageBox(object owner, string text, string caption, PACTwareEnumMessageTypes typ)
        {
            Console.WriteLine("MESSAGE " + caption + ": " + text);
            return PACTwareEnumMessageReturn.OK;
        }

        /// <summary>
        /// Creates the control that the source names for typ and typinfo, from the source's assembly
        /// (there is no COM here), and shows it in a modal frame window.
        /// </summary>
        public void ShowModalWindow(IPACTwareDescriptor source, PACTwareEnumUserinterfaceType typ, string typinfo)
        {
            string progid = ((IPACTwareControlInformation)source).GetUserInterfaceProgId(typ, typinfo);
            Type type = source.GetType().Assembly.GetTypes().FirstOrDefault(t => t.Name == progid);
            if (type == null)
            {
                Console.WriteLine("no window '" + progid + "'");
                return;
            }
            Control control = (Control)Activator.CreateInstance(type);
            using (clsFrameWindow window = new clsFrameWindow(control))
            {
                ((IPACTwareControl)control).Initialise(window, source, typ, typinfo);
                window.ShowDialog();
                ((IPACTwareControl)control).Unload();
            }
        }

        object IPACTwareGUIThreadInvoker.BeginInvoke(Delegate method, params object[] args)
        {
            KeyValuePair<Delegate, object[]> call = new KeyValuePair<Delegate, object[]>(method, args);
            m_Queue.Enqueue(call);
            return call;
        }
    }
}
