/*
 * Implements a project-tree node that acts as a communication parent. Connect loads a COM
 * communication server by ProgID, and the node forwards FDT communication calls to it; before a
 * connect request is forwarded, a system tag from a device list is written into the request. Event
 * sinks live in three collections keyed by descriptor id, and every notification walks a clone of
 * the matching collection. Connect and Disconnect post their result callbacks through the GUI
 * thread invoker; those callbacks update the online state and notify sinks. Persistent state is
 * serialized by GetData and restored by SetData, and both reset the change flag.
 * UpdateTCIVariables supplies the bus address and server ProgID that Connect and ConnectRequest
 * rely on.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PWCommon;
using PWID;
using PWUtil4;
using PWFDTCONNECTOR;
using Jigfdt.Fdt100;

namespace PWDO_TCI
{
	/// <summary>
	/// One object serves as project node, persistent-data holder, FDT communication proxy and FDT
	/// connector. Most interface members are implemented explicitly, so callers must reach them
	/// through the interface type rather than through a class reference.
	/// </summary>
	public class clsTCIProjectNode : PWUtil4.clsPWBase, IPACTwareProjectNode, IPACTwareProjectNodeInt, IPACTwareProjectNode3, IPACTwareProjectNodeTopology, IPACTwarePersistentData, IFdtCommunication, IPWFDTConnector
	{
		private IPACTwareCatalogueNode m_CatalogueNode = null;
        private IPACTwareDevice m_PWDO = null;
        private clsPWDO m_PWDOInt = null;
		/// <summary>
		/// Persistent data items keyed by descriptor id. Each clsDataItem holds the stored string
		/// in Text and the id in Tag; GetData reads both. SetData replaces the whole collection
		/// rather than merging into it.
		/// </summary>
		private PWUtil4.clsCollection m_PersistentCol = null;
		private System.DateTime m_ChangeDate = System.DateTime.Now;
		private System.DateTime m_CreationDate = System.DateTime.Now;
		/// <summary>
		/// Changes only inside DoConnectCallback and DoDisconnectCallback, and only when the
		/// reported result is success.
		/// </summary>
		private PWID.PACTwareEnumNodeOnlineState m_OnlineState = PWID.PACTwareEnumNodeOnlineState.PACTwareOnlineNotConnected;
		/// <summary>
		/// The three sink collections are all keyed by the sink's descriptor id. This one holds
		/// IPACTwareProjectNodeEvents sinks; m_CallbackIntCol holds internal connect/disconnect
		/// sinks, and m_Callback3Col holds IPACTwareProjectNodeEvents3 sinks.
		/// </summary>
		private PWUtil4.clsCollection m_CallbackCol = null;
		private PWUtil4.clsCollection m_CallbackIntCol = null;
		private PWUtil4.clsCollection m_Callback3Col = null;
		private string m_Comment = "";
		private string m_Tagname = "";
        /// <summary>
        /// Set from the TPF description's PLCName in UpdateTCIVariables; it is the first part of
        /// the caption and the value returned as IPACTwareProjectNode3.Address.
        /// </summary>
        private string m_BusAddress = "";
		private string m_Caption = "";
		private clsProjectNodeCollection m_ParentCol = null;
		private clsProjectNodeCollection m_ChildrenCol = null;
		private bool m_Changed = false;
        /// <summary>
        /// ProgID that Connect resolves to a COM type. When it is empty, Connect logs an error and
        /// reports failure without trying to create anything.
        /// </summary>
        private string m_CommObjectProgId = "";
		private PWUtil4.clsProtocolCollection m_SupportedProtocollCol = null;
		private PWUtil4.clsProtocolCollection m_RequiredProtocollCol = null;
		private Icon m_Icon = null;
		/// <summary>
		/// Created by Connect and set to null by Disconnect. Every IFdtCommunication member
		/// forwards to it only while it is non-null; otherwise it returns false or an empty string.
		/// </summary>
		private IFdtCommunication m_CommServer = null;
		/// <summary>
		/// Filled lazily from the base descriptor id on first read, or restored by SetData, so a
		/// saved node keeps the same id after it is loaded again.
		/// </summary>
		private string m_SystemTag = "";
        /// <summary>
        /// Used by ConnectRequest to map a bus address to a device reference; when it is null,
        /// frames are forwarded unchanged.
        /// </summary>
        private clsTPFDescription m_TpfDesc = null;
        private string m_SortKey = "";
        private bool m_PrivateDialogsEnabled = true;

        /// <summary>
        /// The pwdo argument must be a clsPWDO, because the cast on the next lines throws
        /// otherwise. An empty persistentdata string means a new node; any other value is parsed as
        /// data written earlier by GetData.
        /// </summary>
        internal clsTCIProjectNode(IPACTwareCatalogueNode cataloguenode, IPACTwareDevice pwdo, string busaddress, string commobjectprogid, string persistentdata)
		{
			m_CatalogueNode = cataloguenode;
			m_PWDO = pwdo;
            m_PWDOInt = (clsPWDO)pwdo;
			m_PersistentCol = new PWUtil4.clsCollection();
			m_CallbackCol = new PWUtil4.clsCollection();
			m_CallbackIntCol = new PWUtil4.clsCollection();
			m_Callback3Col = new PWUtil4.clsCollection();
			m_ParentCol = new clsProjectNodeCollection();
			m_ChildrenCol = new clsProjectNodeCollection();
			m_SupportedProtocollCol = new PWUtil4.clsProtocolCollection();
			// The node advertises exactly one supported protocol, the one identified by
			// clsConsts.CPROFIBUSDPV1_ID. The required-protocol collection stays empty.
			m_SupportedProtocollCol.Add(new clsProtocol(clsConsts.CPROFIBUSDPV1_ID, clsConsts.CPROFIBUSDPV1_DESC));
			m_RequiredProtocollCol = new PWUtil4.clsProtocolCollection();
			// Loads the icon from an embedded resource scoped to this type's namespace; a missing
			// resource makes construction throw.
			m_Icon = new Icon(GetType(), "COMMUNICATION.ICO");
			// Initial tag name comes from the catalogue entry; SetData may overwrite it on the
			// next lines.
			m_Tagname = cataloguenode.Name;
            m_BusAddress = busaddress;
            m_CommObjectProgId = commobjectprogid;
			// Registers with the project database before SetData runs, and Dispose removes the
			// node again.
			m_PWDOInt.PWBO.Database().AddPersistentObject(this);

			if (persistentdata != "")
			{
				((IPACTwarePersistentData) this).SetData(persistentdata);
			}
			else
			{
				// A brand-new node starts as changed so that it gets saved. The flag is set
				// directly because no sinks can be registered yet.
				m_Changed = true;
			}

            // Builds the caption from the restored tag name and address without notifying anyone,
            // since no sinks exist during construction.
            this.UpdateCaption(false);
		}

		/// <summary>
		/// On an explicit dispose, releases the collections and the icon and unregisters from the
		/// database. In both paths it then drops every reference. Returns true unless an exception
		/// was caught and reported.
		/// </summary>
		protected override bool Dispose(bool disposing)
		{
			bool bResult = false;

			try
			{
				modDebug.TraceIn();

				if (disposing)
				{
					m_ParentCol.Dispose();
					m_ChildrenCol.Dispose();
					m_Icon.Dispose();

                    // Every link in the chain to the database is checked, so disposal still
                    // finishes when the device or its PWBO is already gone.
                    if(m_PWDOInt != null
                       && m_PWDOInt.PWBO != null
                       && m_PWDOInt.PWBO.Database() != null)
                    {
					    m_PWDOInt.PWBO.Database().RemovePersistentObject(this);
                    }
				}

				m_PersistentCol = null;
				m_CallbackCol = null;
				m_CallbackIntCol = null;
				m_Callback3Col = null;
				m_ParentCol = null;
				m_ChildrenCol = null;
				m_SupportedProtocollCol = null;
				m_RequiredProtocollCol = null;
				m_CatalogueNode = null;
				m_PWDO = null;
                m_PWDOInt = null;
				m_Icon = null;

				bResult = true;

				modDebug.TraceOut();
			}
			catch(System.Exception exp)
			{
				modDebug.ShowExeption(exp);
			}

			return bResult;
		}

        /// <summary>
        /// The signature matches the single-element object array passed to BeginInvoke, which
        /// carries the connect or disconnect result.
        /// </summary>
        private delegate void ConnectDisconnectCallbackDelegate(bool success);
        private void DoConnectCallback(bool success)
        {
            try
            {
                modDebug.TraceIn();

                if (!IsDisposed)
                {
		            // Iterating a clone lets sinks add or remove themselves during a callback
		            // without changing the loop's Count.
		            PWUtil4.clsCollection cbcol = (PWUtil4.clsCollection)this.m_CallbackCol.Clone();
		            IPACTwareProjectNodeEvents pnsink;
                    int u=0;
                    object anyonlinesink = null;

		            if(success)
		            {
			            m_OnlineState = PWID.PACTwareEnumNodeOnlineState.PACTwareOnlineConnected;

			            // The collections are 1-based, so indices run from 1 through Count
			            // inclusive.
			            for(u = 1; u <= cbcol.Count; ++u)
			            {
				            pnsink = cbcol.Item(u, null) as IPACTwareProjectNodeEvents;
				            pnsink.OnOnlineState(this, PWID.PACTwareEnumNodeOnlineState.PACTwareOnlineConnected);
			            }
		            }

		            cbcol = (PWUtil4.clsCollection)this.m_CallbackIntCol.Clone();

		            for(u=1; u <= cbcol.Count; u++)
		            {
			            anyonlinesink = cbcol.Item(u, null);

			            // Sinks implementing the newer interface receive the result either way.
			            // Older sinks only have a success callback, so on failure they are skipped
			            // entirely.
			            if(anyonlinesink is IPACTwareProjectNodeIntEvents2)
			            {
				            // DTM 1.2 Interface available
				            ((IPACTwareProjectNodeIntEvents2)anyonlinesink).OnConnect(m_SystemTag, success);
			            }
			            else if(success && anyonlinesink is IPACTwareProjectNodeIntEvents)
			            {
				            // DTM 1.1 Support (no negative callback available)
				            ((IPACTwareProjectNodeIntEvents)anyonlinesink).OnConnect(m_SystemTag);
			            }
		            }
                }

                modDebug.TraceOut();
            }
            catch (System.Exception exp) { modDebug.ShowExeption(exp); }
        }

        private void DoDisconnectCallback(bool success)
        {
            try
            {
                modDebug.TraceIn();

                if (!IsDisposed)
                {
		            // Mirrors DoConnectCallback: on success the state returns to not-connected and
		            // node sinks are told; internal sinks are told afterwards.
		            PWUtil4.clsCollection cbcol = (PWUtil4.clsCollection)this.m_CallbackCol.Clone();
                    IPACTwareProjectNodeEvents pnsink;
                    int u = 0;
                    object anyonlinesink = null;

		            if(success)
		            {
			            m_OnlineState = PWID.PACTwareEnumNodeOnlineState.PACTwareOnlineNotConnected;
			            for(u = 1; u <= cbcol.Count; ++u)
			            {
				            pnsink = cbcol.Item(u, null) as IPACTwareProjectNodeEvents;
				            pnsink.OnOnlineState(this, PWID.PACTwareEnumNodeOnlineState.PACTwareOnlineNotConnected);
			            }
		            }

		            cbcol = (PWUtil4.clsCollection)this.m_CallbackIntCol.Clone();

		            for(u = 1; u <= cbcol.Count; ++u)
		            {
			            anyonlinesink = cbcol.Item(u, null);

			            if(anyonlinesink is IPACTwareProjectNodeIntEvents2)
			            {
				            // DTM 1.2 Interface available
				            ((IPACTwareProjectNodeIntEvents2)anyonlinesink).OnDisConnect(m_SystemTag, success);
                        }
			            else if(success && anyonlinesink is IPACTwareProjectNodeIntEvents)
			            {
				            // DTM 1.1 Support (no negative callback available)
				            ((IPACTwareProjectNodeIntEvents)anyonlinesink).OnDisConnect(m_SystemTag);
                        }
		            }
                }

                modDebug.TraceOut();
            }
            catch (System.Exception exp) { modDebug.ShowExeption(exp); }
        }

        /// <summary>
        /// Looks up the message text for id in the device's main language and posts it to the PWBO
        /// error handler with this node as the source.
        /// </summary>
        private void ShowLogError(int id)
        {
            ((IPACTwareErrorHandler)this.m_PWDOInt.PWBO).Add(this, modMessage.GetMessage(this.m_PWDOInt.MainLanguage, id));
        }

        private void ShowLogError(int id, string fstr)
        {
            string str = modMessage.GetMessage(this.m_PWDOInt.MainLanguage, id);
            // Inserts fstr into the message template. Connect passes the ProgID and the failure
            // text joined by '|', for example the ProgID followed by '|Type not found'; how the
            // parts are placed depends on FillString.
            str = PWUtil4.clsStringUtil.FillString(str, fstr);
            ((IPACTwareErrorHandler)this.m_PWDOInt.PWBO).Add(this, str);
        }

        /// <summary>
        /// Does nothing when the flag already has the requested value. Otherwise it stamps the
        /// change date and tells node sinks the new state.
        /// </summary>
        private void SetChangeFlag(bool newflag)
		{
			if(newflag != this.m_Changed)
			{
				this.m_Changed = newflag;
				this.m_ChangeDate = System.DateTime.Now;


				clsCollection cbcol = (clsCollection)this.m_CallbackCol.Clone();
				IPACTwareProjectNodeEvents pnsink = null;
				PACTwareEnumNodeChangeState cs = PACTwareEnumNodeChangeState.PACTwareChangeNotActiveNotValid;
				int u;

				// Uses the same mapping as the ChangeState property: changed gives
				// ChangeActiveNotValid and unchanged gives UnChanged, so the initial value is
				// never sent.
				if(m_Changed)
				{
					cs = PACTwareEnumNodeChangeState.PACTwareChangeActiveNotValid;
				}
				else
				{
					cs = PACTwareEnumNodeChangeState.PACTwareUnChanged;
				}

				for(u = 1; u <= cbcol.Count; ++u)
				{
					pnsink = cbcol.Item(u, null) as IPACTwareProjectNodeEvents;
					if(pnsink != null)
					{
						pnsink.OnChangeState(this, cs);
					}
				}
			}
		}

		/// <summary>
		/// Composes the caption from the bus address, the tag name and the device-name constant.
		/// With address "5" and tag "PLC1" it becomes "&lt;5, PLC1&gt;" followed by
		/// clsConsts.CTCI_DEVICE_NAME. With both empty, only the constant remains and no angle
		/// brackets appear.
		/// </summary>
		private void UpdateCaption(bool docallbacks)
        {
            string str = "";

            if (this.m_BusAddress != "")
            {
                str = str + (str != "" ? ", " : "") + this.m_BusAddress;
            }
            if (this.m_Tagname != "")
            {
                str = str + (str != "" ? ", " : "") + this.m_Tagname;
            }
            if (str != "")
            {
                str = "<" + str + ">";
            }

            // DTM Name
            str += clsConsts.CTCI_DEVICE_NAME;

            // Sinks are notified only when the text actually changed, and only if the caller asks
            // for callbacks.
            if (str != this.m_Caption)
            {
                this.m_Caption = str;

                if (docallbacks)
                {
                    IPACTwareProjectNodeEvents events = null;
                    clsCollection callbackCol = (clsCollection)this.m_CallbackCol.Clone();

                    for (int u = 1; u <= callbackCol.Count; u++)
					{
						events = callbackCol.Item(u, null) as IPACTwareProjectNodeEvents;
                        events.OnCaption(this, this.m_Caption);
					}
                }

            }
        }

        /// <summary>
        /// Applies a TPF description, which may be null. It stores the description for
        /// ConnectRequest, takes the communication ProgID, and updates the bus address with
        /// notifications.
        /// </summary>
        internal void UpdateTCIVariables(clsTPFDescription tpfdesc)
        {
            try
            {
                modDebug.TraceIn();

                if (!IsDisposed)
                {
                    string addr = "";
                    string commprogid = "";

                    this.m_TpfDesc = tpfdesc;

                    // A null description clears both the address and the ProgID, so a later
                    // Connect will report that no communication is available.
                    if (tpfdesc != null)
                    {
                        addr = tpfdesc.PLCName;
  	                    commprogid = tpfdesc.CommServerProgId;
                    }

                    // The ProgID is replaced even when the address stays the same.
                    this.m_CommObjectProgId = commprogid;

                    if(addr != this.m_BusAddress)
                    {
	                    IPACTwareProjectNodeEvents3 events = null;
	                    clsCollection cbcol = (clsCollection) this.m_Callback3Col.Clone();
	                    int u = 0;

                        for(u = 1; u <= cbcol.Count; u++)
		                {
			                events = cbcol.Item(u, null) as IPACTwareProjectNodeEvents3;
			                if(events != null)
			                {
				                // Events3 sinks receive the old and new address before the field
				                // is overwritten, so m_BusAddress still holds the old value here.
				                events.OnAddress(this, this.m_BusAddress, addr);
			                }
		                }

                        this.m_BusAddress = addr;

                        // Rebuilds the caption with the new address and fires OnCaption if the
                        // text differs.
                        this.UpdateCaption(true);
		            }
                }

                modDebug.TraceOut();
            }
            catch (System.Exception exp) { modDebug.ShowExeption(exp); }
        }

		#region IPACTwareDescriptor implementation

		/// <summary>
		/// Inherited from clsBase.
		/// Only used for assignment of the tree nodes
		/// between Object and Project tree
		/// With PWID 4.8 identification of the object slots will
		/// be done with a string
		/// </summary>
		public override string IPACTwareDescriptor_id
        {
            get
            {
                // The base id is fetched only while no system tag is known. Once restored or
                // cached, the value stays fixed for the node's lifetime.
                if(m_SystemTag == "")
                {
                    m_SystemTag = base.IPACTwareDescriptor_id;
                }
                return m_SystemTag;
            }
        }

		/// <summary>
		/// Inherited from clsBase.
		/// Only used for assignment of the tree nodes
		/// </summary>
		public override PWID.PACTwareEnumObjectTyp IPACTwareDescriptor_typ
        {
			get
			{
                return PWID.PACTwareEnumObjectTyp.PACTwareProject;
			}
		}

		#endregion IPACTwareDescriptor implementation

		#region IPACTwareProjectNode implementation

		// Dataflow
		// ProjectSubtree, Parent, Childs
		IPACTwareProjectNodeCollection IPACTwareProjectNode.Parents
        {
            get
            {
                // The parent collection is created empty in the constructor and nothing in this
                // class fills it.
                return this.m_ParentCol;
            }
        }

		IPACTwareProjectNodeCollection IPACTwareProjectNode.Childs
        {
            get
            {
                return this.m_ChildrenCol;
            }
        }

		// Callback: IPACTwareProjectNodeChildCallback
		bool IPACTwareProjectNode.AddObjectCallbackObserver(object sink)
        {
            return false;
        }

		bool IPACTwareProjectNode.RemoveObjectCallbackObserver(object sink)
        {
            return false;
        }

		// Objekt zugehörig
		IPACTwareCatalogueNode IPACTwareProjectNode.CatalogueObject
        {
            get
            {
                return this.m_CatalogueNode;
            }
        }

		// Persistent Data
		string IPACTwareProjectNode.GetPersistentData(IPACTwareDescriptor Descriptor)
		{
			// Returns the text stored under the descriptor's id, or an empty string when nothing
			// is stored or the node is disposed.
			string str = "";

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					PWUtil4.clsDataItem itm = m_PersistentCol.Item(Descriptor.id, null) as PWUtil4.clsDataItem;
					if(itm != null)
					{
						str = itm.Text;
                    }
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return str;
		}

		/// <summary>
		/// Stores data under the descriptor's id, replacing an existing entry only when its text
		/// differs. Returns true whenever the node is not disposed.
		/// </summary>
		bool IPACTwareProjectNode.SetPersistentData(IPACTwareDescriptor Descriptor, string data)
		{
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					PWUtil4.clsDataItem itm = null;

					lock(m_PersistentCol.SyncRoot)
					{
						itm = m_PersistentCol.Item(Descriptor.id, null) as PWUtil4.clsDataItem;
						if(itm != null)
						{
							// If the same text is stored again, itm stays non-null, so neither the
							// collection nor the project changes.
							if(itm.Text != data)
							{
								m_PersistentCol.Remove(Descriptor.id);
								itm = null;
							}
						}

						if(itm == null)
						{
							m_PersistentCol.Add(new PWUtil4.clsDataItem(data, 0, Descriptor.id), Descriptor.id, null, null);
						}
					}

					// A null itm here means a new or different value was written. Only then is the
					// project told that it changed; this node's own change flag is left as it is.
					if(itm == null && m_PWDOInt.PWBO != null)	// Es wurde etwas neues eingetragen
					{
						PWID.IPACTwareProject3 project = m_PWDOInt.PWBO.Project() as PWID.IPACTwareProject3;
						if(project != null)	// Sollte immer so sein
						{
							project.TriggerProjectChange();	// Informiert die globale Sicht
						}
					}

					bResult = true;
                }

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
		}

		// Comment
		string IPACTwareProjectNode.Comment
        {
            get
            {
                return this.m_Comment;
            }
        }

		// Load-Flag
		bool IPACTwareProjectNode.Loaded
        {
            get
            {
                // Nothing is loaded lazily, so the node always reports itself as loaded and
                // ForceLoad always succeeds.
                return true;
            }
        }

		bool IPACTwareProjectNode.ForceLoad()
        {
            return true;
        }

		// Chang State
		PWID.PACTwareEnumNodeChangeState IPACTwareProjectNode.ChangeState
        {
			get
			{
				PWID.PACTwareEnumNodeChangeState state = PWID.PACTwareEnumNodeChangeState.PACTwareChangeNotActiveNotValid;

				if(this.m_Changed)
				{
					state = PWID.PACTwareEnumNodeChangeState.PACTwareChangeActiveNotValid;
				}
				else
				{
					state = PWID.PACTwareEnumNodeChangeState.PACTwareUnChanged;
				}

				return state;
			}
        }

        // Visible
        bool IPACTwareProjectNode.Visible
        {
            // The node is always visible; the setter ignores the value.
            get
            {
                return true;
            }

			set
			{
			}
        }

		string IPACTwareProjectNode.Tagname
        {
            get
			{
				return m_Tagname;
			}
        }

		PWID.PACTwareEnumProjectNodeTyp IPACTwareProjectNode.Typ
        {
            get
            {
                return PWID.PACTwareEnumProjectNodeTyp.PACTwareNodeProject;
            }
        }

		// Caption
		string IPACTwareProjectNode.Caption
        {
            get
            {
                return this.m_Caption;
            }
        }

		// GetPrintStream
		string IPACTwareProjectNode.GetPrintStream(
			PWID.PACTwareEnumUserinterfaceType type,
			string typinfo)
        {
            return "";
        }

		// Das zuletzt geöffnete Interface
		object IPACTwareProjectNode.ObjectPointer
        {
            get
            {
                return null;
            }
        }

		System.DateTime IPACTwareProjectNode.ChangeDate
        {
            get
            {
                return this.m_ChangeDate;
            }
        }

		PWID.PACTwareEnumNodeOnlineState IPACTwareProjectNode.OnlineState
        {
            get
            {
                return this.m_OnlineState;
            }
        }

		/// <summary>
		/// The sink must also implement IPACTwareDescriptor, because its id is the collection key.
		/// Other sinks are rejected and false is returned.
		/// </summary>
		bool IPACTwareProjectNode.AddEventSink(PWID.IPACTwareProjectNodeEvents sink)
		{
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					PWID.IPACTwareDescriptor descr = sink as PWID.IPACTwareDescriptor;
					if(descr != null)
					{
						bResult = m_CallbackCol.Add(sink, descr.id, null, null);
					}
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
		}

        /// <summary>
        /// Removes the sink by its descriptor id, so any object with the same id removes the
        /// registered entry.
        /// </summary>
        bool IPACTwareProjectNode.RemoveEventSink(PWID.IPACTwareProjectNodeEvents sink)
        {
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					PWID.IPACTwareDescriptor descr = sink as PWID.IPACTwareDescriptor;
					if(descr != null)
					{
						bResult = m_CallbackCol.Remove(descr.id);
					}
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
        }

        System.DateTime IPACTwareProjectNode.CreationDate
        {
            get
            {
                return this.m_CreationDate;
            }
        }

		Icon IPACTwareProjectNode.Icon
        {
			get
			{
				return m_Icon;
			}
        }

		string IPACTwareProjectNode.DeviceName
        {
			get
			{
                // Reads the catalogue node each time, so this value does not follow SetTagname.
                return m_CatalogueNode.Name;
			}
		}

        /// <summary>
        /// Handlers attached to this event are discarded, so it never fires.
        /// </summary>
        event PWID.ProjectNodeActionEventHandler IPACTwareProjectNode.OnDeviceNameChanged
        {
			add
			{
			}
			remove
			{
			}
        }

        public event PWID.ProjectNodeActionEventHandler OnSortKeyChanged;

        string IPACTwareProjectNode.SortKey
        {
			get
			{
				return m_SortKey;
			}

			// The event fires on every assignment, even when the value is unchanged. The event
			// args are disposed once all handlers have returned.
			set
			{
				m_SortKey = value;

                if (this.OnSortKeyChanged != null)
                {
                    using (clsProjectNodeActionEventArgs e = new clsProjectNodeActionEventArgs(this, true))
                    {
                        this.OnSortKeyChanged(this, e);
                    }
                }
            }
		}

        public event PWID.ProjectNodeActionEventHandler OnPrivateDialogsEnabledChanged;

        bool IPACTwareProjectNode.PrivateDialogsEnabled
        {
			get
			{
				return m_PrivateDialogsEnabled;
			}

			// Same pattern as SortKey: the value is stored and OnPrivateDialogsEnabledChanged
			// fires on every assignment.
			set
			{
				m_PrivateDialogsEnabled = value;

                if (this.OnPrivateDialogsEnabledChanged != null)
                {
                    using (clsProjectNodeActionEventArgs e = new clsProjectNodeActionEventArgs(this, true))
                    {
                        this.OnPrivateDialogsEnabledChanged(this, e);
                    }
                }
            }
        }

        object IPACTwareProjectNode.GetObjectPointer()
        {
            return null;
        }

        void IPACTwareProjectNode.ReleaseObjectPointer()
        {
        }

        #endregion IPACTwareProjectNode implementation

		#region IPACTwareProjectNode3 implementation

        // IPACTwareProjectNodeCallback3
        bool IPACTwareProjectNode3.AddEventSink3(IPACTwareProjectNodeEvents3 sink)
        {
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					PWID.IPACTwareDescriptor descr = sink as PWID.IPACTwareDescriptor;
					if(descr != null)
					{
						bResult = m_Callback3Col.Add(sink, descr.id, null, null);
					}
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
        }

        bool IPACTwareProjectNode3.RemoveEventSink3(IPACTwareProjectNodeEvents3 sink)
        {
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					PWID.IPACTwareDescriptor descr = sink as PWID.IPACTwareDescriptor;
					if(descr != null)
					{
						bResult = m_Callback3Col.Remove(descr.id);
					}
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
        }

        string IPACTwareProjectNode3.Address
        {
			get
			{
				return m_BusAddress;
			}
		}

		// Das zuletzt geöffnete Interface
		object IPACTwareProjectNode3.GetObjectPointer()
		{
			return null;
		}

        PWID.PACTwareEnumDeviceChangeState IPACTwareProjectNode3.DeviceChangeState
        {
			get
			{
				return PWID.PACTwareEnumDeviceChangeState.PACTwareDeviceUnchanged;
			}
		}

		/// <summary>
		/// Returns true for any call on a live node, including when the name is unchanged. A real
		/// change notifies Events3 sinks, marks the node changed and refreshes the caption.
		/// </summary>
		bool IPACTwareProjectNode3.SetTagname(string tagname)
        {
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					bResult = true;

					if(m_Tagname != tagname)
					{
						IPACTwareProjectNodeEvents3 events = null;
						clsCollection cbcol = (clsCollection)this.m_Callback3Col.Clone();
						int u;

						for(u = 1; u <= cbcol.Count; ++u)
						{
							events = cbcol.Item(u, null) as IPACTwareProjectNodeEvents3;
							if(events != null)
							{
								// Sinks get the old name and the new one before the field changes,
								// in the same order UpdateTCIVariables uses for addresses.
								events.OnSetTagname(this, m_Tagname, tagname, true);
							}
						}

						m_Tagname = tagname;

						// Setting the change flag tells node sinks the node is dirty, and the next
						// GetData clears the flag again.
						this.SetChangeFlag(true);

						this.UpdateCaption(true);
					}
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
        }

        PWID.PACTwareEnumProjectNodeState IPACTwareProjectNode3.ProjectNodeState
        {
			get
			{
				// The node always reports the locked state and an unchanged device state.
				return PWID.PACTwareEnumProjectNodeState.PACTwareLocked;
			}
		}

		void IPACTwareProjectNode3.ReleaseObjectPointer()
		{
		}

        #endregion IPACTwareProjectNode3 implementation

		#region IPACTwareProjectNodeInt implementation

		// IPACTwareProjectNodeInt
        bool IPACTwareProjectNodeInt.Cancel()
        {
            return false;
        }

        /// <summary>
        /// Dropping the server reference is all that disconnecting does, so it always reports
        /// success on a live node. Sinks hear about it later through the posted
        /// DoDisconnectCallback.
        /// </summary>
        bool IPACTwareProjectNodeInt.Disconnect()
        {
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

			    if (!this.IsDisposed)
			    {
                    this.m_CommServer = null;

					bResult = true;

                    if(m_PWDOInt != null)
                    {
                        ((IPACTwareGUIThreadInvoker)m_PWDOInt.PWPOUiKernel).BeginInvoke(new ConnectDisconnectCallbackDelegate(this.DoDisconnectCallback), new object[] { bResult});
                    }
	            }

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
        }

        /// <summary>
        /// Returns a boxed bool: true only for the cancel and asynchronous capabilities, and false
        /// for every other function.
        /// </summary>
        object IPACTwareProjectNodeInt.FunctionAvailable(PWID.PACTwareEnumNodeFunction typ)
        {
			bool bResult = false;

		    switch (typ)
		    {
                case PWID.PACTwareEnumNodeFunction.PACTwareCancelSupported:
                case PWID.PACTwareEnumNodeFunction.PACTwareAsynchron_Supported:
                    bResult = true;
                    break;

                default:
                    break;
		    }

            return bResult;
        }

        bool IPACTwareProjectNodeInt.StartProjectDownload()
        {
            return false;
        }

        IPACTwareDevice IPACTwareProjectNodeInt.DeviceObject
        {
            get
            {
                return this.m_PWDO;
            }
        }

        bool IPACTwareProjectNodeInt.Download()
        {
            return false;
        }

        bool IPACTwareProjectNodeInt.EndProjectDownload()
        {
            return false;
        }

        string IPACTwareProjectNodeInt.StartApplication(
			PWID.PACTwareEnumUserinterfaceType typ,
			string typinfo)
        {
            return null;
        }

        /// <summary>
        /// Resolves the stored ProgID, creates the COM server and keeps it as m_CommServer. Every
        /// failure is logged rather than thrown. The result is also posted to DoConnectCallback so
        /// that sinks learn of failure as well as success.
        /// </summary>
        bool IPACTwareProjectNodeInt.Connect()
        {
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if (!this.IsDisposed)
				{
                    if (m_CommObjectProgId == "")
                    {
                        ShowLogError(modMessage.MSG_NO_TCI_COMMUNICATION_AVAILABLE);
                    }
                    else
                    {
                        System.Type server = null;

                        try
                        {
                            // Returns null when the ProgID is not registered; that case is logged
                            // as "Type not found".
                            server = System.Type.GetTypeFromProgID( m_CommObjectProgId );
                            if(server == null)
                            {
                                ShowLogError(modMessage.MSG_NO_TCI_COMMUNICATION_INIT_ERROR, m_CommObjectProgId + "|Type not found");
                            }
                        }
                        catch (System.Exception exp)
                        {
                            ShowLogError(modMessage.MSG_NO_TCI_COMMUNICATION_INIT_ERROR, m_CommObjectProgId + "|" + exp.Message);
                        }

                        if (server != null)
                        {
                            try
                            {
						        // The cast throws if the created object does not implement
						        // IFdtCommunication; the catch below logs that case like any other
						        // creation error.
						        m_CommServer = (IFdtCommunication)Activator.CreateInstance( server );
						        bResult = true;
                            }
                            catch (System.Exception exp)
                            {
                                ShowLogError(modMessage.MSG_NO_TCI_COMMUNICATION_INIT_ERROR, m_CommObjectProgId + "|" + exp.Message);
                            }

                        }
                    }

				    // The callback is posted even when connecting failed, so newer internal sinks
				    // receive OnConnect with false.
				    if (this.m_PWDOInt != null)
				    {
						((IPACTwareGUIThreadInvoker)m_PWDOInt.PWPOUiKernel).BeginInvoke(new ConnectDisconnectCallbackDelegate(this.DoConnectCallback), new object[] { bResult });
                    }
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
        }

        /// <summary>
        /// Works like the other AddEventSink methods, but returns the bool boxed as object to match
        /// the interface.
        /// </summary>
        object IPACTwareProjectNodeInt.AddEventSink(PWID.IPACTwareProjectNodeIntEvents sink)
        {
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					PWID.IPACTwareDescriptor descr = sink as PWID.IPACTwareDescriptor;
					if(descr != null)
					{
						bResult = m_CallbackIntCol.Add(sink, descr.id, null, null);
					}
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
        }

		object IPACTwareProjectNodeInt.RemoveEventSink(IPACTwareProjectNodeIntEvents sink)
		{
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					PWID.IPACTwareDescriptor descr = sink as PWID.IPACTwareDescriptor;
					if(descr != null)
					{
						bResult = m_CallbackIntCol.Remove(descr.id);
					}
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
        }

        bool IPACTwareProjectNodeInt.Upload()
        {
            return false;
        }

        IPACTwareMenu IPACTwareProjectNodeInt.GetMenu(PWID.PACTwareEnumMenuTyp type)
        {
            return null;
        }

        object IPACTwareProjectNodeInt.TerminateApplication(string refid)
        {
            return null;
        }

        #endregion IPACTwareProjectNodeInt implementation

		#region IPACTwareProjectNodeTopology implementation

		// IPACTwareProjectNodeTopology
        void IPACTwareProjectNodeTopology.OnRemoveChild(IPACTwareProjectNode node)
        {
			try
			{
				PWCommon.modDebug.TraceIn();

                // The children collection follows topology notifications: OnAddChild adds a node
                // and OnRemoveChild removes it. Both validity checks always allow the change.
                if (!this.IsDisposed)
                {
                    this.m_ChildrenCol.Remove(node);
                }

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}
		}

        bool IPACTwareProjectNodeTopology.RemoveChildValid(IPACTwareProjectNode node)
        {
            return true;
        }

        void IPACTwareProjectNodeTopology.OnAddChild(IPACTwareProjectNode node)
        {
			try
			{
				PWCommon.modDebug.TraceIn();

                if (!this.IsDisposed)
                {
                    this.m_ChildrenCol.Add(node);
                }

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}
		}

        bool IPACTwareProjectNodeTopology.AddChildValid(IPACTwareCatalogueNode node)
        {
            return true;
        }

		#endregion IPACTwareProjectNodeTopology implementation

		#region IPACTwarePersistentData implementation

		// Locking
        bool IPACTwarePersistentData.LockData()
        {
            return true;
        }

        IPACTwareDescriptor IPACTwarePersistentData.ParentNode
        {
            get
            {
                // The device doubles as the parent descriptor and yields null if it does not
                // implement IPACTwareDescriptor.
                return this.m_PWDO as IPACTwareDescriptor;
            }
        }

        bool IPACTwarePersistentData.UnlockData()
        {
            return true;
        }

		// Access to Data
		string IPACTwarePersistentData.GetData()
		{
			// Serializes the node into a PWDataWriter document with root "TCINode" and version
			// "1", returned as a UTF-8 string. The change flag is cleared as a side effect.
			string data = "";

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed)
				{
					System.IO.MemoryStream memstrm = null;
					PWUtil4.Resources.PWDataWriter writer = null;


					memstrm = new System.IO.MemoryStream();
					writer = new PWUtil4.Resources.PWDataWriter(memstrm, "TCINode", "1");

					writer.AddData(clsConsts.CPROJ_VERSION,"1");

					lock(m_PersistentCol.SyncRoot)
					{
						// Items are written with 1-based suffixes: two items give
						// CPROJ_DATAID+"1", CPROJ_DATA+"1", CPROJ_DATAID+"2" and CPROJ_DATA+"2".
						// SetData reads them back in the same numbering.
						for(int i = 1; i <= m_PersistentCol.Count; ++i)
						{
							PWUtil4.clsDataItem itm = m_PersistentCol.Item(i, null) as PWUtil4.clsDataItem;
							if(itm != null)
							{
								writer.AddData(clsConsts.CPROJ_DATAID + i.ToString(), itm.Tag as string);
								writer.AddData(clsConsts.CPROJ_DATA + i.ToString(), itm.Text);
							}
						}
					}

					writer.AddData(clsConsts.CPROJ_TAGNAME, m_Tagname);
					writer.AddData(clsConsts.CPROJ_SYSTEMTAG, m_SystemTag);

					writer.Close();
					memstrm.Close();

					// Serializing counts as saving, so sinks are told the node is unchanged before
					// the string is returned.
					SetChangeFlag(false);

					// ToArray is called after the stream is closed, which MemoryStream still
					// allows.
					data = System.Text.Encoding.UTF8.GetString( memstrm.ToArray() );
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return data;
		}

		/// <summary>
		/// Parses a string produced by GetData. Data items, tag name and system tag are restored,
		/// the change flag is cleared and the caption is rebuilt without callbacks.
		/// </summary>
		void IPACTwarePersistentData.SetData(string data)
		{
			try
            {
				PWCommon.modDebug.TraceIn();

                System.IO.MemoryStream memstrm = null;
				PWUtil4.Resources.PWDataReader reader = null;

				memstrm = new System.IO.MemoryStream( System.Text.Encoding.UTF8.GetBytes(data) );
				reader = new PWUtil4.Resources.PWDataReader(memstrm, true);
                // The collection is replaced, not cleared, so any item stored before this call is
                // lost.
                m_PersistentCol = new PWUtil4.clsCollection();

				string str = null;
				string sText = null;

				lock(m_PersistentCol.SyncRoot)
				{
					int i = 1;
					// Reads ids with consecutive suffixes until one is missing or empty. With ids
					// 1 and 2 present, reading 3 returns "" and ends the loop, and any entries
					// after a gap are ignored.
					do
					{
						reader.GetValue(clsConsts.CPROJ_DATAID + i.ToString(), out str, "");
						if(str != "")
						{
							reader.GetValue(clsConsts.CPROJ_DATA + i.ToString(), out sText, "");
							m_PersistentCol.Add(new PWUtil4.clsDataItem(sText, 0, str), str, null, null);
							++i;
						}
					}
					while(str != "");
				}

				// Missing keys fall back to empty strings; an empty system tag makes the id getter
				// fetch it again from the base.
				reader.GetValue(clsConsts.CPROJ_TAGNAME, out this.m_Tagname, "");
				reader.GetValue(clsConsts.CPROJ_SYSTEMTAG, out this.m_SystemTag, "");

				reader.Close();
				memstrm.Close();

				this.SetChangeFlag(false);
                this.UpdateCaption(false);

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}
		}

		// Data Readonly_Flag
		bool IPACTwarePersistentData.Changed
        {
            get
            {
                return this.m_Changed;
            }
        }

		#endregion IPACTwarePersistentData implementation

		#region IFdtCommunication

		/// <summary>
		/// The sequence and transaction members forward directly to the connected server. Without a
		/// server, or after disposal, they return false, and Abort does nothing.
		/// </summary>
		bool IFdtCommunication.SequenceStart(string fieldbusFrame)
		{
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed && m_CommServer != null)
				{
					bResult = m_CommServer.SequenceStart(fieldbusFrame);
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
		}


		bool IFdtCommunication.SequenceEnd(string fieldbusFrame)
		{
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed && m_CommServer != null)
				{
					bResult = m_CommServer.SequenceEnd(fieldbusFrame);
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
		}


		/// <summary>
		/// Before forwarding, looks up the bus address of the ConnectRequest element in the TPF
		/// device list. On a match it writes that device's reference into the fdt:systemTag
		/// attribute. The frame is always forwarded once a server exists, rewritten or not.
		/// </summary>
		bool IFdtCommunication.ConnectRequest(
			Jigfdt.Fdt100.IFdtCommunicationEvents callBack,
			string invokeId,
			string protocolId,
			string fieldbusFrame)
		{
			bool bResult = false;
			
			try
			{
				PWCommon.modDebug.TraceIn();

                string reason = "";

				if(!IsDisposed)
				{
					if(m_CommServer != null)
					{
                        if (m_TpfDesc != null)
                        {
                            // now we add the TPF Info
                            clsXml fdtxml = new clsXml();

                            fdtxml.XmlStream = fieldbusFrame;

                            // The trace messages below record each reason why the rewrite was
                            // skipped; in every such case the frame goes on unchanged.
                            System.Xml.XmlElement connectxml = fdtxml.SelectSingleNode("//x:FDT/x:ConnectRequest") as System.Xml.XmlElement;
                            if (connectxml != null)
                            {
                                if (connectxml.HasAttribute("busAddress"))
                                {
                                    string ba = connectxml.Attributes["busAddress"].Value;
                                    PWCommon.modDebug.ShowData(PWCommon.PROT.TRACE, "TPFDESC COUNT = " + m_TpfDesc.DeviceList.Count);
                                    // The first device whose bus address equals the attribute text
                                    // wins. The comparison is an exact string match, so "5" and
                                    // "05" differ.
                                    for (int u = 0; u < m_TpfDesc.DeviceList.Count; u++)
                                    {
                                        clsTPFDevice tpfdev = (clsTPFDevice)m_TpfDesc.DeviceList[u];
                                        PWCommon.modDebug.ShowData(PWCommon.PROT.TRACE, "COMPARE " + tpfdev.BusAddress + " == " + ba);
                                        if (tpfdev.BusAddress == ba)
                                        {
                                            System.Xml.XmlAttribute a2 = null;
                                            if (connectxml.HasAttribute("fdt:systemTag"))
                                            {
                                                a2 = connectxml.Attributes["fdt:systemTag"] ;
                                            }
                                            else
                                            {
                                                // create the tag
                                                a2 = fdtxml.CreateAttribute("fdt", "systemTag", "x-schema:FDTDataTypesSchema.xml");
                                                connectxml.Attributes.Append(a2);

                                            }
                                            a2.Value = tpfdev.DeviceReference;
                                            // The outgoing frame is replaced by the serialized
                                            // document, so the server receives the version that
                                            // includes the system tag.
                                            fieldbusFrame = fdtxml.DocumentElement.OuterXml;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    PWCommon.modDebug.ShowData(PWCommon.PROT.TRACE, "FAIL: xmlelement.HasAttribute(\"busAddress\")");
                                }
                            }
                            else
                            {
                                PWCommon.modDebug.ShowData(PWCommon.PROT.TRACE, "FAIL: xml.SelectSingleNode(\"//x:FDT/x:ConnectRequest\")");
                            }
                        }
                        else
                        {
                            PWCommon.modDebug.ShowData(PWCommon.PROT.TRACE, "FAIL: m_TpfDesc == null");
                        }

                        bResult = m_CommServer.ConnectRequest(callBack, invokeId, protocolId, fieldbusFrame);
                        // The reason is set after the call but is traced only if the call returned
                        // false.
                        reason = "ConnectRequest False";
					}
					else
					{
						reason = "CommServer = null";
					}
				}
				else
				{
					reason = "Disposed";
				}

                // On any failure, the frame that was actually used and the reason are written to
                // the trace.
                if (!bResult)
                {
                    modDebug.ShowData(PWCommon.PROT.TRACE, "fieldbusFrame -> " + fieldbusFrame);
                    modDebug.ShowData(PWCommon.PROT.TRACE, "Failed -> " + reason);
                }

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
		}


		bool IFdtCommunication.SequenceBegin(string fieldbusFrame)
		{
			bool bResult = false;

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed && m_CommServer != null)
				{
					bResult = m_CommServer.SequenceBegin(fieldbusFrame);
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
		}


		bool IFdtCommunication.DisconnectRequest(
			string invokeId,
			string fieldbusFrame)
		{
			bool bResult = false;
			
			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed && m_CommServer != null)
				{
					bResult = m_CommServer.DisconnectRequest(invokeId, fieldbusFrame);
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
		}


		void IFdtCommunication.Abort(string fieldbusFrame)
		{
			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed && m_CommServer != null)
				{
					m_CommServer.Abort(fieldbusFrame);
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}
		}

		/// <summary>
		/// Returns the server's protocol list, or an empty string when no server is connected.
		/// </summary>
		string IFdtCommunication.GetSupportedProtocols()
		{
			string sResult = "";

			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed && m_CommServer != null)
				{
					sResult = m_CommServer.GetSupportedProtocols();
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return sResult;
		}


		bool IFdtCommunication.TransactionRequest(
			string invokeId,
			string fieldbusFrame)
		{
			bool bResult = false;
			
			try
			{
				PWCommon.modDebug.TraceIn();

				if(!IsDisposed && m_CommServer != null)
				{
					bResult = m_CommServer.TransactionRequest(invokeId, fieldbusFrame);
				}

				PWCommon.modDebug.TraceOut();
			}
			catch (System.Exception exp)
			{
				PWCommon.modDebug.ShowExeption(exp);
			}

			return bResult;
		}

		#endregion IFdtCommunication

		#region IPWFDTConnector

		/// <summary>
		/// Every node asking for its communication parent gets this object, so child communication
		/// goes through the IFdtCommunication forwarding above.
		/// </summary>
		object IPWFDTConnector.GetCommunicationParent(IPACTwareProjectNode node)
		{
			return this;
		}

		/// <summary>
		/// No user interface, menu or caption is provided for child nodes, and AddNode ignores the
		/// node it receives.
		/// </summary>
		string IPWFDTConnector.GetUserInterfaceProgId(
			IPACTwareProjectNode node,
			PWID.PACTwareEnumUserinterfaceType typ,
			string typinfo)
		{
			return "";
		}

		PWID.IPACTwareMenu IPWFDTConnector.GetMenu(
			IPACTwareProjectNode node,
			PWID.PACTwareEnumMenuTyp type)
		{
			return null;
		}

		string IPWFDTConnector.GetCaption(
			IPACTwareProjectNode node,
			string text)
		{
			return "";
		}

		void IPWFDTConnector.AddNode(
			IPACTwareProjectNode node,
			bool fromdatabase)
		{
		}

		#endregion IPWFDTConnector
	}
}
