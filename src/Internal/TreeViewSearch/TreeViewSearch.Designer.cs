namespace torneTec.SystemDesk.Components.Internal.TreeViewSearch
{
    partial class TreeViewSearch
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeViewSearch));
            this.groupBoxFindOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxShowPath = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchWord = new System.Windows.Forms.CheckBox();
            this.checkBoxCaseSearch = new System.Windows.Forms.CheckBox();
            this.textBoxSearchCriterium = new System.Windows.Forms.TextBox();
            this.findButton = new System.Windows.Forms.Button();
            this.labelSearchCriteria = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.labelType = new System.Windows.Forms.Label();
            this.comboBoxAvailableTypes = new System.Windows.Forms.ComboBox();
            this.groupBoxFindOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxFindOptions
            // 
            this.groupBoxFindOptions.Controls.Add(this.checkBoxShowPath);
            this.groupBoxFindOptions.Controls.Add(this.checkBoxMatchWord);
            this.groupBoxFindOptions.Controls.Add(this.checkBoxCaseSearch);
            this.groupBoxFindOptions.Location = new System.Drawing.Point(6, 96);
            this.groupBoxFindOptions.Name = "groupBoxFindOptions";
            this.groupBoxFindOptions.Size = new System.Drawing.Size(330, 68);
            this.groupBoxFindOptions.TabIndex = 4;
            this.groupBoxFindOptions.TabStop = false;
            this.groupBoxFindOptions.Text = "Find options";
            // 
            // checkBoxShowPath
            // 
            this.checkBoxShowPath.AutoSize = true;
            this.checkBoxShowPath.Location = new System.Drawing.Point(174, 20);
            this.checkBoxShowPath.Name = "checkBoxShowPath";
            this.checkBoxShowPath.Size = new System.Drawing.Size(77, 17);
            this.checkBoxShowPath.TabIndex = 2;
            this.checkBoxShowPath.Text = "&Show path";
            this.checkBoxShowPath.UseVisualStyleBackColor = true;
            // 
            // checkBoxMatchWord
            // 
            this.checkBoxMatchWord.AutoSize = true;
            this.checkBoxMatchWord.Location = new System.Drawing.Point(6, 43);
            this.checkBoxMatchWord.Name = "checkBoxMatchWord";
            this.checkBoxMatchWord.Size = new System.Drawing.Size(82, 17);
            this.checkBoxMatchWord.TabIndex = 1;
            this.checkBoxMatchWord.Text = "&Match word";
            this.checkBoxMatchWord.UseVisualStyleBackColor = true;
            // 
            // checkBoxCaseSearch
            // 
            this.checkBoxCaseSearch.AutoSize = true;
            this.checkBoxCaseSearch.Location = new System.Drawing.Point(6, 20);
            this.checkBoxCaseSearch.Name = "checkBoxCaseSearch";
            this.checkBoxCaseSearch.Size = new System.Drawing.Size(94, 17);
            this.checkBoxCaseSearch.TabIndex = 0;
            this.checkBoxCaseSearch.Text = "C&ase-sensitive";
            this.checkBoxCaseSearch.UseVisualStyleBackColor = true;
            // 
            // textBoxSearchCriterium
            // 
            this.textBoxSearchCriterium.Location = new System.Drawing.Point(6, 25);
            this.textBoxSearchCriterium.MaxLength = 50;
            this.textBoxSearchCriterium.Name = "textBoxSearchCriterium";
            this.textBoxSearchCriterium.Size = new System.Drawing.Size(330, 20);
            this.textBoxSearchCriterium.TabIndex = 1;
            // 
            // findButton
            // 
            this.findButton.Location = new System.Drawing.Point(180, 176);
            this.findButton.Name = "findButton";
            this.findButton.Size = new System.Drawing.Size(75, 23);
            this.findButton.TabIndex = 6;
            this.findButton.Text = "&Find";
            this.findButton.UseVisualStyleBackColor = true;
            this.findButton.Click += new System.EventHandler(this.FindButton_Click);
            // 
            // labelSearchCriteria
            // 
            this.labelSearchCriteria.AutoSize = true;
            this.labelSearchCriteria.Location = new System.Drawing.Point(6, 8);
            this.labelSearchCriteria.Name = "labelSearchCriteria";
            this.labelSearchCriteria.Size = new System.Drawing.Size(56, 13);
            this.labelSearchCriteria.TabIndex = 0;
            this.labelSearchCriteria.Text = "Fi&nd what:";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(261, 176);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 7;
            this.cancelButton.Text = "&Close";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // helpButton
            // 
            this.helpButton.Location = new System.Drawing.Point(6, 176);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(75, 23);
            this.helpButton.TabIndex = 5;
            this.helpButton.Text = "&Help";
            this.helpButton.UseVisualStyleBackColor = true;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // labelType
            // 
            this.labelType.AutoSize = true;
            this.labelType.Location = new System.Drawing.Point(6, 50);
            this.labelType.Name = "labelType";
            this.labelType.Size = new System.Drawing.Size(34, 13);
            this.labelType.TabIndex = 2;
            this.labelType.Tag = "";
            this.labelType.Text = "T&ype:";
            // 
            // comboBoxAvailableTypes
            // 
            this.comboBoxAvailableTypes.DropDownHeight = 120;
            this.comboBoxAvailableTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAvailableTypes.FormattingEnabled = true;
            this.comboBoxAvailableTypes.IntegralHeight = false;
            this.comboBoxAvailableTypes.Location = new System.Drawing.Point(6, 67);
            this.comboBoxAvailableTypes.Name = "comboBoxAvailableTypes";
            this.comboBoxAvailableTypes.Size = new System.Drawing.Size(330, 21);
            this.comboBoxAvailableTypes.Sorted = true;
            this.comboBoxAvailableTypes.TabIndex = 3;
            // 
            // TreeViewSearch
            // 
            this.AcceptButton = this.findButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(344, 208);
            this.Controls.Add(this.comboBoxAvailableTypes);
            this.Controls.Add(this.labelType);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.labelSearchCriteria);
            this.Controls.Add(this.findButton);
            this.Controls.Add(this.textBoxSearchCriterium);
            this.Controls.Add(this.groupBoxFindOptions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(350, 240);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(350, 240);
            this.Name = "TreeViewSearch";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Find in Project Manager";
            this.Load += new System.EventHandler(this.TreeViewSearch_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TreeViewSearch_FormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeViewSearch_KeyDown);
            this.groupBoxFindOptions.ResumeLayout(false);
            this.groupBoxFindOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxFindOptions;
        private System.Windows.Forms.CheckBox checkBoxMatchWord;
        private System.Windows.Forms.CheckBox checkBoxCaseSearch;
        private System.Windows.Forms.TextBox textBoxSearchCriterium;
        private System.Windows.Forms.Button findButton;
        private System.Windows.Forms.Label labelSearchCriteria;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button helpButton;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.ComboBox comboBoxAvailableTypes;
        private System.Windows.Forms.CheckBox checkBoxShowPath;
    }
}
