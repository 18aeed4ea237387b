namespace InterfacePlatineTerminal
{
    partial class StressTestForm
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radHybridEepromInit = new System.Windows.Forms.RadioButton();
            this.chkEcho = new System.Windows.Forms.CheckBox();
            this.radReadCs3Log = new System.Windows.Forms.RadioButton();
            this.radReadEEPROM = new System.Windows.Forms.RadioButton();
            this.cmdStart = new System.Windows.Forms.Button();
            this.cmdStop = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtState = new System.Windows.Forms.TextBox();
            this.timUpdateState = new System.Windows.Forms.Timer(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.numMaxRepeats = new System.Windows.Forms.NumericUpDown();
            this.radSpecificRepeats = new System.Windows.Forms.RadioButton();
            this.radUnlimitedRepeats = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxRepeats)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radHybridEepromInit);
            this.groupBox1.Controls.Add(this.chkEcho);
            this.groupBox1.Controls.Add(this.radReadCs3Log);
            this.groupBox1.Controls.Add(this.radReadEEPROM);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(227, 91);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Test Mode";
            // 
            // radHybridEepromInit
            // 
            this.radHybridEepromInit.AutoSize = true;
            this.radHybridEepromInit.Location = new System.Drawing.Point(6, 65);
            this.radHybridEepromInit.Name = "radHybridEepromInit";
            this.radHybridEepromInit.Size = new System.Drawing.Size(168, 17);
            this.radHybridEepromInit.TabIndex = 5;
            this.radHybridEepromInit.TabStop = true;
            this.radHybridEepromInit.Text = "Open/Close WiFi, ReadStatus";
            this.radHybridEepromInit.UseVisualStyleBackColor = true;
            this.radHybridEepromInit.CheckedChanged += new System.EventHandler(this.radHybridEepromInit_CheckedChanged);
            // 
            // chkEcho
            // 
            this.chkEcho.AutoSize = true;
            this.chkEcho.Checked = true;
            this.chkEcho.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkEcho.Location = new System.Drawing.Point(161, 45);
            this.chkEcho.Name = "chkEcho";
            this.chkEcho.Size = new System.Drawing.Size(51, 17);
            this.chkEcho.TabIndex = 4;
            this.chkEcho.Text = "Echo";
            this.chkEcho.UseVisualStyleBackColor = true;
            // 
            // radReadCs3Log
            // 
            this.radReadCs3Log.AutoSize = true;
            this.radReadCs3Log.Location = new System.Drawing.Point(6, 42);
            this.radReadCs3Log.Name = "radReadCs3Log";
            this.radReadCs3Log.Size = new System.Drawing.Size(142, 17);
            this.radReadCs3Log.TabIndex = 3;
            this.radReadCs3Log.Text = "Read Crash Remote Log";
            this.radReadCs3Log.UseVisualStyleBackColor = true;
            // 
            // radReadEEPROM
            // 
            this.radReadEEPROM.AutoSize = true;
            this.radReadEEPROM.Checked = true;
            this.radReadEEPROM.Location = new System.Drawing.Point(6, 19);
            this.radReadEEPROM.Name = "radReadEEPROM";
            this.radReadEEPROM.Size = new System.Drawing.Size(178, 17);
            this.radReadEEPROM.TabIndex = 2;
            this.radReadEEPROM.TabStop = true;
            this.radReadEEPROM.Text = "Read Random EPPROM Entries";
            this.radReadEEPROM.UseVisualStyleBackColor = true;
            // 
            // cmdStart
            // 
            this.cmdStart.Location = new System.Drawing.Point(263, 24);
            this.cmdStart.Name = "cmdStart";
            this.cmdStart.Size = new System.Drawing.Size(74, 30);
            this.cmdStart.TabIndex = 1;
            this.cmdStart.Text = "Start";
            this.cmdStart.UseVisualStyleBackColor = true;
            this.cmdStart.Click += new System.EventHandler(this.cmdStart_Click);
            // 
            // cmdStop
            // 
            this.cmdStop.Enabled = false;
            this.cmdStop.Location = new System.Drawing.Point(343, 24);
            this.cmdStop.Name = "cmdStop";
            this.cmdStop.Size = new System.Drawing.Size(74, 30);
            this.cmdStop.TabIndex = 2;
            this.cmdStop.Text = "Stop";
            this.cmdStop.UseVisualStyleBackColor = true;
            this.cmdStop.Click += new System.EventHandler(this.cmdStop_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtState);
            this.groupBox2.Location = new System.Drawing.Point(12, 189);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(405, 179);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Results";
            this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
            // 
            // txtState
            // 
            this.txtState.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtState.Location = new System.Drawing.Point(3, 16);
            this.txtState.Multiline = true;
            this.txtState.Name = "txtState";
            this.txtState.ReadOnly = true;
            this.txtState.Size = new System.Drawing.Size(399, 160);
            this.txtState.TabIndex = 4;
            // 
            // timUpdateState
            // 
            this.timUpdateState.Enabled = true;
            this.timUpdateState.Interval = 1000;
            this.timUpdateState.Tick += new System.EventHandler(this.timUpdateState_Tick);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.numMaxRepeats);
            this.groupBox3.Controls.Add(this.radSpecificRepeats);
            this.groupBox3.Controls.Add(this.radUnlimitedRepeats);
            this.groupBox3.Location = new System.Drawing.Point(12, 109);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(227, 74);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Test duration";
            this.groupBox3.Enter += new System.EventHandler(this.groupBox3_Enter);
            // 
            // numMaxRepeats
            // 
            this.numMaxRepeats.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numMaxRepeats.Location = new System.Drawing.Point(131, 42);
            this.numMaxRepeats.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.numMaxRepeats.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numMaxRepeats.Name = "numMaxRepeats";
            this.numMaxRepeats.Size = new System.Drawing.Size(90, 20);
            this.numMaxRepeats.TabIndex = 5;
            this.numMaxRepeats.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // radSpecificRepeats
            // 
            this.radSpecificRepeats.AutoSize = true;
            this.radSpecificRepeats.Location = new System.Drawing.Point(6, 42);
            this.radSpecificRepeats.Name = "radSpecificRepeats";
            this.radSpecificRepeats.Size = new System.Drawing.Size(119, 17);
            this.radSpecificRepeats.TabIndex = 4;
            this.radSpecificRepeats.Text = "Number of iterations";
            this.radSpecificRepeats.UseVisualStyleBackColor = true;
            // 
            // radUnlimitedRepeats
            // 
            this.radUnlimitedRepeats.AutoSize = true;
            this.radUnlimitedRepeats.Checked = true;
            this.radUnlimitedRepeats.Location = new System.Drawing.Point(6, 19);
            this.radUnlimitedRepeats.Name = "radUnlimitedRepeats";
            this.radUnlimitedRepeats.Size = new System.Drawing.Size(106, 17);
            this.radUnlimitedRepeats.TabIndex = 3;
            this.radUnlimitedRepeats.TabStop = true;
            this.radUnlimitedRepeats.Text = "Unlimited repeats";
            this.radUnlimitedRepeats.UseVisualStyleBackColor = true;
            // 
            // StressTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(431, 388);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.cmdStop);
            this.Controls.Add(this.cmdStart);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "StressTestForm";
            this.Text = "StressTestForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxRepeats)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radReadEEPROM;
        private System.Windows.Forms.Button cmdStart;
        private System.Windows.Forms.Button cmdStop;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtState;
        private System.Windows.Forms.Timer timUpdateState;
        private System.Windows.Forms.RadioButton radReadCs3Log;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.NumericUpDown numMaxRepeats;
        private System.Windows.Forms.RadioButton radSpecificRepeats;
        private System.Windows.Forms.RadioButton radUnlimitedRepeats;
        private System.Windows.Forms.CheckBox chkEcho;
        private System.Windows.Forms.RadioButton radHybridEepromInit;
    }
}
