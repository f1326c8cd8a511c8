using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.Components.Internal;
using torneTec.SystemDesk.Components.Properties;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

using torneTec.SystemDesk.Libraries.Forms;

using torneTec.SystemDesk.Core;

namespace torneTec.SystemDesk.Components.Internal
{
    /// <summary>
    /// Contains the  implementation to provide components common settings via the preference dialog
    /// </summary>
    public class PreferenceUserControl : ConfigurationBaseControl
    {
        /// <summary>
        /// Kept to mark the preference dialog as modified when the checkbox changes.
        /// </summary>
        private IPreference preferenceManager; //the preference manager (used for set the preference manager variable PreferencesModified to 'true')

        private System.ComponentModel.IContainer components = null;
        private CheckBox checkBoxShowSyncAllWarning;
        private GroupBox groupBox1;

        /// <summary>
        /// Initializes the preference user control
        /// </summary>
        /// <param name="preferenceManager">Preference manager</param>
        public PreferenceUserControl(IPreference preferenceManager)
            : base("Project")    //this preference group is inside project
        {
            //initializes all elements from preference window
            InitializeComponent();

            // Enables the help button so Help() below can be reached.
            HelpButtonEnabled = true;

            // Overwrites the designer's literal text with the localized resource string.
            this.checkBoxShowSyncAllWarning.Text = torneTec.SystemDesk.Components.Properties.Resources.CheckBoxShowSyncAllWarningText;

            // Assigned after InitializeComponent; the CheckedChanged handler dereferences this
            // field, so a change before this point would throw.
            this.preferenceManager = preferenceManager;
        }

        /// <summary>
        /// Initializes the preference settings
        /// </summary>
        public override void Initialize()
        {
            //sets the IsChecked-State of the checkbox -> depends on the "HideUpdateAllSystemsMessage"-settings 
            // The handler is off meanwhile, so loading the stored setting marks nothing modified.
            checkBoxShowSyncAllWarning.CheckedChanged -= checkBoxShowSyncAllWarning_CheckedChanged;
            checkBoxShowSyncAllWarning.Checked = Settings.Default.HideUpdateAllSystemsMessage;
            checkBoxShowSyncAllWarning.CheckedChanged += checkBoxShowSyncAllWarning_CheckedChanged;

            base.Initialize();
        }

        /// <summary>
        /// Saves the settings (calls the implemented Save-Method) and commit/apply the settings
        /// </summary>
        public override void Apply()
        {
            // Saved before the base Apply so settings are persisted when the base commit runs.
            SaveSettings();
            base.Apply();
        }

        /// <summary>
        /// Saves the settings (calls the implemented Save-Method) and commit/OK the settings
        /// </summary>
        public override void Ok()
        {
            // Saved before the base Ok for the same reason as Apply.
            SaveSettings();
            base.Ok();
        }

        /// <summary>
        /// Shows the help content on enter help button on the preferences
        /// </summary>
        public override void Help()
        {
            // Nothing happens when no help context can be created.
            IHelpContext helpContext = HelpManager.CreateHelpContext(ProjectManagerPart.MainModuleNumber, ProjectManagerPart.SubModuleNumber, 100);
            if (helpContext != null)
            {
                helpContext.Show();
            }
        }

        /// <summary>
        /// Saves the settings into the project component
        /// </summary>
        private void SaveSettings()
        {
            //save the settings
            Settings.Default.HideUpdateAllSystemsMessage = checkBoxShowSyncAllWarning.Checked;
            // Save persists the setting immediately, so Apply already writes it without waiting
            // for Ok.
            Settings.Default.Save();   
        }

        // ***********************************************
        // CHECKBOX EVENT HANDLER ************************

        private void checkBoxShowSyncAllWarning_CheckedChanged(object sender, EventArgs e)
        {
            // Any toggle by the user flags the preferences as modified.
            this.preferenceManager.PreferencesModified = true;
        }

        // ***********************************************
        // COMPONENT DESIGNER ****************************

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

        /// <summary>
        /// Initializes the controls of the preference page.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxShowSyncAllWarning = new CheckBox();
            this.groupBox1 = new GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxShowSyncAllWarning
            // 
            this.checkBoxShowSyncAllWarning.AutoSize = true;
            this.checkBoxShowSyncAllWarning.Location = new Point(6, 19);
            this.checkBoxShowSyncAllWarning.Name = "checkBoxShowSyncAllWarning";
            this.checkBoxShowSyncAllWarning.Size = new Size(219, 17);
            this.checkBoxShowSyncAllWarning.TabIndex = 0;
            this.checkBoxShowSyncAllWarning.Text = "Hide confirmation of updating all Systems";
            this.checkBoxShowSyncAllWarning.UseVisualStyleBackColor = true;
            this.checkBoxShowSyncAllWarning.CheckedChanged += new EventHandler(this.checkBoxShowSyncAllWarning_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.checkBoxShowSyncAllWarning);
            this.groupBox1.Location = new Point(20, 20);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(660, 51);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Update All Systems";
            // 
            // PreferenceUserControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "PreferenceUserControl";
            this.Size = new Size(703, 150);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
