namespace OBRELIA.Obdario.ConfigTool.CrashRemote
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.cmdOpenClose = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.cboCustomIfCommand = new System.Windows.Forms.ComboBox();
            this.txtModuleAddress = new System.Windows.Forms.TextBox();
            this.cmdSendGetModuleAddress = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cmdSendIfCommand = new System.Windows.Forms.Button();
            this.cmdCsConfig = new System.Windows.Forms.Button();
            this.chkShowRawData = new System.Windows.Forms.CheckBox();
            this.timKeepAlive = new System.Windows.Forms.Timer(this.components);
            this.cmdRequestAccStatus = new System.Windows.Forms.Button();
            this.txtAccStatus = new System.Windows.Forms.TextBox();
            this.cmdReadClock = new System.Windows.Forms.Button();
            this.txtHybridClock = new System.Windows.Forms.TextBox();
            this.cmdGetHybridStatus = new System.Windows.Forms.Button();
            this.txtHybridStatus = new System.Windows.Forms.TextBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.cmdClearCrash = new System.Windows.Forms.Button();
            this.cmdClearDisplay = new System.Windows.Forms.Button();
            this.cmdExportLog = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.cmdStressTestWin = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cboBaud = new System.Windows.Forms.ComboBox();
            this.lblStopBits = new System.Windows.Forms.Label();
            this.cboStopBits = new System.Windows.Forms.ComboBox();
            this.chkRTS = new System.Windows.Forms.CheckBox();
            this.chkDTR = new System.Windows.Forms.CheckBox();
            this.txtHostname = new System.Windows.Forms.TextBox();
            this.radTCP = new System.Windows.Forms.RadioButton();
            this.radSerial = new System.Windows.Forms.RadioButton();
            this.cboComPorts = new System.Windows.Forms.ComboBox();
            this.chkKeepAlives = new System.Windows.Forms.CheckBox();
            this.cmdSendAccCommand = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cboCustomAccCommand = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cboCustomRawCommand = new System.Windows.Forms.ComboBox();
            this.cmdSendRawCommand = new System.Windows.Forms.Button();
            this.cmdEditFilter = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.chkEnableFilter = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdOpenClose
            // 
            resources.ApplyResources(this.cmdOpenClose, "cmdOpenClose");
            this.cmdOpenClose.Name = "cmdOpenClose";
            this.helpProvider1.SetShowHelp(this.cmdOpenClose, ((bool)(resources.GetObject("cmdOpenClose.ShowHelp"))));
            this.cmdOpenClose.UseVisualStyleBackColor = true;
            this.cmdOpenClose.Click += new System.EventHandler(this.cmdOpenClose_Click);
            // 
            // txtLog
            // 
            resources.ApplyResources(this.txtLog, "txtLog");
            this.txtLog.BackColor = System.Drawing.Color.Black;
            this.txtLog.ForeColor = System.Drawing.Color.White;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txtLog, ((bool)(resources.GetObject("txtLog.ShowHelp"))));
            // 
            // cboCustomIfCommand
            // 
            resources.ApplyResources(this.cboCustomIfCommand, "cboCustomIfCommand");
            this.cboCustomIfCommand.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboCustomIfCommand.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboCustomIfCommand.FormattingEnabled = true;
            this.cboCustomIfCommand.Name = "cboCustomIfCommand";
            this.helpProvider1.SetShowHelp(this.cboCustomIfCommand, ((bool)(resources.GetObject("cboCustomIfCommand.ShowHelp"))));
            this.cboCustomIfCommand.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboCustomIfCommand_KeyDown);
            // 
            // txtModuleAddress
            // 
            resources.ApplyResources(this.txtModuleAddress, "txtModuleAddress");
            this.txtModuleAddress.Name = "txtModuleAddress";
            this.helpProvider1.SetShowHelp(this.txtModuleAddress, ((bool)(resources.GetObject("txtModuleAddress.ShowHelp"))));
            // 
            // cmdSendGetModuleAddress
            // 
            resources.ApplyResources(this.cmdSendGetModuleAddress, "cmdSendGetModuleAddress");
            this.cmdSendGetModuleAddress.Name = "cmdSendGetModuleAddress";
            this.helpProvider1.SetShowHelp(this.cmdSendGetModuleAddress, ((bool)(resources.GetObject("cmdSendGetModuleAddress.ShowHelp"))));
            this.cmdSendGetModuleAddress.UseVisualStyleBackColor = true;
            this.cmdSendGetModuleAddress.Click += new System.EventHandler(this.cmdSendGetModuleAddress_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.helpProvider1.SetShowHelp(this.label3, ((bool)(resources.GetObject("label3.ShowHelp"))));
            // 
            // cmdSendIfCommand
            // 
            resources.ApplyResources(this.cmdSendIfCommand, "cmdSendIfCommand");
            this.cmdSendIfCommand.Name = "cmdSendIfCommand";
            this.helpProvider1.SetShowHelp(this.cmdSendIfCommand, ((bool)(resources.GetObject("cmdSendIfCommand.ShowHelp"))));
            this.cmdSendIfCommand.UseVisualStyleBackColor = true;
            this.cmdSendIfCommand.Click += new System.EventHandler(this.cmdSendIfCommand_Click);
            // 
            // cmdCsConfig
            // 
            resources.ApplyResources(this.cmdCsConfig, "cmdCsConfig");
            this.cmdCsConfig.Name = "cmdCsConfig";
            this.helpProvider1.SetShowHelp(this.cmdCsConfig, ((bool)(resources.GetObject("cmdCsConfig.ShowHelp"))));
            this.cmdCsConfig.UseVisualStyleBackColor = true;
            this.cmdCsConfig.Click += new System.EventHandler(this.cmdCsConfig_Click);
            // 
            // chkShowRawData
            // 
            resources.ApplyResources(this.chkShowRawData, "chkShowRawData");
            this.chkShowRawData.Name = "chkShowRawData";
            this.helpProvider1.SetShowHelp(this.chkShowRawData, ((bool)(resources.GetObject("chkShowRawData.ShowHelp"))));
            this.chkShowRawData.UseVisualStyleBackColor = true;
            // 
            // timKeepAlive
            // 
            this.timKeepAlive.Enabled = true;
            this.timKeepAlive.Interval = 5000;
            this.timKeepAlive.Tick += new System.EventHandler(this.timKeepAlive_Tick);
            // 
            // cmdRequestAccStatus
            // 
            resources.ApplyResources(this.cmdRequestAccStatus, "cmdRequestAccStatus");
            this.cmdRequestAccStatus.Name = "cmdRequestAccStatus";
            this.helpProvider1.SetShowHelp(this.cmdRequestAccStatus, ((bool)(resources.GetObject("cmdRequestAccStatus.ShowHelp"))));
            this.cmdRequestAccStatus.UseVisualStyleBackColor = true;
            this.cmdRequestAccStatus.Click += new System.EventHandler(this.cmdRequestAccStatus_Click);
            // 
            // txtAccStatus
            // 
            resources.ApplyResources(this.txtAccStatus, "txtAccStatus");
            this.txtAccStatus.Name = "txtAccStatus";
            this.txtAccStatus.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txtAccStatus, ((bool)(resources.GetObject("txtAccStatus.ShowHelp"))));
            // 
            // cmdReadClock
            // 
            resources.ApplyResources(this.cmdReadClock, "cmdReadClock");
            this.cmdReadClock.Name = "cmdReadClock";
            this.helpProvider1.SetShowHelp(this.cmdReadClock, ((bool)(resources.GetObject("cmdReadClock.ShowHelp"))));
            this.cmdReadClock.UseVisualStyleBackColor = true;
            this.cmdReadClock.Click += new System.EventHandler(this.cmdReadClock_Click);
            // 
            // txtHybridClock
            // 
            resources.ApplyResources(this.txtHybridClock, "txtHybridClock");
            this.txtHybridClock.Name = "txtHybridClock";
            this.txtHybridClock.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txtHybridClock, ((bool)(resources.GetObject("txtHybridClock.ShowHelp"))));
            // 
            // cmdGetHybridStatus
            // 
            resources.ApplyResources(this.cmdGetHybridStatus, "cmdGetHybridStatus");
            this.cmdGetHybridStatus.Name = "cmdGetHybridStatus";
            this.helpProvider1.SetShowHelp(this.cmdGetHybridStatus, ((bool)(resources.GetObject("cmdGetHybridStatus.ShowHelp"))));
            this.cmdGetHybridStatus.UseVisualStyleBackColor = true;
            this.cmdGetHybridStatus.Click += new System.EventHandler(this.cmdGetHybridStatus_Click);
            // 
            // txtHybridStatus
            // 
            resources.ApplyResources(this.txtHybridStatus, "txtHybridStatus");
            this.txtHybridStatus.Name = "txtHybridStatus";
            this.txtHybridStatus.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txtHybridStatus, ((bool)(resources.GetObject("txtHybridStatus.ShowHelp"))));
            // 
            // helpProvider1
            // 
            resources.ApplyResources(this.helpProvider1, "helpProvider1");
            // 
            // cmdClearCrash
            // 
            resources.ApplyResources(this.cmdClearCrash, "cmdClearCrash");
            this.cmdClearCrash.Name = "cmdClearCrash";
            this.helpProvider1.SetShowHelp(this.cmdClearCrash, ((bool)(resources.GetObject("cmdClearCrash.ShowHelp"))));
            this.cmdClearCrash.UseVisualStyleBackColor = true;
            this.cmdClearCrash.Click += new System.EventHandler(this.cmdClearCrash_Click);
            // 
            // cmdClearDisplay
            // 
            resources.ApplyResources(this.cmdClearDisplay, "cmdClearDisplay");
            this.cmdClearDisplay.Name = "cmdClearDisplay";
            this.helpProvider1.SetShowHelp(this.cmdClearDisplay, ((bool)(resources.GetObject("cmdClearDisplay.ShowHelp"))));
            this.cmdClearDisplay.UseVisualStyleBackColor = true;
            this.cmdClearDisplay.Click += new System.EventHandler(this.cmdClearDisplay_Click);
            // 
            // cmdExportLog
            // 
            resources.ApplyResources(this.cmdExportLog, "cmdExportLog");
            this.cmdExportLog.Name = "cmdExportLog";
            this.helpProvider1.SetShowHelp(this.cmdExportLog, ((bool)(resources.GetObject("cmdExportLog.ShowHelp"))));
            this.cmdExportLog.UseVisualStyleBackColor = true;
            this.cmdExportLog.Click += new System.EventHandler(this.cmdExportLog_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.helpProvider1.SetShowHelp(this.button1, ((bool)(resources.GetObject("button1.ShowHelp"))));
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // cmdStressTestWin
            // 
            resources.ApplyResources(this.cmdStressTestWin, "cmdStressTestWin");
            this.cmdStressTestWin.Name = "cmdStressTestWin";
            this.helpProvider1.SetShowHelp(this.cmdStressTestWin, ((bool)(resources.GetObject("cmdStressTestWin.ShowHelp"))));
            this.cmdStressTestWin.UseVisualStyleBackColor = true;
            this.cmdStressTestWin.Click += new System.EventHandler(this.cmdStressTestWin_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // cboBaud
            // 
            this.cboBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBaud.FormattingEnabled = true;
            this.cboBaud.Items.AddRange(new object[] {
            resources.GetString("cboBaud.Items"),
            resources.GetString("cboBaud.Items1"),
            resources.GetString("cboBaud.Items2"),
            resources.GetString("cboBaud.Items3"),
            resources.GetString("cboBaud.Items4"),
            resources.GetString("cboBaud.Items5"),
            resources.GetString("cboBaud.Items6")});
            resources.ApplyResources(this.cboBaud, "cboBaud");
            this.cboBaud.Name = "cboBaud";
            this.helpProvider1.SetShowHelp(this.cboBaud, ((bool)(resources.GetObject("cboBaud.ShowHelp"))));
            // 
            // lblStopBits
            // 
            resources.ApplyResources(this.lblStopBits, "lblStopBits");
            this.lblStopBits.Name = "lblStopBits";
            this.helpProvider1.SetShowHelp(this.lblStopBits, ((bool)(resources.GetObject("lblStopBits.ShowHelp"))));
            // 
            // cboStopBits
            // 
            this.cboStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboStopBits.FormattingEnabled = true;
            this.cboStopBits.Items.AddRange(new object[] {
            resources.GetString("cboStopBits.Items"),
            resources.GetString("cboStopBits.Items1"),
            resources.GetString("cboStopBits.Items2")});
            resources.ApplyResources(this.cboStopBits, "cboStopBits");
            this.cboStopBits.Name = "cboStopBits";
            this.helpProvider1.SetShowHelp(this.cboStopBits, ((bool)(resources.GetObject("cboStopBits.ShowHelp"))));
            // 
            // chkRTS
            // 
            resources.ApplyResources(this.chkRTS, "chkRTS");
            this.chkRTS.Name = "chkRTS";
            this.helpProvider1.SetShowHelp(this.chkRTS, ((bool)(resources.GetObject("chkRTS.ShowHelp"))));
            this.chkRTS.UseVisualStyleBackColor = true;
            this.chkRTS.CheckedChanged += new System.EventHandler(this.chkRTS_CheckedChanged);
            // 
            // chkDTR
            // 
            resources.ApplyResources(this.chkDTR, "chkDTR");
            this.chkDTR.Name = "chkDTR";
            this.helpProvider1.SetShowHelp(this.chkDTR, ((bool)(resources.GetObject("chkDTR.ShowHelp"))));
            this.chkDTR.UseVisualStyleBackColor = true;
            this.chkDTR.CheckedChanged += new System.EventHandler(this.chkDTR_CheckedChanged);
            // 
            // txtHostname
            // 
            resources.ApplyResources(this.txtHostname, "txtHostname");
            this.txtHostname.Name = "txtHostname";
            this.helpProvider1.SetShowHelp(this.txtHostname, ((bool)(resources.GetObject("txtHostname.ShowHelp"))));
            // 
            // radTCP
            // 
            resources.ApplyResources(this.radTCP, "radTCP");
            this.radTCP.Checked = true;
            this.radTCP.Name = "radTCP";
            this.helpProvider1.SetShowHelp(this.radTCP, ((bool)(resources.GetObject("radTCP.ShowHelp"))));
            this.radTCP.TabStop = true;
            this.radTCP.UseVisualStyleBackColor = true;
            // 
            // radSerial
            // 
            resources.ApplyResources(this.radSerial, "radSerial");
            this.radSerial.Name = "radSerial";
            this.helpProvider1.SetShowHelp(this.radSerial, ((bool)(resources.GetObject("radSerial.ShowHelp"))));
            this.radSerial.UseVisualStyleBackColor = true;
            // 
            // cboComPorts
            // 
            this.cboComPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboComPorts.FormattingEnabled = true;
            resources.ApplyResources(this.cboComPorts, "cboComPorts");
            this.cboComPorts.Name = "cboComPorts";
            this.helpProvider1.SetShowHelp(this.cboComPorts, ((bool)(resources.GetObject("cboComPorts.ShowHelp"))));
            this.cboComPorts.Sorted = true;
            // 
            // chkKeepAlives
            // 
            resources.ApplyResources(this.chkKeepAlives, "chkKeepAlives");
            this.chkKeepAlives.Name = "chkKeepAlives";
            this.helpProvider1.SetShowHelp(this.chkKeepAlives, ((bool)(resources.GetObject("chkKeepAlives.ShowHelp"))));
            this.chkKeepAlives.UseVisualStyleBackColor = true;
            // 
            // cmdSendAccCommand
            // 
            resources.ApplyResources(this.cmdSendAccCommand, "cmdSendAccCommand");
            this.cmdSendAccCommand.Name = "cmdSendAccCommand";
            this.helpProvider1.SetShowHelp(this.cmdSendAccCommand, ((bool)(resources.GetObject("cmdSendAccCommand.ShowHelp"))));
            this.cmdSendAccCommand.UseVisualStyleBackColor = true;
            this.cmdSendAccCommand.Click += new System.EventHandler(this.cmdSendAccCommand_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
            // 
            // cboCustomAccCommand
            // 
            resources.ApplyResources(this.cboCustomAccCommand, "cboCustomAccCommand");
            this.cboCustomAccCommand.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboCustomAccCommand.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboCustomAccCommand.FormattingEnabled = true;
            this.cboCustomAccCommand.Name = "cboCustomAccCommand";
            this.helpProvider1.SetShowHelp(this.cboCustomAccCommand, ((bool)(resources.GetObject("cboCustomAccCommand.ShowHelp"))));
            this.cboCustomAccCommand.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboCustomAccCommand_KeyDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkKeepAlives);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cboBaud);
            this.groupBox1.Controls.Add(this.lblStopBits);
            this.groupBox1.Controls.Add(this.cboStopBits);
            this.groupBox1.Controls.Add(this.chkRTS);
            this.groupBox1.Controls.Add(this.chkDTR);
            this.groupBox1.Controls.Add(this.txtHostname);
            this.groupBox1.Controls.Add(this.radTCP);
            this.groupBox1.Controls.Add(this.radSerial);
            this.groupBox1.Controls.Add(this.cboComPorts);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.helpProvider1.SetShowHelp(this.label4, ((bool)(resources.GetObject("label4.ShowHelp"))));
            // 
            // cboCustomRawCommand
            // 
            resources.ApplyResources(this.cboCustomRawCommand, "cboCustomRawCommand");
            this.cboCustomRawCommand.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cboCustomRawCommand.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cboCustomRawCommand.FormattingEnabled = true;
            this.cboCustomRawCommand.Name = "cboCustomRawCommand";
            this.helpProvider1.SetShowHelp(this.cboCustomRawCommand, ((bool)(resources.GetObject("cboCustomRawCommand.ShowHelp"))));
            // 
            // cmdSendRawCommand
            // 
            resources.ApplyResources(this.cmdSendRawCommand, "cmdSendRawCommand");
            this.cmdSendRawCommand.Name = "cmdSendRawCommand";
            this.helpProvider1.SetShowHelp(this.cmdSendRawCommand, ((bool)(resources.GetObject("cmdSendRawCommand.ShowHelp"))));
            this.cmdSendRawCommand.UseVisualStyleBackColor = true;
            this.cmdSendRawCommand.Click += new System.EventHandler(this.cmdSendRawCommand_Click);
            // 
            // cmdEditFilter
            // 
            resources.ApplyResources(this.cmdEditFilter, "cmdEditFilter");
            this.cmdEditFilter.Name = "cmdEditFilter";
            this.helpProvider1.SetShowHelp(this.cmdEditFilter, ((bool)(resources.GetObject("cmdEditFilter.ShowHelp"))));
            this.cmdEditFilter.UseVisualStyleBackColor = true;
            this.cmdEditFilter.Click += new System.EventHandler(this.cmdEditFilter_Click);
            // 
            // chkEnableFilter
            // 
            resources.ApplyResources(this.chkEnableFilter, "chkEnableFilter");
            this.chkEnableFilter.Name = "chkEnableFilter";
            this.chkEnableFilter.UseVisualStyleBackColor = true;
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkEnableFilter);
            this.Controls.Add(this.cmdEditFilter);
            this.Controls.Add(this.cmdSendRawCommand);
            this.Controls.Add(this.cboCustomRawCommand);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cboCustomAccCommand);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmdSendAccCommand);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cmdStressTestWin);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.cmdExportLog);
            this.Controls.Add(this.cmdClearDisplay);
            this.Controls.Add(this.cmdClearCrash);
            this.Controls.Add(this.txtHybridStatus);
            this.Controls.Add(this.cmdGetHybridStatus);
            this.Controls.Add(this.txtHybridClock);
            this.Controls.Add(this.cmdReadClock);
            this.Controls.Add(this.txtAccStatus);
            this.Controls.Add(this.cmdRequestAccStatus);
            this.Controls.Add(this.chkShowRawData);
            this.Controls.Add(this.cmdCsConfig);
            this.Controls.Add(this.cmdSendIfCommand);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmdSendGetModuleAddress);
            this.Controls.Add(this.txtModuleAddress);
            this.Controls.Add(this.cboCustomIfCommand);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.cmdOpenClose);
            this.helpProvider1.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.Name = "MainForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button cmdOpenClose;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.ComboBox cboCustomIfCommand;
        private System.Windows.Forms.TextBox txtModuleAddress;
        private System.Windows.Forms.Button cmdSendGetModuleAddress;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cmdSendIfCommand;
        private System.Windows.Forms.Button cmdCsConfig;
        private System.Windows.Forms.CheckBox chkShowRawData;
        private System.Windows.Forms.Timer timKeepAlive;
        private System.Windows.Forms.Button cmdRequestAccStatus;
        private System.Windows.Forms.TextBox txtAccStatus;
        private System.Windows.Forms.Button cmdReadClock;
        private System.Windows.Forms.TextBox txtHybridClock;
        private System.Windows.Forms.Button cmdGetHybridStatus;
        private System.Windows.Forms.TextBox txtHybridStatus;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Button cmdClearCrash;
        private System.Windows.Forms.Button cmdClearDisplay;
        private System.Windows.Forms.Button cmdExportLog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button cmdStressTestWin;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboBaud;
        private System.Windows.Forms.Label lblStopBits;
        private System.Windows.Forms.ComboBox cboStopBits;
        private System.Windows.Forms.CheckBox chkRTS;
        private System.Windows.Forms.CheckBox chkDTR;
        private System.Windows.Forms.TextBox txtHostname;
        private System.Windows.Forms.RadioButton radTCP;
        private System.Windows.Forms.RadioButton radSerial;
        private System.Windows.Forms.ComboBox cboComPorts;
        private System.Windows.Forms.CheckBox chkKeepAlives;
        private System.Windows.Forms.Button cmdSendAccCommand;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cboCustomAccCommand;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cboCustomRawCommand;
        private System.Windows.Forms.Button cmdSendRawCommand;
        private System.Windows.Forms.Button cmdEditFilter;
        private System.Windows.Forms.CheckBox chkEnableFilter;
    }
}
