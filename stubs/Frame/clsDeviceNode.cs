// Part of stubs/Frame, the plain stand-in for the frame application: the node of another device DTM
// in the frame's project, with its FDT parameters, and the catalogue node that the frame makes for a
// GSD file.
using Jigfdt.Fdt100;
using PWID;
using PWUtil4;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security;
using System.Xml;

namespace Frame
{
    public class clsDeviceNode : clsPWBase, IPACTwareProjectNode, IDtmParameter
    {
        private string m_Tagname;
        private string m_FdtParameters;
        private IPACTwareCatalogueNode m_CatalogueNode;
        private Dictionary<string, string> m_PersistentData = new Dictionary<string, string>();
        private DateTime m_CreationDate = DateTime.Now;

        public clsDeviceNode(string tagname, string busaddress, IPACTwareCatalogueNode cataloguenode)
        {
            m_Tagname = tagname;
            m_CatalogueNode = cataloguenode;
            m_FdtParameters = "<FDT xmlns=\"x-schema:DTMParameterSchema.xml\"><DtmDevice><BusInformation><MasterSlaveBus busAddress=\""
                + SecurityElement.Escape(busaddress) + "\"/></BusInformation></DtmDevice></FDT>";
        }

        /// <summary>
        /// The busAddress of the node's FDT parameters.
        /// </summary>
        public string BusAddress
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(m_FdtParameters);
                return ((XmlElement)doc.GetElementsByTagName("MasterSlaveBus")[0]).GetAttribute("busAddress");
            }
        }

        string IDtmParameter.GetParameters(string parameterPath)
        {
            return m_FdtParameters;
        }

        bool IDtmParameter.SetParameters(string parameterPath, string xmlDocument)
        {
            m_FdtParameters = xmlDocument;
            return true;
        }

        string IPACTwareProjectNode.GetPersistentData(IPACTwareDescriptor Descriptor)
        {
            string data;
            return m_PersistentData.TryGetValue(Descriptor.id, out data) ? data : "";
        }

        bool IPACTwareProjectNode.SetPersistentData(IPACTwareDescriptor Descriptor, string data)
        {
            m_PersistentData[Descriptor.id] = data;
            return true;
        }

        object IPACTwareProjectNode.GetObjectPointer()
        {
            return this;
        }

        void IPACTwareProjectNode.ReleaseObjectPointer()
        {
        }

        string IPACTwareProjectNode.Caption
        {
            get { return m_Tagname; }
        }

        string IPACTwareProjectNode.Tagname
        {
            get { return m_Tagname; }
        }

        PACTwareEnumProjectNodeTyp IPACTwareProjectNode.Typ
        {
            get { return PACTwareEnumProjectNodeTyp.Undefined; }
        }

        IPACTwareCatalogueNode IPACTwareProjectNode.CatalogueObject
        {
            get { return m_CatalogueNode; }
        }

        string IPACTwareProjectNode.DeviceName
        {
            get { return (m_CatalogueNode != null) ? m_CatalogueNode.Name : ""; }
        }

        IPACTwareProjectNodeCollection IPACTwareProjectNode.Parents
        {
            get { return new clsList(); }
        }

        IPACTwareProjectNodeCollection IPACTwareProjectNode.Childs
        {
            get { return new clsList(); }
        }

        bool IPACTwareProjectNode.AddObjectCallbackObserver(object sink)
        {
            return false;
        }

        bool IPACTwareProjectNode.RemoveObjectCallbackObserver(object sink)
        {
            return false;
        }

        string IPACTwareProjectNode.Comment
        {
            get { return ""; }
        }

        bool IPACTwareProjectNode.Loaded
        {
            get { return true; }
        }

        bool IPACTwareProjectNode.ForceLoad()
        {
            return true;
        }

        PACTwareEnumNodeChangeState IPACTwareProjectNode.ChangeState
        {
            get { return PACTwareEnumNodeChangeState.PACTwareUnChanged; }
        }

        bool IPACTwareProjectNode.Visible
        {
            get { return true; }
            set { }
        }

        string IPACTwareProjectNode.GetPrintStream(PACTwareEnumUserinterfaceType type, string typinfo)
        {
            return "";
        }

        object IPACTwareProjectNode.ObjectPointer
        {
            get { return this; }
        }

        DateTime IPACTwareProjectNode.ChangeDate
        {
            get { return m_CreationDate; }
        }

        DateTime IPACTwareProjectNode.CreationDate
        {
            get { return m_CreationDate; }
        }

        PACTwareEnumNodeOnlineState IPACTwareProjectNode.OnlineState
        {
            get { return PACTwareEnumNodeOnlineState.PACTwareOnlineNotConnected; }
        }

        bool IPACTwareProjectNode.AddEventSink(IPACTwareProjectNodeEvents sink)
        {
            return false;
        }

        bool IPACTwareProjectNode.RemoveEventSink(IPACTwareProjectNodeEvents sink)
        {
            return false;
        }

        Icon IPACTwareProjectNode.Icon
        {
            get { return null; }
        }

        string IPACTwareProjectNode.SortKey
        {
            get { return ""; }
            set { }
        }

        bool IPACTwareProjectNode.PrivateDialogsEnabled
        {
            get { return true; }
            set { }
        }

        event ProjectNodeActionEventHandler IPACTwareProjectNode.OnDeviceNameChanged
        {
            add { }
            remove { }
        }

        event ProjectNodeActionEventHandler IPACTwareProjectNode.OnSortKeyChanged
        {
            add { }
            remove { }
        }

        event ProjectNodeActionEventHandler IPACTwareProjectNode.OnPrivateDialogsEnabledChanged
        {
            add { }
            remove { }
        }
    }

    /// <summary>
    /// Catalogue node of a device described by a GSD file: it requires Profibus DPV1 and its
    /// description is the file's text.
    /// </summary>
    public class clsGsdCatalogueNode : clsPWBase, IPACTwareCatalogueNode
    {
        private string m_Name;
        private string m_Description;
        private clsProtocolCollection m_RequiredProtocols = new clsProtocolCollection();
        private int m_Language;

        public clsGsdCatalogueNode(string name, string description)
        {
            m_Name = name;
            m_Description = description;
            m_RequiredProtocols.Add(new clsProtocol("{036D1499-387B-11D4-86E1-00E0987270B9}", "Profibus_DPV1"));
        }

        string IPACTwareCatalogueNode.Name
        {
            get { return m_Name; }
        }

        string IPACTwareCatalogueNode.Description
        {
            get { return m_Description; }
        }

        IPACTwareProtocolCollection IPACTwareCatalogueNode.RequiredProtocols
        {
            get { return m_RequiredProtocols; }
        }

        IPACTwareProtocolCollection IPACTwareCatalogueNode.SupportedProtocols
        {
            get { return new clsProtocolCollection(); }
        }

        string IPACTwareCatalogueNode.Vendor
        {
            get { return ""; }
        }

        string IPACTwareCatalogueNode.Group
        {
            get { return ""; }
        }

        string IPACTwareCatalogueNode.DeviceTypeid
        {
            get { return ""; }
        }

        bool IPACTwareCatalogueNode.PrivateNode
        {
            get { return false; }
        }

        bool IPACTwareCatalogueNode.Visible
        {
            get { return true; }
            set { }
        }

        int IPACTwareCatalogueNode.Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        Icon IPACTwareCatalogueNode.Icon
        {
            get { return null; }
        }

        IPACTwareDevice IPACTwareCatalogueNode.DeviceObject
        {
            get { return null; }
        }

        bool IPACTwareCatalogueNode.UseCaseSupported(PACTwareEnumDeviceUseCase usecase)
        {
            return false;
        }

        bool IPACTwareCatalogueNode.SetPersistentData(IPACTwareDescriptor Descriptor, string data)
        {
            return false;
        }

        string IPACTwareCatalogueNode.GetPersistentData(IPACTwareDescriptor Descriptor)
        {
            return "";
        }

        bool IPACTwareCatalogueNode.AddEventSink(IPACTwareCatalogueNodeEvents sink)
        {
            return false;
        }

        bool IPACTwareCatalogueNode.RemoveEventSink(IPACTwareCatalogueNodeEvents sink)
        {
            return false;
        }
    }
}
