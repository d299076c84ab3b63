// Stand-in for the frame's utility library (namespace PWUtil4), which can't be had here. Own code,
// written from what the plug-in calls: only those classes and members, doing the work that their
// callers and the comments in src/ describe.
using PWID;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace PWUtil4
{
    /// <summary>
    /// Base of every object: descriptor and name through virtual members, and a Dispose that runs
    /// Dispose(bool) once.
    /// </summary>
    public class clsPWBase : IPACTwareDescriptor, IPACTwareInfomation, IDisposable
    {
        private string m_Id = Guid.NewGuid().ToString("B").ToUpperInvariant();
        private bool m_IsDisposed = false;

        ~clsPWBase()
        {
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
                Dispose(false);
            }
        }

        public void Dispose()
        {
            if (!m_IsDisposed)
            {
                m_IsDisposed = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        protected virtual bool Dispose(bool disposing)
        {
            return true;
        }

        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        public virtual string IPACTwareDescriptor_id
        {
            get { return m_Id; }
        }

        public virtual PACTwareEnumObjectTyp IPACTwareDescriptor_typ
        {
            get { return default(PACTwareEnumObjectTyp); }
        }

        public virtual string IPACTwareInfomation_Name
        {
            get { return GetType().Name; }
        }

        string IPACTwareDescriptor.id
        {
            get { return IPACTwareDescriptor_id; }
        }

        PACTwareEnumObjectTyp IPACTwareDescriptor.typ
        {
            get { return IPACTwareDescriptor_typ; }
        }

        string IPACTwareDescriptor.version
        {
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        string IPACTwareInfomation.Name
        {
            get { return IPACTwareInfomation_Name; }
        }
    }

    /// <summary>
    /// The sender that the plug-in's debug module names in the frame's log and error handler.
    /// </summary>
    public class clsDebug : clsPWBase
    {
    }

    /// <summary>
    /// 1-based collection whose items may carry a unique key.
    /// </summary>
    public class clsCollection : ICloneable
    {
        private List<object> m_Items = new List<object>();
        private List<string> m_Keys = new List<string>();
        private object m_SyncRoot = new object();

        /// <summary>
        /// Appends the item; returns false and adds nothing when the key is already there.
        /// </summary>
        public bool Add(object item, string key, object before, object after)
        {
            if (key != null && m_Keys.Contains(key))
            {
                return false;
            }
            m_Items.Add(item);
            m_Keys.Add(key);
            return true;
        }

        /// <summary>
        /// Throws when no item has this key.
        /// </summary>
        public bool Remove(string key)
        {
            int index = m_Keys.IndexOf(key);
            if (key == null || index < 0)
            {
                throw new ArgumentException("No item with key " + key);
            }
            m_Items.RemoveAt(index);
            m_Keys.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// index is a 1-based position or a key; defaultvalue comes back when there is no such item.
        /// </summary>
        public object Item(object index, object defaultvalue)
        {
            int pos = (index is string) ? m_Keys.IndexOf((string)index) + 1 : Convert.ToInt32(index);
            if (pos < 1 || pos > m_Items.Count)
            {
                return defaultvalue;
            }
            return m_Items[pos - 1];
        }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public object SyncRoot
        {
            get { return m_SyncRoot; }
        }

        public object Clone()
        {
            clsCollection copy = new clsCollection();
            copy.m_Items.AddRange(m_Items);
            copy.m_Keys.AddRange(m_Keys);
            return copy;
        }
    }

    public class clsDataItem
    {
        private string m_Text;
        private object m_Tag;

        public clsDataItem(string text, int number, object tag)
        {
            m_Text = text;
            m_Tag = tag;
        }

        public string Text
        {
            get { return m_Text; }
        }

        public object Tag
        {
            get { return m_Tag; }
        }
    }

    public class clsStringUtil
    {
        /// <summary>
        /// Returns the text before the first delimiter and puts it into token; src keeps the text
        /// after it. Without the delimiter all of src is returned and src is left empty.
        /// </summary>
        public static string NextString(ref string src, string delimiter, ref string token, bool ignorecase)
        {
            int pos = src.IndexOf(delimiter, ignorecase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            string before = (pos < 0) ? src : src.Substring(0, pos);
            src = (pos < 0) ? "" : src.Substring(pos + delimiter.Length);
            token = before;
            return before;
        }

        /// <summary>
        /// Fills each %s in turn from the "|"-separated values; one without a value becomes empty.
        /// </summary>
        public static string FillString(string text, string values)
        {
            string[] parts = values.Split('|');
            StringBuilder result = new StringBuilder();
            int start = 0;
            int pos;
            int n = 0;
            while ((pos = text.IndexOf("%s", start, StringComparison.Ordinal)) >= 0)
            {
                result.Append(text, start, pos - start);
                result.Append(n < parts.Length ? parts[n] : "");
                n++;
                start = pos + 2;
            }
            result.Append(text.Substring(start));
            return result.ToString();
        }

        /// <summary>
        /// Turns the \n escape of a language text into a line break.
        /// </summary>
        public static string FormatString(string text)
        {
            return text.Replace("\\n", Environment.NewLine);
        }
    }

    /// <summary>
    /// What the language object needs of the frame: the folder of the language files, which is the
    /// program's folder.
    /// </summary>
    public class clsPACTware
    {
        public string LanguageFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }

    /// <summary>
    /// Texts of the language file &lt;resource name&gt;_&lt;lcid&gt;.lng in the program's folder: plain
    /// INI text, [Section] then key=value lines.
    /// </summary>
    public class clsLanguage
    {
        private clsPACTware m_PACTware;
        private string m_ResourceName;
        private int m_SelectedLCID;
        private Dictionary<string, string> m_Texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public clsLanguage(clsPACTware pactware, string resourcename, string helpfile, string helpfolder, string resourcefolder, int lcid)
        {
            m_PACTware = pactware;
            m_ResourceName = resourcename;
            SetLanguageLcid(lcid, false);
        }

        public void SetLanguageLcid(int lcid, bool reload)
        {
            string file = Path.Combine(m_PACTware.LanguageFolder, m_ResourceName + "_" + lcid.ToString() + ".lng");
            string section = "";
            m_SelectedLCID = lcid;
            m_Texts.Clear();
            if (File.Exists(file))
            {
                foreach (string rawline in File.ReadAllLines(file))
                {
                    string line = rawline.Trim();
                    int pos = line.IndexOf('=');
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        section = line.Substring(1, line.Length - 2).Trim();
                    }
                    else if (pos > 0)
                    {
                        m_Texts[section + "\n" + line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                    }
                }
            }
        }

        public int SelectedLCID
        {
            get { return m_SelectedLCID; }
        }

        public string GetString(string section, string key, string defaultvalue)
        {
            string text;
            return m_Texts.TryGetValue(section + "\n" + key, out text) ? text : defaultvalue;
        }
    }

    /// <summary>
    /// Sets the texts of a control's children from the language: section is the control's Name, key
    /// the child's Name, default the text the child had when the helper was made. Children tagged
    /// "NOLANG" are left alone.
    /// </summary>
    public class clsControlLanguageHelper
    {
        private clsLanguage m_Language;
        private Control m_Control;
        private Dictionary<Control, string> m_DesignTexts = new Dictionary<Control, string>();

        public clsControlLanguageHelper(clsLanguage language, Control control, object owner)
        {
            m_Language = language;
            m_Control = control;
            AddChildren(control);
        }

        private void AddChildren(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (!"NOLANG".Equals(child.Tag))
                {
                    m_DesignTexts[child] = child.Text;
                }
                AddChildren(child);
            }
        }

        public void Update()
        {
            foreach (KeyValuePair<Control, string> child in m_DesignTexts)
            {
                child.Key.Text = m_Language.GetString(m_Control.Name, child.Key.Name, child.Value);
            }
        }

        public string GetString(string key, string defaultvalue)
        {
            return m_Language.GetString(m_Control.Name, key, defaultvalue);
        }
    }

    /// <summary>
    /// XML document whose XPath queries use the prefix x for the document element's namespace.
    /// </summary>
    public class clsXml : XmlDocument
    {
        private XmlNamespaceManager m_NamespaceManager = null;

        public string XmlStream
        {
            get { return OuterXml; }
            set
            {
                LoadXml(value);
                m_NamespaceManager = null;
            }
        }

        public XmlNamespaceManager NamespaceManager
        {
            get
            {
                if (m_NamespaceManager == null)
                {
                    m_NamespaceManager = new XmlNamespaceManager(NameTable);
                    m_NamespaceManager.AddNamespace("x", (DocumentElement != null) ? DocumentElement.NamespaceURI : "");
                }
                return m_NamespaceManager;
            }
        }

        public new XmlNode SelectSingleNode(string xpath)
        {
            return base.SelectSingleNode(xpath, NamespaceManager);
        }

        public string GetInformationByElement(XmlElement element, string name, string defaultvalue)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : defaultvalue;
        }
    }

    public class clsMenu : IPACTwareMenu
    {
        private List<IPACTwareMenuItem> m_Items = new List<IPACTwareMenuItem>();

        public void Add(IPACTwareMenuItem item)
        {
            m_Items.Add(item);
        }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public IPACTwareMenuItem Item(int index)
        {
            return m_Items[index - 1];
        }
    }

    /// <summary>
    /// A menu entry; the frame shows its text and, when it is clicked, calls StartApplication with
    /// its type and typinfo.
    /// </summary>
    public class clsMenuItem : IPACTwareMenuItem
    {
        private string m_Text;
        private bool m_Enabled;
        private PACTwareEnumUserinterfaceType m_Typ;
        private string m_Typinfo;

        public clsMenuItem(string text, bool itemchecked, bool enabled, Icon icon, IPACTwareMenu submenu, PACTwareEnumUserinterfaceType typ, string typinfo)
        {
            m_Text = text;
            m_Enabled = enabled;
            m_Typ = typ;
            m_Typinfo = typinfo;
        }

        string IPACTwareMenuItem.Text
        {
            get { return m_Text; }
        }

        bool IPACTwareMenuItem.Enabled
        {
            get { return m_Enabled; }
        }

        PACTwareEnumUserinterfaceType IPACTwareMenuItem.Typ
        {
            get { return m_Typ; }
        }

        string IPACTwareMenuItem.Typinfo
        {
            get { return m_Typinfo; }
        }
    }

    public class clsProtocol : IPACTwareProtocol
    {
        private string m_Id;
        private string m_Name;

        public clsProtocol(string id, string name)
        {
            m_Id = id;
            m_Name = name;
        }

        string IPACTwareProtocol.Id
        {
            get { return m_Id; }
        }

        string IPACTwareProtocol.Name
        {
            get { return m_Name; }
        }
    }

    public class clsProtocolCollection : IPACTwareProtocolCollection
    {
        private List<IPACTwareProtocol> m_Items = new List<IPACTwareProtocol>();

        public void Add(IPACTwareProtocol protocol)
        {
            m_Items.Add(protocol);
        }

        IPACTwareProtocol IPACTwareProtocolCollection.Item(int index)
        {
            return m_Items[index - 1];
        }

        int IPACTwareProtocolCollection.Count
        {
            get { return m_Items.Count; }
        }
    }

    public class clsProjectNodeActionEventArgs : EventArgs, IDisposable
    {
        public clsProjectNodeActionEventArgs(IPACTwareProjectNode node, bool success)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Base of the plug-in's controls: the frame initialises and unloads them and sets their language
    /// through the virtual members.
    /// </summary>
    public class ctrlPWBase : UserControl, IPACTwareControl, IPACTwareDescriptor
    {
        private string m_Id = Guid.NewGuid().ToString("B").ToUpperInvariant();
        private int m_Language;

        public virtual string IPACTwareDescriptor_id
        {
            get { return m_Id; }
        }

        public virtual bool IPACTwareControl_Initialise(IPACTwareControlEvents eventsink, IPACTwareDescriptor srcobj, PACTwareEnumUserinterfaceType typ, string typinfo)
        {
            return true;
        }

        public virtual bool IPACTwareControl_Unload()
        {
            return true;
        }

        public virtual int IPACTwareControl_Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        bool IPACTwareControl.Initialise(IPACTwareControlEvents eventsink, IPACTwareDescriptor srcobj, PACTwareEnumUserinterfaceType typ, string typinfo)
        {
            return IPACTwareControl_Initialise(eventsink, srcobj, typ, typinfo);
        }

        bool IPACTwareControl.Unload()
        {
            return IPACTwareControl_Unload();
        }

        int IPACTwareControl.Language
        {
            get { return IPACTwareControl_Language; }
            set { IPACTwareControl_Language = value; }
        }

        string IPACTwareDescriptor.id
        {
            get { return IPACTwareDescriptor_id; }
        }

        PACTwareEnumObjectTyp IPACTwareDescriptor.typ
        {
            get { return default(PACTwareEnumObjectTyp); }
        }

        string IPACTwareDescriptor.version
        {
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }
    }

    public class ctrlListView : ListView
    {
    }
}

namespace PWUtil4.Resources
{
    /// <summary>
    /// Writes a name, a version and key/value pairs as plain XML into a stream on Close.
    /// </summary>
    public class PWDataWriter
    {
        private Stream m_Stream;
        private string m_Name;
        private string m_Version;
        private List<KeyValuePair<string, string>> m_Data = new List<KeyValuePair<string, string>>();

        public PWDataWriter(Stream stream, string name, string version)
        {
            m_Stream = stream;
            m_Name = name;
            m_Version = version;
        }

        public void AddData(string key, string value)
        {
            m_Data.Add(new KeyValuePair<string, string>(key, value ?? ""));
        }

        public void Close()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(m_Stream, settings))
            {
                writer.WriteStartElement("PWData");
                writer.WriteAttributeString("name", m_Name);
                writer.WriteAttributeString("version", m_Version);
                foreach (KeyValuePair<string, string> pair in m_Data)
                {
                    writer.WriteStartElement("Data");
                    writer.WriteAttributeString("key", pair.Key);
                    writer.WriteAttributeString("value", pair.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Reads back what PWDataWriter wrote.
    /// </summary>
    public class PWDataReader
    {
        private Dictionary<string, string> m_Data = new Dictionary<string, string>();

        public PWDataReader(Stream stream, bool readall)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlElement item in doc.DocumentElement.SelectNodes("Data"))
            {
                if (!m_Data.ContainsKey(item.GetAttribute("key")))
                {
                    m_Data.Add(item.GetAttribute("key"), item.GetAttribute("value"));
                }
            }
        }

        public bool GetValue(string key, out string value, string defaultvalue)
        {
            bool found = m_Data.TryGetValue(key, out value);
            if (!found)
            {
                value = defaultvalue;
            }
            return found;
        }

        public void Close()
        {
        }
    }
}
