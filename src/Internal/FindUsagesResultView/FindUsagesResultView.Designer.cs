namespace torneTec.SystemDesk.Components.Internal.FindUsagesResultView
{
    partial class FindUsagesResultView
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.resultStatusStrip = new System.Windows.Forms.StatusStrip();
            this.numberOfResultsStrip = new System.Windows.Forms.ToolStripStatusLabel();
            this.pathVisibleQualifiedStrip = new System.Windows.Forms.ToolStripStatusLabel();
            this.descriptionRichTextBox = new System.Windows.Forms.RichTextBox();
            this.buttonSort = new System.Windows.Forms.Button();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.resultTreeView = new System.Windows.Forms.TreeView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.resultStatusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // resultStatusStrip
            // 
            this.resultStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.numberOfResultsStrip,
            this.pathVisibleQualifiedStrip});
            this.resultStatusStrip.Location = new System.Drawing.Point(0, 396);
            this.resultStatusStrip.Name = "resultStatusStrip";
            this.resultStatusStrip.Size = new System.Drawing.Size(458, 22);
            this.resultStatusStrip.SizingGrip = false;
            this.resultStatusStrip.TabIndex = 3;
            this.resultStatusStrip.Text = "statusStrip1";
            // 
            // numberOfResultsStrip
            // 
            this.numberOfResultsStrip.Name = "numberOfResultsStrip";
            this.numberOfResultsStrip.Size = new System.Drawing.Size(123, 17);
            this.numberOfResultsStrip.Text = "numberOfResultsStrip";
            // 
            // pathVisibleQualifiedStrip
            // 
            this.pathVisibleQualifiedStrip.Name = "pathVisibleQualifiedStrip";
            this.pathVisibleQualifiedStrip.Size = new System.Drawing.Size(137, 17);
            this.pathVisibleQualifiedStrip.Text = "pathVisibleQualifiedStrip";
            // 
            // descriptionRichTextBox
            // 
            this.descriptionRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.descriptionRichTextBox.Location = new System.Drawing.Point(0, 0);
            this.descriptionRichTextBox.Name = "descriptionRichTextBox";
            this.descriptionRichTextBox.ReadOnly = true;
            this.descriptionRichTextBox.Size = new System.Drawing.Size(452, 53);
            this.descriptionRichTextBox.TabIndex = 0;
            this.descriptionRichTextBox.Text = "";
            // 
            // buttonSort
            // 
            this.buttonSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSort.Location = new System.Drawing.Point(380, 294);
            this.buttonSort.Name = "buttonSort";
            this.buttonSort.Size = new System.Drawing.Size(75, 23);
            this.buttonSort.TabIndex = 0;
            this.buttonSort.Text = "S&ort";
            this.buttonSort.UseVisualStyleBackColor = true;
            this.buttonSort.Click += new System.EventHandler(this.buttonSort_Click);
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new System.Drawing.Point(3, 0);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(63, 13);
            this.descriptionLabel.TabIndex = 1;
            this.descriptionLabel.Text = "Description:";
            // 
            // resultTreeView
            // 
            this.resultTreeView.BackColor = System.Drawing.SystemColors.Window;
            this.resultTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resultTreeView.HideSelection = false;
            this.resultTreeView.HotTracking = true;
            this.resultTreeView.Location = new System.Drawing.Point(0, 0);
            this.resultTreeView.Name = "resultTreeView";
            this.resultTreeView.Size = new System.Drawing.Size(452, 285);
            this.resultTreeView.TabIndex = 0;
            this.resultTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.ResultTreeView_BeforeSelect);
            this.resultTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.ResultTreeView_NodeMouseClick);
            this.resultTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ResultTreeView_KeyDown);
            this.resultTreeView.MouseLeave += new System.EventHandler(this.ResultTreeView_MouseLeave);
            this.resultTreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ResultTreeView_MouseMove);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Controls.Add(this.buttonSort);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Panel2.Controls.Add(this.descriptionLabel);
            this.splitContainer1.Size = new System.Drawing.Size(458, 396);
            this.splitContainer1.SplitterDistance = 320;
            this.splitContainer1.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.resultTreeView);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(452, 285);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.descriptionRichTextBox);
            this.panel2.Location = new System.Drawing.Point(3, 16);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(452, 53);
            this.panel2.TabIndex = 2;
            // 
            // FindUsagesResultView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.resultStatusStrip);
            this.Name = "FindUsagesResultView";
            this.Size = new System.Drawing.Size(458, 418);
            this.resultStatusStrip.ResumeLayout(false);
            this.resultStatusStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip resultStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel numberOfResultsStrip;
        private System.Windows.Forms.TreeView resultTreeView;
        private System.Windows.Forms.RichTextBox descriptionRichTextBox;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.ToolStripStatusLabel pathVisibleQualifiedStrip;
        private System.Windows.Forms.Button buttonSort;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
    }
}
