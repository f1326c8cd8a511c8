/*
 * Runs a modeless find dialog over the project pool and shows the hits in a separate floating
 * result window. The constructor fills the type list from the pool and disables the toolbar button
 * that opens the dialog; FormClosed re-enables it and saves the options. Load restores those
 * options. FindButton_Click finds or creates the result window and its FindUsagesResultView,
 * clears it, and calls StartSearchingInPool to fill its tree. The window is matched by the name
 * "ProjectManagerResultView", and the two cached fields point at it between searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using torneTec.SystemDesk.Components.ProjectManager.Internal.TreeViewControl;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Components.ProjectManager.Messages;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Components.Pool;
using torneTec.SystemDesk.Components.Pool.Exceptions;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.Internal.TreeViewSearch
{
    public partial class TreeViewSearch : Form
    {
        /// <summary>
        /// Owning project tree control. It supplies the pool to search, the BarKeeper window host,
        /// the toolbar button to re-enable and the tree checked on close.
        /// </summary>
        private ProjectTreeViewControl treeViewControlClass;
        /// <summary>
        /// Result window cached by this dialog instance. It is null until the first Find either
        /// creates the window or locates an existing one.
        /// </summary>
        private IWindow resultViewWindow = null;
        /// <summary>
        /// Result control hosted in resultViewWindow. StartSearchingInPool writes its nodes, image
        /// list and status strip texts.
        /// </summary>
        private FindUsagesResultView.FindUsagesResultView resultViewControl = null;

        /// <summary>
        /// The constructor subscribes to ProjectClosed and disables the toolbar button.
        /// TreeViewSearch_FormClosed undoes both, so the handler stays attached for exactly the
        /// dialog's lifetime.
        /// </summary>
        internal TreeViewSearch(ProjectTreeViewControl treeViewControlClass)
        {
            InitializeComponent();

            // To close the dialog after the projects manager was closed.
            treeViewControlClass.ProjectTreeView.OpenProjectsManager.ProjectClosed += new EventHandler(OpenProjectsManager_ProjectClosed);

            // Set button enable to false to disallow this dialog twice.
            treeViewControlClass.SearchWithinProjectExplorerToolbarButton.Enabled = false;

            // Set text of dialog.
            this.Text = Properties.Resources.SearchGuiCaption;

            // Set the rights class pointer.
            if (treeViewControlClass != null) this.treeViewControlClass = treeViewControlClass;

            // Fill the searchable types.
            if (treeViewControlClass.PoolConnection == null) return;
            // The types come from the pool, so the list reflects the open project rather than a
            // fixed set.
            IPoolProject poolProject = treeViewControlClass.PoolConnection;
            var searchableTypesList = poolProject.GetSearchableTypes();
            foreach (string searchableType in searchableTypesList)
            {
                comboBoxAvailableTypes.Items.Add(searchableType);
            }

            // The designer sets Sorted on this combo box, so index 0 is the alphabetically first
            // type, not the first one the pool returned.
            comboBoxAvailableTypes.SelectedIndex = 0;
        }

        /// <summary>
        /// Closing the dialog here also runs TreeViewSearch_FormClosed, which unsubscribes this
        /// handler and saves the settings.
        /// </summary>
        private void OpenProjectsManager_ProjectClosed(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Restores the position and check states that TreeViewSearch_FormClosed saved, and
        /// replaces the designer's texts with resource strings.
        /// </summary>
        private void TreeViewSearch_Load(object sender, EventArgs e)
        {
            this.Location = new System.Drawing.Point(Properties.Settings.Default.PositionX, Properties.Settings.Default.PositionY);

            labelSearchCriteria.Text = Properties.Resources.SearchGuiSearchCriteria;
            labelType.Text = Properties.Resources.SearchGuiType;

            groupBoxFindOptions.Text = Properties.Resources.SearchGuiGroupBoxFindOptions;
            checkBoxCaseSearch.Text = Properties.Resources.SearchGuiGroupBoxCaseSearch;
            checkBoxCaseSearch.Checked = Properties.Settings.Default.CaseSearchCheckState;
            checkBoxMatchWord.Text = Properties.Resources.SearchGuiGroupBoxMatchWord;
            checkBoxMatchWord.Checked = Properties.Settings.Default.MatchWordCheckState;
            checkBoxShowPath.Text = Properties.Resources.SearchGuiGroupBoxCaseShowPath;
            checkBoxShowPath.Checked = Properties.Settings.Default.ShowPathCheckState;

            findButton.Text = Properties.Resources.SearchGuiFindButton;
            cancelButton.Text = Properties.Resources.SearchGuiCancelButton;

            // Fill in last search criterium into the text box.
            textBoxSearchCriterium.Text = Properties.Settings.Default.LastSearchCriterium;
        }

        private void FindButton_Click(object sender, EventArgs e)
        {
            // Find takes one of three paths: reuse the cached window, adopt a window left by an
            // earlier dialog instance, or create a new one.
            bool resultViewWindowExists = false;

            // Get the search criterium and save it for later use.
            Properties.Settings.Default.LastSearchCriterium = textBoxSearchCriterium.Text;

            // Check if result view window exists.
            resultViewWindowExists = CheckResultWindowExists(resultViewWindowExists);

            // If result view window exists then add to there the new result.
            if (resultViewWindowExists)
            {
                // This is the cached case: clear the tree, description and path strip before
                // searching, so old hits never mix with new ones.
                if(resultViewWindow != null)
                {
                    if (resultViewControl != null)
                    {
                        resultViewWindow.Caption = string.Format(Properties.Resources.ProjectManagerResultViewCaption, textBoxSearchCriterium.Text);
                        // Clear the tree view first.
                        resultViewControl.ResultTreeView.Nodes.Clear();
                        resultViewControl.DescriptionRichTextBox = string.Empty;
                        resultViewControl.PathVisibleQualifiedStripText = string.Empty;
                        // Must run after the clearing, because it only adds nodes and never
                        // removes them.
                        StartSearchingInPool(textBoxSearchCriterium.Text);

                        resultViewWindow.BringToFront();
                    }
                }
                else
                {
                    //try to find the result view in the opened windows
                    resultViewWindow = GetExistingResultView();
                    // The window exists but this instance has not cached it. This happens when a
                    // new dialog opens while a result window from an earlier one is still up,
                    // because both fields start null in each new instance.
                    if (resultViewWindow != null)
                    {
                        // Relies on the result control being the first child, which matches how
                        // the create branch adds it. Any other control type there makes the cast
                        // throw.
                        resultViewControl = (FindUsagesResultView.FindUsagesResultView)resultViewWindow.Content.Controls[0];
                        if (resultViewControl != null)
                        {
                            resultViewWindow.Caption = string.Format(Properties.Resources.ProjectManagerResultViewCaption, textBoxSearchCriterium.Text);
                            // Clear the tree view first.
                            resultViewControl.ResultTreeView.Nodes.Clear();
                            resultViewControl.DescriptionRichTextBox = string.Empty;
                            // The path strip is not cleared here; StartSearchingInPool empties it
                            // when it finishes.
                            StartSearchingInPool(textBoxSearchCriterium.Text);

                            resultViewWindow.BringToFront();
                        }
                    }
                }         
            }
            else // Create result view window.
            {
                // Without a BarKeeper connection no window can be created, so Find does nothing.
                if (treeViewControlClass.BarKeeperConnection != null)
                {
                    // The name passed here must equal the one GetExistingResultView and
                    // CheckResultWindowExists look for, or later Finds will create duplicate
                    // windows.
                    resultViewWindow = treeViewControlClass.BarKeeperConnection.Windows.Create("ProjectManagerResultView", string.Format(Properties.Resources.ProjectManagerResultViewCaption, textBoxSearchCriterium.Text), DockingState.Floating, false);
                    // Create instance of result view control.
                    resultViewControl = new FindUsagesResultView.FindUsagesResultView(treeViewControlClass);
                    // Dock it fill.
                    resultViewControl.Dock = DockStyle.Fill;

                    // Add result view control to the result window.
                    resultViewWindow.Content.Controls.Add(resultViewControl);
                    //Set the image declared in the resource file to the appropriate Window's property
                    resultViewWindow.WindowIcon = Properties.Resources._030416_16_icon;

                    // Set window visible.
                    resultViewWindow.Visible = true;
                    // Populate it with search criteria results.
                    StartSearchingInPool(textBoxSearchCriterium.Text);

                    resultViewWindow.BringToFront();
                }
            }
        }

        /// <summary>
        /// Returns the first host window named "ProjectManagerResultView", or null when there is
        /// none or no BarKeeper connection.
        /// </summary>
        private IWindow GetExistingResultView()
        {
            IWindow resultViewExisting = null;

            if (treeViewControlClass.BarKeeperConnection != null)
            {
                foreach (IWindow result in treeViewControlClass.BarKeeperConnection.Windows.Values)
                {
                    if (result.Name == "ProjectManagerResultView")
                    {
                        resultViewExisting = result;
                        break;
                    }
                }
            }

            return resultViewExisting;
        }

        /// <summary>
        /// Sets the wait cursor, queries the pool for the selected type, rebuilds the result tree
        /// and its image list, then restores the cursor and updates the status strip.
        /// </summary>
        private void StartSearchingInPool(string searchCriterium)
        {
            if (treeViewControlClass.BarKeeperConnection != null)
            {
                treeViewControlClass.BarKeeperConnection.ApplicationWindow.Cursor = Cursors.WaitCursor;
            }
            
            if (treeViewControlClass.PoolConnection != null)
            {
                IPoolProject poolProject = treeViewControlClass.PoolConnection;
                IList<SearchResultStruct> searchResult = null;


                try
                {
                    // The begin-search message is made the message context. Both the success path
                    // and the catch remove that context again.
                    new BeginSearchMessage().Submit().SetAsContext();
                    
                    // Only the single selected type is searched, wrapped in a one-item list
                    // because the pool takes a list.
                    string searchableElement = comboBoxAvailableTypes.SelectedItem.ToString();
                    List<string> searchableTypeList = new List<string>();
                    searchableTypeList.Add(searchableElement);
                    // ToList enumerates the results inside the try, so a PoolUnhandledException
                    // raised while enumerating is still caught below.
                    searchResult = poolProject.GetElementByName(searchableTypeList, searchCriterium, checkBoxCaseSearch.Checked, checkBoxMatchWord.Checked).ToList();

                    new EndSearchMessage().Submit();
                    MessageForwarder.RemoveContext();
                }
                catch(PoolUnhandledException ){
                    // On failure searchResult is null, so the tree keeps the state its caller left
                    // it in and the count reflects that.
                    new SearchingFailedErrorMessage().Submit().Display();
                    MessageForwarder.RemoveContext();
                    searchResult = null;
                }

                // Fill the result view control with search pool results.
                if (searchResult != null)
                {
                    // A fresh image list is built per search, with one image per result in the
                    // same order as the nodes.
                    ImageList imageList = new ImageList();
                    imageList.ColorDepth = ColorDepth.Depth32Bit;
                    imageList.TransparentColor = System.Drawing.Color.Transparent;
                    // Set it as our result tree view's imagelist control, in place of the last search's.
                    resultViewControl.ResultTreeView.ImageList?.Dispose();
                    resultViewControl.ResultTreeView.ImageList = imageList;
                    // Node i uses image i. For example, the third result adds its default image at
                    // index 2 and its node is created with index 2.
                    int imageIndex = 0;
                    string description = string.Empty;

                    // BeginUpdate and EndUpdate stop the tree from redrawing after each added
                    // node.
                    resultViewControl.ResultTreeView.BeginUpdate();
                    // Show all search results.
                    foreach (SearchResultStruct searchResultStruct in searchResult)
                    {
                        // Add default image of search type to the image list.
                        imageList.Images.Add(searchResultStruct.DefaultImage);
                        // Fill the path qualified information when show the element's path.
                        if (checkBoxShowPath.Checked)
                        {
                            INamedEntity element = searchResultStruct.Element as INamedEntity;
                            // For example, a name "Pump" with FullPath "X.Y" shows as "Pump
                            // [X.Y]". The 'as' cast yields null for elements that are not
                            // INamedEntity.
                            description = "  [" + element.VisibleQualifiedName.FullPath + "]";
                        }
                        else
                        {
                            description = string.Empty;
                        }
                        TreeNode node = new TreeNode(searchResultStruct.NameOfElement + description, imageIndex, imageIndex);
                        // Store the element reference with the node for later seleection asynch.
                        node.Tag = searchResultStruct;
                        resultViewControl.ResultTreeView.Nodes.Add(node);
                        imageIndex++;                        
                    }
                    resultViewControl.ResultTreeView.EndUpdate();
                }
            }

            if(treeViewControlClass.BarKeeperConnection != null)
            {
                treeViewControlClass.BarKeeperConnection.ApplicationWindow.Cursor = Cursors.Default;
            }

            // The count is read from the tree rather than from searchResult, so it also covers the
            // failure case.
            resultViewControl.NumberOfResultsStripText = Properties.Resources.NumberOfResultsCaption + " " + resultViewControl.ResultTreeView.Nodes.Count.ToString();
            resultViewControl.PathVisibleQualifiedStripText = string.Empty;
        }

        /// <summary>
        /// Returns true if a window with the result-view name exists. Otherwise the argument comes
        /// back unchanged, and the caller passes false.
        /// </summary>
        private bool CheckResultWindowExists(bool resultViewWindowExists)
        {
            if (treeViewControlClass.BarKeeperConnection != null)
            {
                foreach (IWindow result in treeViewControlClass.BarKeeperConnection.Windows.Values)
                {
                    if (result.Name == "ProjectManagerResultView")
                    {
                        resultViewWindowExists = true;
                        break;
                    }                   
                }
            }
            return resultViewWindowExists;
        }

        /// <summary>
        /// The designer also makes this the dialog's CancelButton, so Escape takes the same path.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Shared by the Help button and F1. KeyPreview, set in the designer, lets the form see F1
        /// before the focused control does.
        /// </summary>
        private static void ShowHelp()
        {
            IHelpContext fileHelpContext = ProjectManagerPart.CreateHelpContext(35);
            if (fileHelpContext != null)
            {
                fileHelpContext.Show();
            }
        }

        /// <summary>
        /// Method is called when dialog is closed.
        /// </summary>
        private void TreeViewSearch_FormClosed(object sender, FormClosedEventArgs e)
        {
            // If Search within menu is disabled and tree view is created.
            if (treeViewControlClass.TreeView.Nodes.Count > 0 && treeViewControlClass.TreeView.Nodes[0] != null)
            {
                // reenable button to make sure to be able to show it agains.
                treeViewControlClass.SearchWithinProjectExplorerToolbarButton.Enabled = true;
            }

            // Detaching the handler lets the projects manager stop calling into this closed form.
            treeViewControlClass.ProjectTreeView.OpenProjectsManager.ProjectClosed -= OpenProjectsManager_ProjectClosed;

            // Save the las dialog settings.
            Properties.Settings.Default.PositionX = this.Location.X;
            // Settings.Save below also persists LastSearchCriterium, which FindButton_Click sets
            // only in memory.
            Properties.Settings.Default.PositionY = this.Location.Y;
            Properties.Settings.Default.CaseSearchCheckState = checkBoxCaseSearch.Checked;
            Properties.Settings.Default.MatchWordCheckState = checkBoxMatchWord.Checked;
            Properties.Settings.Default.ShowPathCheckState = checkBoxShowPath.Checked;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Only F1 is handled; all other keys reach the controls unchanged.
        /// </summary>
        private void TreeViewSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ShowHelp();
            }
        }
    }
} 
