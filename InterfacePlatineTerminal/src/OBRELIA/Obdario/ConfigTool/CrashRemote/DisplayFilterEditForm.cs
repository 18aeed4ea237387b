/*
 * A Windows Forms dialog that edits the entry list of a LineFilter. The user types a hex line
 * prefix, picks Include or Exclude, and adds it as an entry. The grid is bound straight to
 * Filter.Entries, where entries are ticked enabled or allowed, removed, cleared, or saved to and
 * loaded from .linefilter.csv files. UpdateView recomputes which buttons are enabled after each
 * change. A user close only hides the form, so the same instance and its filter can be shown
 * again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OBRELIA.Obdario.ConfigTool.CrashRemote
{
    public class DisplayFilterEditForm : Form
    {

        #region Fields

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private TextBox txtPrefix;
        private Label label3;
        private ComboBox cboAction;
        private DataGridView datFilters;
        private Button cmdAdd;
        private Button cmdRemove;
        private Button cmdReset;
        private BindingSource lineFilterEntryBindingSource;
        private DataGridViewCheckBoxColumn isEnabledDataGridViewCheckBoxColumn;
        private DataGridViewTextBoxColumn expressionDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn isAllowDataGridViewCheckBoxColumn;
        private Label label4;
        private Button cmdImport;
        private Button cmdExport;

        #endregion

        #region Constructor

        public DisplayFilterEditForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be assigned before the form first loads, because the Load handler and every button
        /// handler dereference it.
        /// </summary>
        public LineFilter Filter { get; set; }

        #endregion

        #region Methods

        private void DisplayFilterEditForm_Load(object sender, EventArgs e)
        {
            // Replaces the designer's binding source with the live entry list, so edits in the
            // grid change the filter's entries directly.
            datFilters.DataSource = Filter.Entries;
            cboAction.SelectedItem = "Include";
            UpdateView(sender, e);
        }

        private void cmdAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The list is a DropDownList preset to "Include" on load, so forPass is true for
                // Include and false for Exclude.
                bool forPass = (string)cboAction.SelectedItem == "Include";
                Filter.Add(txtPrefix.Text, forPass);
            }
            catch (ArgumentException)
            {
                // An ArgumentException from Filter.Add is caught and shown here, and UpdateView
                // still runs afterwards.
                MessageBox.Show("Error in expression");
            }
            UpdateView(sender, e);
        }

        private void cmdReset_Click(object sender, EventArgs e)
        {
            Filter.Entries.Clear();
            UpdateView(sender, e);
        }

        private void cmdRemove_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in datFilters.SelectedRows)
            {
                Filter.Entries.Remove((LineFilterEntry)row.DataBoundItem);
            }
            UpdateView(sender, e);
        }

        private void UpdateView(object sender, EventArgs e)
        {
            // Add needs a non-empty prefix, so clearing the text box disables it.
            cmdAdd   .Enabled = txtPrefix.Text.Length > 0;
            cmdRemove.Enabled = datFilters.SelectedRows.Count > 0;
            cmdReset .Enabled = Filter.Entries.Count > 0;
        }
        
        private void txtPrefix_TextChanged(object sender, EventArgs e)
        {
            UpdateView(sender, e);
        }

        private void datFilters_SelectionChanged(object sender, EventArgs e)
        {
            UpdateView(sender, e);
        }

        private void DisplayFilterEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only closes started by the user are cancelled and turned into a hide. Other close
            // reasons go through and dispose the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Visible = false;
                e.Cancel = true;
            }
        }

        private void cmdExport_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog()) {
                dialog.DefaultExt = "linefilter.csv";
                dialog.Filter = "Line Filter (*.linefilter.csv)|*.linefilter.csv";
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Filter.SaveToFile(dialog.FileName);
                }
            }
        }

        private void cmdImport_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "Line Filter (*.linefilter.csv)|*.linefilter.csv";
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Filter.LoadFromFile(dialog.FileName);
                }
            }
        }

        private void datFilters_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A checkbox change normally commits only when the cell loses focus. Ending the edit
            // at once writes the tick into the bound entry.
            if (((DataGridView)sender).CurrentCell is DataGridViewCheckBoxCell)
            {
                ((DataGridView)sender).EndEdit();
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            // components owns the binding source created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtPrefix = new TextBox();
            this.label3 = new Label();
            this.cboAction = new ComboBox();
            this.datFilters = new DataGridView();
            this.isEnabledDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            this.expressionDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.isAllowDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            this.lineFilterEntryBindingSource = new BindingSource(this.components);
            this.cmdAdd = new Button();
            this.cmdRemove = new Button();
            this.cmdReset = new Button();
            this.label4 = new Label();
            this.cmdImport = new Button();
            this.cmdExport = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.datFilters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lineFilterEntryBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 21);
            this.label1.Name = "label1";
            this.label1.Size = new Size(305, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Display entries matching these conditions:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 60);
            this.label2.Name = "label2";
            this.label2.Size = new Size(154, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "Line starts with (hex)";
            // 
            // txtPrefix
            // 
            this.txtPrefix.Location = new Point(172, 57);
            this.txtPrefix.Name = "txtPrefix";
            this.txtPrefix.Size = new Size(197, 26);
            this.txtPrefix.TabIndex = 2;
            this.txtPrefix.TextChanged += new EventHandler(this.txtPrefix_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(388, 60);
            this.label3.Name = "label3";
            this.label3.Size = new Size(41, 20);
            this.label3.TabIndex = 3;
            this.label3.Text = "then";
            // 
            // cboAction
            // 
            this.cboAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboAction.FormattingEnabled = true;
            this.cboAction.Items.AddRange(new object[] {
            "Include",
            "Exclude"});
            this.cboAction.Location = new Point(455, 57);
            this.cboAction.Name = "cboAction";
            this.cboAction.Size = new Size(121, 28);
            this.cboAction.TabIndex = 4;
            // 
            // datFilters
            // 
            this.datFilters.AllowUserToAddRows = false;
            this.datFilters.AllowUserToResizeRows = false;
            this.datFilters.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.datFilters.AutoGenerateColumns = false;
            this.datFilters.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.datFilters.Columns.AddRange(new DataGridViewColumn[] {
            this.isEnabledDataGridViewCheckBoxColumn,
            this.expressionDataGridViewTextBoxColumn,
            this.isAllowDataGridViewCheckBoxColumn});
            this.datFilters.DataSource = this.lineFilterEntryBindingSource;
            this.datFilters.Location = new Point(16, 192);
            this.datFilters.Name = "datFilters";
            this.datFilters.RowHeadersVisible = false;
            this.datFilters.RowHeadersWidth = 62;
            this.datFilters.RowTemplate.Height = 28;
            this.datFilters.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.datFilters.Size = new Size(569, 95);
            this.datFilters.TabIndex = 5;
            this.datFilters.CurrentCellDirtyStateChanged += new EventHandler(this.datFilters_CurrentCellDirtyStateChanged);
            this.datFilters.SelectionChanged += new EventHandler(this.datFilters_SelectionChanged);
            // 
            // isEnabledDataGridViewCheckBoxColumn
            // 
            this.isEnabledDataGridViewCheckBoxColumn.DataPropertyName = "IsEnabled";
            this.isEnabledDataGridViewCheckBoxColumn.HeaderText = "Enabled";
            this.isEnabledDataGridViewCheckBoxColumn.MinimumWidth = 8;
            this.isEnabledDataGridViewCheckBoxColumn.Name = "isEnabledDataGridViewCheckBoxColumn";
            this.isEnabledDataGridViewCheckBoxColumn.Width = 150;
            // 
            // expressionDataGridViewTextBoxColumn
            // 
            this.expressionDataGridViewTextBoxColumn.DataPropertyName = "Expression";
            this.expressionDataGridViewTextBoxColumn.HeaderText = "Expression";
            this.expressionDataGridViewTextBoxColumn.MinimumWidth = 8;
            this.expressionDataGridViewTextBoxColumn.Name = "expressionDataGridViewTextBoxColumn";
            this.expressionDataGridViewTextBoxColumn.ReadOnly = true;
            this.expressionDataGridViewTextBoxColumn.Width = 150;
            // 
            // isAllowDataGridViewCheckBoxColumn
            // 
            this.isAllowDataGridViewCheckBoxColumn.DataPropertyName = "IsAllow";
            this.isAllowDataGridViewCheckBoxColumn.HeaderText = "Allow";
            this.isAllowDataGridViewCheckBoxColumn.MinimumWidth = 8;
            this.isAllowDataGridViewCheckBoxColumn.Name = "isAllowDataGridViewCheckBoxColumn";
            this.isAllowDataGridViewCheckBoxColumn.Width = 150;
            // 
            // lineFilterEntryBindingSource
            // 
            this.lineFilterEntryBindingSource.DataSource = typeof(LineFilterEntry);
            // 
            // cmdAdd
            // 
            this.cmdAdd.Location = new Point(456, 95);
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.Size = new Size(120, 31);
            this.cmdAdd.TabIndex = 8;
            this.cmdAdd.Text = "Add";
            this.cmdAdd.UseVisualStyleBackColor = true;
            this.cmdAdd.Click += new EventHandler(this.cmdAdd_Click);
            // 
            // cmdRemove
            // 
            this.cmdRemove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.cmdRemove.Enabled = false;
            this.cmdRemove.Location = new Point(465, 155);
            this.cmdRemove.Name = "cmdRemove";
            this.cmdRemove.Size = new Size(120, 31);
            this.cmdRemove.TabIndex = 9;
            this.cmdRemove.Text = "Remove";
            this.cmdRemove.UseVisualStyleBackColor = true;
            this.cmdRemove.Click += new EventHandler(this.cmdRemove_Click);
            // 
            // cmdReset
            // 
            this.cmdReset.Location = new Point(16, 155);
            this.cmdReset.Name = "cmdReset";
            this.cmdReset.Size = new Size(100, 31);
            this.cmdReset.TabIndex = 10;
            this.cmdReset.Text = "Reset";
            this.cmdReset.UseVisualStyleBackColor = true;
            this.cmdReset.Click += new EventHandler(this.cmdReset_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(42, 95);
            this.label4.Name = "label4";
            this.label4.Size = new Size(304, 20);
            this.label4.TabIndex = 11;
            this.label4.Text = "Wildcards: ?? = 1 byte, * = 1 or more bytes";
            // 
            // cmdImport
            // 
            this.cmdImport.Location = new Point(122, 155);
            this.cmdImport.Name = "cmdImport";
            this.cmdImport.Size = new Size(100, 31);
            this.cmdImport.TabIndex = 12;
            this.cmdImport.Text = "Import";
            this.cmdImport.UseVisualStyleBackColor = true;
            this.cmdImport.Click += new EventHandler(this.cmdImport_Click);
            // 
            // cmdExport
            // 
            this.cmdExport.Location = new Point(228, 155);
            this.cmdExport.Name = "cmdExport";
            this.cmdExport.Size = new Size(100, 31);
            this.cmdExport.TabIndex = 13;
            this.cmdExport.Text = "Export";
            this.cmdExport.UseVisualStyleBackColor = true;
            this.cmdExport.Click += new EventHandler(this.cmdExport_Click);
            // 
            // DisplayFilterEditForm
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(595, 299);
            this.Controls.Add(this.cmdExport);
            this.Controls.Add(this.cmdImport);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmdReset);
            this.Controls.Add(this.cmdRemove);
            this.Controls.Add(this.cmdAdd);
            this.Controls.Add(this.datFilters);
            this.Controls.Add(this.cboAction);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPrefix);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MinimumSize = new Size(617, 355);
            this.Name = "DisplayFilterEditForm";
            this.Text = "Edit Display Filter";
            this.FormClosing += new FormClosingEventHandler(this.DisplayFilterEditForm_FormClosing);
            this.Load += new EventHandler(this.DisplayFilterEditForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.datFilters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lineFilterEntryBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
