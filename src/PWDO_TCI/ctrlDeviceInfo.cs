/*
 * A read-only panel, hosted in a host window, that shows one device's subsystem, device name, bus
 * address and additional info. IPACTwareControl_Initialise stores the event sink, also cast to the
 * window, and the add-in source, and keeps the device reference taken from typinfo. OnLoad later
 * resolves that reference through the add-in's TPF description and fills the text boxes. Language
 * changes go through the add-in's main language and SetLanguage, which refreshes control texts and
 * the window caption. Initialise must run before OnLoad, because OnLoad uses m_Source without a
 * null check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

using PWID;
using PWCommon;

namespace PWDO_TCI
{
    public class ctrlDeviceInfo : PWUtil4.ctrlPWBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.ToolTip ToolTip;
        private System.Windows.Forms.GroupBox frameDevice;
        private System.Windows.Forms.TextBox txtInfo;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.Label lblSubsystem;
        private System.Windows.Forms.TextBox txtDevice;
        private System.Windows.Forms.TextBox txtSubsystem;
        private System.Windows.Forms.Label lblBusAddress;
        private PWUtil4.clsControlLanguageHelper m_Language;

        /// <summary>
        /// The same object as the event sink, cast to the window interface; it is used only to set
        /// the caption.
        /// </summary>
        private IPACTwareWindow m_PWWindow = null;
        private IPACTwareControlEvents m_PWEvent = null;
        private clsAddin m_Source = null;
        private System.Windows.Forms.TextBox txtBusAddress;
        private string m_DeviceReference = "";

        public ctrlDeviceInfo()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Clearing m_Language makes any later SetLanguage call return at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                m_Language = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Does nothing until Initialise has created the helper, and sets the caption only once a
        /// window is known.
        /// </summary>
        void SetLanguage()
        {
            if (m_Language == null)
                return;
            m_Language.Update();
            if (m_PWWindow != null)
            {
                m_PWWindow.Caption = m_Language.GetString("ctrlDeviceInfo", "TCI device info");
            }
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btOK = new System.Windows.Forms.Button();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.frameDevice = new System.Windows.Forms.GroupBox();
            this.lblDevice = new System.Windows.Forms.Label();
            this.txtBusAddress = new System.Windows.Forms.TextBox();
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.lblSubsystem = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblBusAddress = new System.Windows.Forms.Label();
            this.txtDevice = new System.Windows.Forms.TextBox();
            this.txtSubsystem = new System.Windows.Forms.TextBox();
            this.frameDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.BackColor = System.Drawing.SystemColors.Control;
            this.btOK.CausesValidation = false;
            this.btOK.Cursor = System.Windows.Forms.Cursors.Default;
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btOK.Location = new System.Drawing.Point(272, 178);
            this.btOK.Name = "btOK";
            this.btOK.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btOK.Size = new System.Drawing.Size(80, 22);
            this.btOK.TabIndex = 27;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = false;
            // 
            // frameDevice
            // 
            this.frameDevice.BackColor = System.Drawing.SystemColors.Control;
            this.frameDevice.Controls.Add(this.lblDevice);
            this.frameDevice.Controls.Add(this.txtBusAddress);
            this.frameDevice.Controls.Add(this.txtInfo);
            this.frameDevice.Controls.Add(this.lblSubsystem);
            this.frameDevice.Controls.Add(this.lblInfo);
            this.frameDevice.Controls.Add(this.lblBusAddress);
            this.frameDevice.Controls.Add(this.txtDevice);
            this.frameDevice.Controls.Add(this.txtSubsystem);
            this.frameDevice.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.frameDevice.ForeColor = System.Drawing.SystemColors.ControlText;
            this.frameDevice.Location = new System.Drawing.Point(4, 4);
            this.frameDevice.Name = "frameDevice";
            this.frameDevice.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.frameDevice.Size = new System.Drawing.Size(352, 168);
            this.frameDevice.TabIndex = 29;
            this.frameDevice.TabStop = false;
            this.frameDevice.Text = "TCI Device";
            // 
            // lblDevice
            // 
            this.lblDevice.BackColor = System.Drawing.SystemColors.Control;
            this.lblDevice.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblDevice.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDevice.Location = new System.Drawing.Point(8, 40);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblDevice.Size = new System.Drawing.Size(88, 17);
            this.lblDevice.TabIndex = 22;
            this.lblDevice.Text = "Device";
            // 
            // txtBusAddress
            // 
            this.txtBusAddress.BackColor = System.Drawing.SystemColors.Control;
            this.txtBusAddress.Location = new System.Drawing.Point(96, 136);
            this.txtBusAddress.Name = "txtBusAddress";
            this.txtBusAddress.ReadOnly = true;
            this.txtBusAddress.Size = new System.Drawing.Size(248, 20);
            this.txtBusAddress.TabIndex = 21;
            this.txtBusAddress.TabStop = false;
            // 
            // txtInfo
            // 
            this.txtInfo.AcceptsReturn = true;
            this.txtInfo.BackColor = System.Drawing.SystemColors.Control;
            this.txtInfo.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtInfo.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtInfo.HideSelection = false;
            this.txtInfo.Location = new System.Drawing.Point(96, 64);
            this.txtInfo.MaxLength = 0;
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtInfo.Size = new System.Drawing.Size(248, 64);
            this.txtInfo.TabIndex = 18;
            this.txtInfo.TabStop = false;
            // 
            // lblSubsystem
            // 
            this.lblSubsystem.BackColor = System.Drawing.SystemColors.Control;
            this.lblSubsystem.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblSubsystem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSubsystem.Location = new System.Drawing.Point(8, 20);
            this.lblSubsystem.Name = "lblSubsystem";
            this.lblSubsystem.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblSubsystem.Size = new System.Drawing.Size(88, 17);
            this.lblSubsystem.TabIndex = 8;
            this.lblSubsystem.Text = "Subsystem";
            // 
            // lblInfo
            // 
            this.lblInfo.BackColor = System.Drawing.SystemColors.Control;
            this.lblInfo.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblInfo.Location = new System.Drawing.Point(8, 72);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblInfo.Size = new System.Drawing.Size(88, 17);
            this.lblInfo.TabIndex = 6;
            this.lblInfo.Text = "Info";
            // 
            // lblBusAddress
            // 
            this.lblBusAddress.BackColor = System.Drawing.SystemColors.Control;
            this.lblBusAddress.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblBusAddress.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblBusAddress.Location = new System.Drawing.Point(8, 136);
            this.lblBusAddress.Name = "lblBusAddress";
            this.lblBusAddress.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblBusAddress.Size = new System.Drawing.Size(88, 16);
            this.lblBusAddress.TabIndex = 5;
            this.lblBusAddress.Text = "BUS Address";
            // 
            // txtDevice
            // 
            this.txtDevice.BackColor = System.Drawing.SystemColors.Control;
            this.txtDevice.Location = new System.Drawing.Point(96, 40);
            this.txtDevice.Name = "txtDevice";
            this.txtDevice.ReadOnly = true;
            this.txtDevice.Size = new System.Drawing.Size(248, 20);
            this.txtDevice.TabIndex = 20;
            this.txtDevice.TabStop = false;
            // 
            // txtSubsystem
            // 
            this.txtSubsystem.BackColor = System.Drawing.SystemColors.Control;
            this.txtSubsystem.Location = new System.Drawing.Point(96, 16);
            this.txtSubsystem.Name = "txtSubsystem";
            this.txtSubsystem.ReadOnly = true;
            this.txtSubsystem.Size = new System.Drawing.Size(248, 20);
            this.txtSubsystem.TabIndex = 19;
            this.txtSubsystem.TabStop = false;
            // 
            // ctrlDeviceInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.frameDevice);
            this.Controls.Add(this.btOK);
            this.Name = "ctrlDeviceInfo";
            this.Size = new System.Drawing.Size(362, 206);
            this.frameDevice.ResumeLayout(false);
            this.frameDevice.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region COM-API implementation
        public override string IPACTwareDescriptor_id
        {
            get
            {
                return "{0E912FBA-DA4D-4641-A762-8A8AFDC0B426}";
            }
        }
        public override bool IPACTwareControl_Initialise(IPACTwareControlEvents eventsink, IPACTwareDescriptor srcobj, PWID.PACTwareEnumUserinterfaceType typ, string typinfo)
        {
            bool rslt = false;
            try
            {
                modDebug.TraceIn(); string windowId = "";
                base.IPACTwareControl_Initialise(eventsink, srcobj, typ, typinfo);
                m_PWEvent = eventsink;
                // If the sink does not also implement IPACTwareWindow, the cast throws
                // InvalidCastException; the catch reports it and the method returns false.
                m_PWWindow = (IPACTwareWindow)eventsink;
                m_Source = (clsAddin)srcobj;
                // The helper must exist before SetLanguage runs below, or that call would return
                // without updating anything.
                m_Language = new PWUtil4.clsControlLanguageHelper(m_Source.MainLanguage, this, null);

                // Save the reference to the device
                m_DeviceReference = typinfo;

                // Splits off the first "|"-separated field of typinfo; m_DeviceReference keeps the
                // remainder, which OnLoad passes to GetDeviceByReference. The removed field, the
                // window id, lands in windowId and is not used.
                PWUtil4.clsStringUtil.NextString(ref m_DeviceReference, "|", ref windowId, true);

                this.SetLanguage();
                rslt = true;
                modDebug.TraceOut();
            }
            catch (Exception ex)
            {
                modDebug.ShowExeption(ex);
            }
            // Stays false if any step above threw, including the casts.
            return rslt;
        }
        public override bool IPACTwareControl_Unload()
        {
            bool rslt = false;
            try
            {
                modDebug.TraceIn();
                if (m_PWEvent != null)
                {
                    // The sink is notified before the references are cleared, so it is still
                    // reachable here.
                    m_PWEvent.OnUnload();
                }
                m_PWEvent = null;
                m_PWWindow = null;
                m_Source = null;
                rslt = true;
                modDebug.TraceOut();
            }
            catch (Exception ex)
            {
                modDebug.ShowExeption(ex);
            }
            return rslt;
        }
        public override int IPACTwareControl_Language
        {
            get
            {
                // Falls back to the base value until Initialise has supplied a source with a main
                // language, or after Unload has cleared it.
                if (m_Source != null && m_Source.MainLanguage != null)
                {
                    return m_Source.MainLanguage.SelectedLCID;
                }
                else
                    return base.IPACTwareControl_Language;
            }
            set
            {
                try
                {
                    modDebug.TraceIn();
                    // The base value is stored first, then the add-in language, and SetLanguage
                    // reapplies texts from that language.
                    base.IPACTwareControl_Language = value;
                    if (m_Source != null && m_Source.MainLanguage != null)
                        m_Source.MainLanguage.SetLanguageLcid(value, false);
                    SetLanguage();
                    modDebug.TraceOut();
                }
                catch (Exception ex)
                {
                    modDebug.ShowExeption(ex);
                }
            }
        }
        #endregion

        #region Event handlers
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                modDebug.TraceIn();

                clsTPFDescription desc = null;
                clsTPFDevice device = null;
                // Setting both AcceptButton and CancelButton to btOK means Enter and Escape each
                // close through its OK DialogResult. With no parent form, this throws
                // NullReferenceException and the boxes stay empty.
                this.ParentForm.AcceptButton = this.btOK;
                this.ParentForm.CancelButton = this.btOK;

                // m_Source is null before Initialise; the exception is caught and reported.
                desc = m_Source.TPFDescription;
                device = desc.GetDeviceByReference( m_DeviceReference);

                // A reference with no matching device leaves all four boxes empty.
                if (device != null)
                {
                    this.txtSubsystem.Text = device.SubsystemName;
                    this.txtDevice.Text = device.DeviceName;
                    this.txtBusAddress.Text = device.BusAddress;
                    this.txtInfo.Text = device.AdditionalInfo;
                }

                modDebug.TraceOut();
            }
            catch (Exception ex)
            {
                modDebug.ShowExeption(ex);
            }
            // Sits outside the try block, so the base Load handling runs even when the lookup
            // failed.
            base.OnLoad(e);
        }
        #endregion
    }
}
