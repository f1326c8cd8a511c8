/*
 * Manages the one active project of the desktop application: creating, opening, saving, saving
 * under a new name and closing it, while keeping the project tree view, the menu commands, the
 * wait cursor and the application state in step. Each public operation has an interactive form and
 * an automation form, and both call one private "ByBoth" method; a flag there decides whether a
 * problem is shown as a message box or, in batch automation, thrown as InvalidOperationException.
 * Each operation submits an info message as the message context and checks the path, drive and
 * file access. It then asks ApplicationStateManager for a busy state, lets the pool do the file
 * work, and requests an idle state again. The project list and the Active field are shared across
 * all operations, and closing clears both in a finally block. Opening loads on the calling thread
 * while a second thread shows a modal progress window.
 */
namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
  using torneTec;
  using torneTec.Common.MessageHandler;
  using torneTec.SystemDesk.Components;
  using torneTec.SystemDesk.Components.Pool;
  using torneTec.SystemDesk.Components.Pool.Exceptions;
  using torneTec.SystemDesk.Components.ProjectManager.Messages;
  using torneTec.SystemDesk.Components.Properties;
  using torneTec.SystemDesk.ComponentFoundation;
  using torneTec.SystemDesk.Core;
  using torneTec.SystemDesk.Core.Internal;
  using torneTec.SystemDesk.Core.Logging;
  using torneTec.SystemDesk.Core.Messages;
  using torneTec.SystemDesk.Entities;
  using torneTec.SystemDesk.Entities.EntityFoundation;
  using torneTec.SystemDesk.Entities.EntityFoundation.Core;
  using torneTec.SystemDesk.Entities.EntityFoundation.TreeNodes;
  using torneTec.SystemDesk.Entities.EntityFoundation.TypedElements;
  using torneTec.SystemDesk.Entities.PackageView.TreeNodes;
  using torneTec.SystemDesk.Entities.Projects;
  using torneTec.SystemDesk.Entities.Projects.Clipboard;
  using torneTec.SystemDesk.Entities.Projects.TreeNodes;
  using torneTec.SystemDesk.Libraries.Forms;
  using DevExpress.XtraEditors;
  using DevExpress.XtraTreeList.Nodes;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing;
  using System.IO;
  using System.Threading;
  using System.Windows.Forms;

  /// <summary>
  /// Implements the project collection interfaces over an internal list; the ICollection and
  /// IEnumerable members pass straight through to that list, while Active adds to it implicitly.
  /// </summary>
  internal class OpenProjectsManager : IOpenProjectsCollection, ICollection<Project>, IEnumerable<Project>, IEnumerable
  {
    #region Fields

    /// <summary>
    /// Entries are added by the Active setter and by Add, and removed by the finally block of
    /// InternalClose and by Remove; nothing else changes the list.
    /// </summary>
    List<Project> list = new List<Project>();

    /// <summary>
    /// Extension without the dot, used for DefaultExt and for the suggested name; the dialog
    /// filters, RemoveBlanksAtTheEnd and PrepareFileAndProjectName write ".sdp" themselves, so
    /// changing this constant does not change them.
    /// </summary>
    const string projectFileExtention = "sdp";

    /// <summary>
    /// Assigned from outside through RpPool; New, Open, Save, SaveAs and Close call it without a
    /// null check, so it must be set before any of them runs.
    /// </summary>
    IPoolProject rpPool;
    /// <summary>
    /// May be null for the selection getters and event accessors, which check for that;
    /// SelectedEntities, the Select methods, GetElementByGuid and the project set-up in New and
    /// Open dereference it directly.
    /// </summary>
    IProjectTreeView rpProjectTreeView;
    /// <summary>
    /// Used for the cursor, the main window, the document windows and the recent-projects menu;
    /// almost every operation reaches it without a null check.
    /// </summary>
    IBarKeeper rpBarKeeper;
    Project active;
    /// <summary>
    /// File name without extension, written by OpenProjectWithProgressWindow before the progress
    /// thread starts and read by that thread to build the window caption.
    /// </summary>
    string pathNameForProgressWindow = string.Empty;
    /// <summary>
    /// Written by the progress thread when it creates the window and polled by the loading thread
    /// in OpenProjectWithProgressWindow; it is set to null before each thread start, so a window
    /// from an earlier load is not taken for the new one.
    /// </summary>
    ProgressWindow progressWindow;
    /// <summary>
    /// Set by NewByBoth just before the first save so SaveByBoth skips rpPool.SaveProject, because
    /// CreateProject has already written the file; cleared in the finally of NewByBoth and before
    /// InternalClose saves.
    /// </summary>
    bool saveFromNew = false;

    #endregion

    #region Properties

    public IProjectTreeView RpProjectTreeView
    {
      get { return this.rpProjectTreeView; }
      set { this.rpProjectTreeView = value; }
    }

    public IPoolProject RpPool
    {
      get { return this.rpPool; }
      set { this.rpPool = value; }
    }

    public IBarKeeper RpBarKeeper
    {
      get { return this.rpBarKeeper; }
      set { this.rpBarKeeper = value; }
    }

    /// <summary>
    /// Setting a non-null project also adds it to the list if it isn't there yet; setting null only
    /// clears the reference and leaves the list as it is, which is why InternalClose removes the
    /// project from the list itself.
    /// </summary>
    public Project Active
    {
      set 
      {
        if (value != null) 
        {
          if (!this.list.Contains(value))
          {
            this.list.Add(value);
          }

          this.active = value;
        }
        else
        {
          this.active = value;
        }
      }

      get
      {
        return this.active;
      }
    }

    #region Project Tree View Support

    /// <summary>
    /// Returns null instead of throwing when no tree view has been attached yet.
    /// </summary>
    [Obsolete("Use SelectedEntities instead!")]
    public BaseElement SelectedEntity
    {
      get
      {
        if (this.rpProjectTreeView == null)
        {
          return null;
        }

        return this.rpProjectTreeView.SelectedEntity;
      }
    }

    /// <summary>
    /// Unlike the single-selection getter above, this reads the tree view without a null check.
    /// </summary>
    public IEnumerable<BaseElement> SelectedEntities
    {
      get
      {
        return this.rpProjectTreeView.SelectedEntities;
      }
    }

    /// <summary>
    /// Handlers are forwarded to the tree view present at the moment of adding. If none is
    /// attached, the handler is dropped without notice, and a handler stays on the old tree view if
    /// RpProjectTreeView is replaced later, so subscribers should attach after the tree view is
    /// set.
    /// </summary>
    public event EntitySelectionChangedEventHandler EntitySelectionChanged
    {
      add
      {
        if (this.rpProjectTreeView != null)
        {
          this.rpProjectTreeView.EntitySelectionChanged += value;
        }
      }

      remove
      {
        if (this.rpProjectTreeView != null)
        {
          this.rpProjectTreeView.EntitySelectionChanged -= value;
        }
      }
    }

    public event EventHandler ProjectManagerGotFocus
    {
      add
      {
        if (this.rpProjectTreeView != null)
        {
          this.rpProjectTreeView.ProjectManagerGotFocus += value;
        }
      }

      remove
      {
        if (this.rpProjectTreeView != null)
        {
          this.rpProjectTreeView.ProjectManagerGotFocus -= value;
        }
      }
    }

    /// <summary>
    /// Raised by InternalClose after the state has become BusyClosing and before the tree view
    /// removes the project, so handlers still find the project in the tree; the sender passed is
    /// always null.
    /// </summary>
    public event EventHandler ProjectClosed;

    /// <summary>
    /// The null test skips the call when nobody has subscribed; handlers get a null sender and an
    /// empty EventArgs.
    /// </summary>
    private void FireProjectClosed()
    {
      if (this.ProjectClosed != null)
      {
        EventArgs eventArgs = new EventArgs();
        this.ProjectClosed(null, eventArgs);
      }
    }
    #endregion

    #region Package Manager Support

    /// <summary>
    /// Returns null when no tree view is attached; otherwise it reads the package view reference
    /// without checking it.
    /// </summary>
    [Obsolete("Use SelectedEntitiesInPackageManager instead!")]
    public BaseElement SelectedEntityInPackageManager
    {
      get
      {
        if (this.rpProjectTreeView == null)
        {
          return null;
        }

        return this.rpProjectTreeView.PackageViewReference.SelectedEntityInPackageView;
      }
    }

    /// <summary>
    /// Same null rule as the obsolete getter above; callers must handle a null sequence, not only
    /// an empty one.
    /// </summary>
    public IEnumerable<BaseElement> SelectedEntitiesInPackageManager
    {
      get
      {
        if (this.rpProjectTreeView == null)
        {
          return null;
        }

        return this.rpProjectTreeView.PackageViewReference.SelectedEntitiesInPackageView;
      }
    }

    /// <summary>
    /// Forwards to the package view of the current tree view; with no tree view attached the
    /// handler is dropped, as with the project-tree events.
    /// </summary>
    public event EntitySelectionChangedInPackageManagerEventHandler EntitySelectionChangedInPackageManager
    {
      add
      {
        if (this.rpProjectTreeView != null)
        {
          this.rpProjectTreeView.PackageViewReference.EntitySelectionChangedInPackageManagerEventHandler += value;
        }
      }

      remove
      {
        if (this.rpProjectTreeView != null)
        {
          this.rpProjectTreeView.PackageViewReference.EntitySelectionChangedInPackageManagerEventHandler -= value;
        }
      }
    }

    public event EventHandler PackageManagerGotFocus
    {
      add
      {
        if (this.rpProjectTreeView != null)
        {
          this.rpProjectTreeView.PackageViewReference.PackageManagerGotFocus += value;
        }
      }

      remove
      {
        if (this.rpProjectTreeView != null)
        {
          this.rpProjectTreeView.PackageViewReference.PackageManagerGotFocus -= value;
        }
      }
    }
    #endregion
    #endregion
    #region Methods

    #region New

    #region IOpenProjectsCollection Member

    /// <summary>
    /// Records that NewByBoth set the wait cursor; NewProjectWaitCursorEnabled, used on the pool
    /// failure path, resets the cursor only while this is true and then clears it. The other exits
    /// use SetCursorBackToDefault, which ignores the flag.
    /// </summary>
    bool newProjectWaitCursorEnabled = false;

    /// <summary>
    /// Interactive entry point. It first closes all document windows and the active project; if
    /// that close returns false (the user cancelled), the current project is returned unchanged and
    /// no dialog appears. A null from the dialog, for cancel or a reserved device name, returns
    /// null without creating anything.
    /// </summary>
    public Project New()
    {
      this.FocusMainForm();

      bool shouldClose = true;

      if (this.Active != null)
      {
        this.rpBarKeeper.Windows.CloseAll();
        shouldClose = this.Close(this.Active);
      }

      if (shouldClose)
      {
        SystemDesk.Components.ProjectManagerComponent.SetLastCurrentDirectory();
        FileInfo projectFile = this.NewProjectDialog();
        // Processes pending window messages, such as repainting after the dialog closes, before
        // the possibly long creation starts.
        Application.DoEvents();

        // No project file was choosen.
        if (projectFile == null)
        {
          return null;
        }

        // Overwrite is passed as true so NewByBoth does not reject a file that already exists at
        // the chosen location.
        return this.New(projectFile.FullName, true);
      }
      else
      {
        return this.Active;
      }
    }

    //to enable old behavior (without error message box), use NewByAutomation!
    public Project New(string pathname, bool overwrite)
    {
      // byAutomation false means every problem is shown as a message box, even in batch mode.
      return NewByBoth(pathname, overwrite, false);
    }

    /// <summary>
    /// Sets the last current directory, as the interactive New does before its dialog, then runs
    /// with byAutomation true, so in batch mode validation failures throw InvalidOperationException
    /// instead of showing dialogs.
    /// </summary>
    public Project NewByAutomation(string pathname, bool overwrite)
    {
      SystemDesk.Components.ProjectManagerComponent.SetLastCurrentDirectory();
      return NewByBoth(pathname, overwrite, true);
    }

    /// <summary>
    /// True while NewByBoth runs, so SaveByBoth neither opens its own saving context nor posts a
    /// "saved" message during the first save of a new project; reset in the finally below.
    /// </summary>
    bool initialProjectCreation = false;

    /// <summary>
    /// Order of steps: path validation, closing the active project, drive and file checks, the Busy
    /// state, pool creation, Project set-up, tree view and command update, and the first save.
    /// Every early return calls MessageForwarder.RemoveContext to balance the SetAsContext at the
    /// start. The test "!BatchMode || byAutomation == false" shows a dialog unless batch mode and
    /// automation are both on; in that case it throws, and the exception is not caught here.
    /// </summary>
    private Project NewByBoth(string pathname, bool overwrite, bool byAutomation)
    {
      string projectFileName = string.Empty;
      string projectName = string.Empty;
      string projectFileFullName = string.Empty;

      // A null path throws NullReferenceException here, before the empty-path test. Trailing
      // blanks are removed first; for example "C:\p\demo  .sdp" becomes "C:\p\demo.sdp" and
      // "C:\p\demo  " becomes "C:\p\demo".
      pathname = RemoveBlanksAtTheEnd(pathname);

      try
      {
        #region Start
        // Times the whole creation with a performance logging monitor labelled with the path; the
        // using block disposes it on every return and throw.
        using (torneTec.SystemDesk.Core.Logging.LoggingMonitor.GetInstance<PerformanceLoggingMonitor>("Projekt anlegen (" + pathname + ")"))
        {
          this.initialProjectCreation = true;
          // Opens the message context. Every exit below must call RemoveContext once, and no
          // further user message should be logged after that.
          new CreatingProjectInfoMessage().Submit().SetAsContext();

          if (pathname == "" || pathname.Length == 0)
          {
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new CreatePathIsEmptyInfoMessage().Submit().Display();
            }
            else
            {
              MessageForwarder.RemoveContext();
              throw new InvalidOperationException(Properties.Resources.CreatePathIsEmptyInfo);
            }

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();

            return null;
          }

          FileInfo createProjectFile = new FileInfo(pathname);
          // Appends ".sdp" unless the name already ends with that extension, so removing the last
          // four characters gives the project name; for example "demo.txt" gives the file
          // "demo.txt.sdp" and the name "demo.txt".
          PrepareFileAndProjectName(ref projectFileName, ref projectFileFullName, createProjectFile);
          projectName = projectFileName.Remove(projectFileName.Length - 4);

          // Existence is tested on createProjectFile, which was built from the path as given,
          // before ".sdp" was appended.
          if (createProjectFile.Exists && overwrite == false)
          {
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new CreatingProjectNotPossibleInfoMessage().Submit().Display();
            }
            else
            {
              MessageForwarder.RemoveContext();
              throw new InvalidOperationException(Properties.Resources.CreatingProjectNotPossibleInfo);
            }

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();

            return null;
          }

          // Takes the part after the last backslash, with its extension; it is then checked for
          // "%" and against the 120-character limit.
          string fileNameWithExtension = GetFileNameOfHoleWithPath(projectFileFullName);
          if (CheckCharPercentInFileName(fileNameWithExtension) == false)
          {
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new InvalidFileNameErrorMessage(string.Format(Properties.Resources.InvalidFileNamePercentMessage, fileNameWithExtension)).Submit().Display();
            }
            else
            {
              MessageForwarder.RemoveContext();
              throw new InvalidOperationException(string.Format(Properties.Resources.InvalidFileNamePercentMessage, fileNameWithExtension));
            }

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();

            return null;
          }

          if (CheckFileNameLength(fileNameWithExtension) == false)
          {
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileNameLengthErrorMessage(projectFileFullName).Submit().Display();
            }
            else
            {
              MessageForwarder.RemoveContext();
              throw new InvalidOperationException(Properties.Resources.FileNameLengthError);
            }

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();

            return null;
          }

          // The active project is closed only after the path checks pass, so a bad path leaves the
          // open project untouched.
          if (this.Active != null)
          {
            if (byAutomation)
            {
              this.CloseByAutomation(this.Active, false);
            }
            else
            {
              this.Close(this.Active);
            }
          }

          // The wait cursor stays on until one of the exits below resets it.
          this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.WaitCursor;
          this.newProjectWaitCursorEnabled = true;

          // Both checks run up front, but the else-if chain below consults the file result only
          // when the drive result is none of NetworkDrive, OutOfSpaceError and DriveNotReady.
          DriveCheckFailedReasonEnum projectDriveCheckFailed = FileChecks.CheckForValidDrive(pathname);
          FileCheckResult projectFileAccessViolation = FileChecks.CheckForPossibleFileProblems(pathname, false);

          // Any drive problem moves the project state to IdleWaitForSaving before the specific
          // handling below.
          if (projectDriveCheckFailed != DriveCheckFailedReasonEnum.NoError)
          {
            ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleWaitForSaving);
          }

          #region DriveCheck
          // The warning defaults to No. Answering No continues the creation, and so does batch
          // automation, where d stays No; only a Yes answer stops and returns null.
          if (projectDriveCheckFailed == DriveCheckFailedReasonEnum.NetworkDrive)
          {
            DialogResultCode d = DialogResultCode.No;
            FileIsOnNetworkDriveWarningByCreatingMessage mesIsOnNetworkDriveWarningByCreating = new FileIsOnNetworkDriveWarningByCreatingMessage();
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              d = mesIsOnNetworkDriveWarningByCreating.Submit().SetDefaultButton(DialogResultCode.No).Display().DialogResult;
            }
            if (d == DialogResultCode.Yes)
            {
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              return null;
            }
          }
          else if (projectDriveCheckFailed == DriveCheckFailedReasonEnum.OutOfSpaceError)
          {
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new NotEnoughSpaceOnStorageDeviceErrorMessage().Submit().Display();
            }
            else
            {
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              throw new InvalidOperationException(Properties.Resources.CreatingProjectFailedError1);
            }

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();
            this.SetCursorBackToDefault();
            return null;
          }
          else if (projectDriveCheckFailed == DriveCheckFailedReasonEnum.DriveNotReady)
          {
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new NoStorageOnCDRomErrorMessage().Submit().Display();
            }
            else
            {
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              throw new InvalidOperationException(Properties.Resources.CreatingProjectFailedError2);
            }

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();
            this.SetCursorBackToDefault();
            return null;
          }
          #endregion

          #region CheckFileProblems
          else if (projectFileAccessViolation == FileCheckResult.NotWritable)
          {
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileIsNotWritableMessage(projectFileFullName).Submit().Display();
            }
            else
            {
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              throw new InvalidOperationException(Properties.Resources.ProjectFileIsNotWritable2);
            }

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();
            this.SetCursorBackToDefault();
            return null;
          }
          #endregion

          // RequestProjectState reports whether the change to Busy was granted; if it was refused,
          // nothing is created and null is returned.
          bool isIdle = ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.Busy);
          if (isIdle)
          {
            #region Creating the new project
            // The pool creates the project file first; a PoolNewProjectFailedException thrown here
            // goes to the catch below.
            this.rpPool.CreateProject(projectFileFullName, null);

            // Assigning Active also adds the new Project to the list.
            this.Active = new Project(projectName);

            // Each check result is tested as a bool. On failure, ShowMessageOrException either
            // shows the check's message and lets creation go on with the next step, or throws in
            // batch automation.
            ElementCheckResult resultSetFile = this.Active.CheckSetFile(projectFileFullName);
            if (resultSetFile == true)
            {
              // Allgemein Ok, dann File setzen
              this.Active.File = projectFileFullName;
            }
            else
            {
              ShowMessageOrException(resultSetFile.Message, byAutomation);
            }

            ElementCheckResult resultSetName = this.Active.CheckSetName(projectName);
            if (resultSetName == true)
            {
              // Allgemein Ok, dann SetName aufrufen
              this.Active.Name = projectName;
            }
            else
            {
              ShowMessageOrException(resultSetName.Message, byAutomation);
            }

            ElementCheckResult resultSetRootName = this.Active.RootPackage.TrySetName("root");
            if (resultSetRootName == false)
            {
              ShowMessageOrException(resultSetRootName.Message, byAutomation);
            }

            // Uses the field directly; it holds the same object the Active getter returns.
            this.rpPool.AddRootObjectToScope(this.active);
            this.rpProjectTreeView.AddProject(this.Active);

            // Command state for an open project with no changes yet: close, save as and update are
            // enabled, save is disabled.
            ProjectTreeView.fileCloseProjectGuiCommand.Enabled = true;
            ProjectTreeView.fileSaveProjectAsGuiCommand.Enabled = true;
            ProjectTreeView.fileSaveProjectGuiCommand.Enabled = false;
            ProjectTreeView.updateAllSystemsGuiCommand.Enabled = true;

            this.rpProjectTreeView.EnableSearchWithinToolbarButton = true;
            this.rpProjectTreeView.SortButtonEnabled(true);
            this.rpProjectTreeView.FindUnusedElementsButtonEnabled(true);

            this.rpProjectTreeView.UpdatePropertyInspector();

            if ((bool)this.Active.CheckGetName() == true)
            {
              new CreatedProjectInfoMessage(this.Active.Name).Submit();

              // Important: Don't log any new user messages after this line!
              // 
              MessageForwarder.RemoveContext();
            }

            ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleWaitForSaving);

            SetCursorBackToDefault();
            #endregion
            #region Saving the new project
            // With saveFromNew true, Save only runs its checks, state changes and GUI updates; the
            // file written by CreateProject is kept as it is.
            this.saveFromNew = true;
            if (byAutomation)
            {
              this.SaveByAutomation(this.Active);
            }
            else
            {
              this.Save(this.Active);
            }
            #endregion
            // Set after the save has marked the project clean, so a newly created project is
            // treated as having unsaved changes.
            Project.IsProjectDirty = true;

            return this.Active;
          }
          else
          {
            SetCursorBackToDefault();
            return null;
          }
          #endregion
        }
      }
      catch (PoolNewProjectFailedException)
      {
        ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);

        if (byAutomation == false)
        {
          new CreatingProjectFailedErrorMessage().Submit().Display();
        }
        else
        {
          MessageForwarder.RemoveContext();
          NewProjectWaitCursorEnabled();
          throw new InvalidOperationException(Properties.Resources.CreatingProjectFailedError4);
        }

        // Important: Don't log any new user messages after this line!
        // 
        MessageForwarder.RemoveContext();
        NewProjectWaitCursorEnabled();
        return null;
      }
      finally
      {
        // Runs on every exit, including thrown exceptions, so later Save calls go back to writing
        // through the pool and posting their own messages.
        this.initialProjectCreation = false;
        this.saveFromNew = false;
      }
    }

    /// <summary>
    /// Removes spaces only, not tabs. The ".sdp" test is case-sensitive, so "demo .SDP" takes the
    /// second branch and keeps its inner space.
    /// </summary>
    private string RemoveBlanksAtTheEnd(string pathname)
    {
      if (pathname.EndsWith(".sdp")) 
      {
        string tempPath = pathname.Remove(pathname.Length - 4);
        while (tempPath.EndsWith(" ")) 
        {
          tempPath = tempPath.Remove(tempPath.Length - 1);
        }
        tempPath += ".sdp";
        pathname = tempPath;
      }
      else
      {
        while (pathname.EndsWith(" "))
        {
          pathname = pathname.Remove(pathname.Length - 1);
        }
      }

      return pathname;
    }

    /// <summary>
    /// Cursor reset for the pool failure path of NewByBoth, guarded by the flag so it acts only
    /// when NewByBoth set the wait cursor.
    /// </summary>
    private void NewProjectWaitCursorEnabled()
    {
      if (this.newProjectWaitCursorEnabled == true)
      {
        this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.Default;
        this.newProjectWaitCursorEnabled = false;
      }
    }
    #endregion
    #endregion
    #region Open

    #region IOpenProjectsCollection Member

    bool openProjectWaitCursorEnabled = false;

    /// <summary>
    /// Same close-first pattern as New: a cancelled close returns the current project, and a
    /// cancelled dialog returns null. The document windows are closed again after the dialog,
    /// before loading starts.
    /// </summary>
    public Project Open()
    {
      this.FocusMainForm();

      bool shouldClose = true;

      if (this.Active != null)
      {
        this.rpBarKeeper.Windows.CloseAll();
        shouldClose = this.Close(this.Active);
      }

      if (shouldClose)
      {
        SystemDesk.Components.ProjectManagerComponent.SetLastCurrentDirectory();
        FileInfo projectFile = this.OpenProjectDialog();
        Application.DoEvents();

        if (projectFile == null)
        {
          return null;
        }

        rpBarKeeper.Windows.CloseAll();

        Project result = this.Open(projectFile.FullName);
        return result;
      }
      else
      {
        return this.Active;
      }
    }

    //to enable old behavior (without error message box), use OpenByAutomation!
    public Project Open(string pathname)
    {
      // byAutomation false means every problem is shown as a message box, even in batch mode.
      return OpenByBoth(pathname, false);
    }

    public Project OpenByAutomation(string pathname)
    {
      SystemDesk.Components.ProjectManagerComponent.SetLastCurrentDirectory();
      return OpenByBoth(pathname, true);
    }

    /// <summary>
    /// Order of steps: persistent-directory check, empty path, name length, wait cursor, closing
    /// the active project, the Busy state, drive and file checks, loading with the progress window,
    /// and finally IdleWaitForSaving or IdleEmpty depending on whether a project became active. The
    /// result is Active, which is null when a license check rejected the project.
    /// </summary>
    private Project OpenByBoth(string pathname, bool byAutomation)
    {
      try
      {
        using (torneTec.SystemDesk.Core.Logging.LoggingMonitor.GetInstance<PerformanceLoggingMonitor>("Projekt öffnen (" + pathname + ")"))
        {
          new OpeningProjectInfoMessage().Submit().SetAsContext();

          // Check Path 
          if (!CheckCreatingProjectFolder(pathname))
          {
            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();

            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              torneTec.SystemDesk.Core.Messages.ErrorMessage mesPathErr = new ErrorMessage(Properties.Resources.OpeningProjectFailedError0);
              mesPathErr.Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.OpeningProjectFailedError0);
            }

            return null;
          }

          if (pathname == "" || pathname.Length == 0)
          {
            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();

            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new OpenPathIsEmptyInfoMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.OpeningProjectFailedError1);
            }
            return null;
          }

          string fileNameWithExtension = GetFileNameOfHoleWithPath(pathname);

          // Same 120-character limit as CheckFileNameLength, written inline; the count covers the
          // extension.
          if (fileNameWithExtension.Length > 120)
          {
            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();

            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileNameLengthErrorMessage(fileNameWithExtension).Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.OpeningProjectFailedError2);
            }
            return null;
          }

          this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.WaitCursor;
          this.openProjectWaitCursorEnabled = true;

          // Unlike NewByBoth, an interactive close the user cancels ends the opening here and
          // keeps the current project.
          if (this.Active != null)
          {
            if (byAutomation)
            {
              this.CloseByAutomation(this.Active, false);
            }
            else
            {
              bool closed = this.Close(this.Active);

              if (!closed)
              {
                OpenProjectWaitCursorEnabled();
                MessageForwarder.RemoveContext();
                return null;
              }
            }
          }

          // Here Busy is requested before the drive checks. Any drive problem removes the context
          // and sets IdleEmpty before the specific branches run.
          bool isIdle = ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.Busy);
          if (isIdle)
          {
            DriveCheckFailedReasonEnum resultOfDriveCheck = FileChecks.CheckForValidDrive(pathname);
            FileCheckResult resultOfFileProblemCheck = FileChecks.CheckForPossibleFileProblems(pathname, false);

            if (resultOfDriveCheck != DriveCheckFailedReasonEnum.NoError)
            {
              MessageForwarder.RemoveContext();
              ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);
            }

            #region DriveCheck
            // Answering No to the network-drive warning, or running in batch automation, goes on
            // to loading; the file checks are then skipped because they sit further down the same
            // else-if chain.
            if(resultOfDriveCheck == DriveCheckFailedReasonEnum.NetworkDrive)
            {
              DialogResultCode d = DialogResultCode.No;
              if (!CommandLineManager.BatchMode || byAutomation == false)
              {
                d = new FileIsOnNetworkDriveWarningMessage().Submit().SetDefaultButton(DialogResultCode.No).Display().DialogResult;
              }
              if (d == DialogResultCode.Yes) 
              {
                MessageForwarder.RemoveContext();
                this.SetCursorBackToDefault();
                return null;
              }
            }
            else if (resultOfDriveCheck == DriveCheckFailedReasonEnum.AbsolutePathNameRequired)
            {
              if (!CommandLineManager.BatchMode || byAutomation == false)
              {
                new AbsolutePathNameRequiredErrorMessage().Submit().Display();
              }
              else
              {
                throw new InvalidOperationException(Properties.Resources.AbsolutePathNameRequiredError);
              }
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              return null;
            }
            #endregion

            #region CheckFileProblems
            else if(resultOfFileProblemCheck == FileCheckResult.NotReadable)
            {
              if (!CommandLineManager.BatchMode || byAutomation == false)
              {
                new FileNotReadableErrorMessage().Submit().Display();
              }
              else
              {
                throw new InvalidOperationException(Properties.Resources.FileNotReadable1);
              }
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);
              return null;
            }
            else if (resultOfFileProblemCheck == FileCheckResult.InUse)
            {
              if (!CommandLineManager.BatchMode || byAutomation == false)
              {
                new FileIsInUseErrorMessage().Submit().Display();
              }
              else
              {
                throw new InvalidOperationException(Properties.Resources.FileIsInUse);
              }
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);
              return null;
            }
            #endregion

            // The return value is not used; success is judged afterwards by Active, which
            // OpenProject leaves null when a license check fails.
            OpenProjectWithProgressWindow(pathname, byAutomation);
            
            // A freshly loaded project starts without unsaved changes.
            Project.IsProjectDirty = false;

            if (this.Active != null)
            {
              if ((bool)this.Active.CheckGetName() == true)
              {
                new OpenedProjectInfoMessage(this.Active.Name).Submit();

                // Important: Don't log any new user messages after this line!
                // 
                MessageForwarder.RemoveContext();
              }

              // During migration the start message becomes the context. The end message is
              // submitted after the IdleWaitForSaving request and the flag reset, and then the
              // context is removed.
              if (this.Active.MigrateProject == true)
              {
                new InfoMessage(DialogFormat.Information, Properties.Resources.MigrationStartedInfoMessage).Submit().SetAsContext();
                new InfoMessage(DialogFormat.Information, Properties.Resources.MigrationStartedInfoMessage1).Submit();
              }
              ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleWaitForSaving);

              if (this.Active.MigrateProject == true)
              {
                this.Active.MigrateProject = false;
                new InfoMessage(DialogFormat.Information, Properties.Resources.MigrationEndInfoMessage).Submit();
                // Important: Don't log any new user messages after this line!
                // 
                MessageForwarder.RemoveContext();
              }
            }
            else
            {
              ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);
            }

            SetCursorBackToDefault();
          }
          else
          {
            OpenProjectWaitCursorEnabled();
            MessageForwarder.RemoveContext();
          }

          return this.Active;
        }
      }
      catch (InvalidOperationException invEx)
      {
        MessageForwarder.RemoveContext();
        ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);
        SetCursorBackToDefault();
        throw invEx;
      }
      catch (PoolOpenProjectFailedException ex)
      {
        // Important: Don't log any new user messages after this line!
        // 
        MessageForwarder.RemoveContext();

        OpenProjectWaitCursorEnabled();
        ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);
        switch (ex.Reason)
        {
          case OpenProjectFailedReasonEnum.DirectoryNotFound:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new DirectoryNotFoundErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.DirectoryNotFoundError);
            }
            break;

          case OpenProjectFailedReasonEnum.FileHasOldRevision:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileHasOldRevisionErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.FileHasOldRevisionError);
            }
            break;

          case OpenProjectFailedReasonEnum.FileIsCompressed:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileIsCompressedErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.FileIsCompressedError);
            }
            break;

          case OpenProjectFailedReasonEnum.FileIsInvalid:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileIsInvalidErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.FileIsInvalidError);
            }
            break;

          case OpenProjectFailedReasonEnum.FileIsLockedByAnotherProcess:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileIsLockedByAnotherProcessErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.FileIsLockedByAnotherProcessError);
            }
            break;

          case OpenProjectFailedReasonEnum.FileIsReadOnly:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileIsReadOnlyErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.FileIsReadOnlyError);
            }
            break;

          case OpenProjectFailedReasonEnum.FileIsTooSmall:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileHasOldRevisionErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.FileHasOldRevisionError);
            }
            break;

          case OpenProjectFailedReasonEnum.FileNotFound:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileNotFoundErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.FileNotFoundError);
            }
            break;

          case OpenProjectFailedReasonEnum.FileOpenFailed:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new FileOpenFailedOnNetworkDriveErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.FileOpenFailedOnNetworkDriveError);
            }
            break;

          case OpenProjectFailedReasonEnum.NoPathSpecified:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new NoPathSpecifiedErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.NoPathSpecifiedError);
            }
            break;

          case OpenProjectFailedReasonEnum.PathTooLong:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new PathTooLongErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.PathTooLongError);
            }
            break;

          case OpenProjectFailedReasonEnum.UnauthorizedAccess:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new UnauthorizedAccessErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.UnauthorizedAccessError);
            }
            break;

          case OpenProjectFailedReasonEnum.VersionIsNotSupported:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new ProjectVersionTooHighErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.ProjectVersionTooHighError);
            }
            break;

          default:
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new OpeningProjectFailedErrorMessage().Submit().Display();
            }
            else
            {
              throw new InvalidOperationException(Properties.Resources.OpeningProjectFailedError);
            }
            break;
        }
        // Important: Don't log any new user messages after this line!
        // 
        MessageForwarder.RemoveContext();

        this.OpenProjectWaitCursorEnabled();
        return null;
      }
    }

    /// <summary>
    /// Checks whether the persistent variables directory can be determined
    /// for the chosen path.
    /// </summary>
    private static bool CheckCreatingProjectFolder(string projectPath)
    {
      bool result = false;

      try
      {
        EnvironmentManager.GetApplicationPersistentVariablesDir(projectPath).ToString();
        result = true;
      }
      catch (UnauthorizedAccessException ex)
      {
        new ErrorMessage(DialogFormat.Full, ex.ToString()).Submit();
      }

      return result;
    }

    /// <summary>
    /// Opens the given project with a progress window dispalyed.
    /// </summary>
    /// <param name="pathname">Path to the project that is to be opened.</param>
    /// <returns>True if open succeeded.</returns>
    private bool OpenProjectWithProgressWindow(string pathname, bool byAutomation)
    {
      ProjectTreeView.fileNewProjectGuiCommand.Enabled = false;
      ProjectTreeView.fileOpenProjectGuiCommand.Enabled = false;

      this.pathNameForProgressWindow = Path.GetFileNameWithoutExtension(pathname);

      // The callback is static, so this instance is passed as the thread parameter to give it
      // access to the shared fields.
      Thread t = new Thread(new ParameterizedThreadStart(ThreadCallbackForProgressWindow));
      this.progressWindow = null;
      t.Start(this);

      Form appWindow = this.rpBarKeeper.ApplicationWindow.ApplicationMainWindow;
      appWindow.Enabled = false;

      try
      {
        OpenProject(pathname, byAutomation);
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        appWindow.Enabled = true;
        // SaveEnd has to come before Join. Join waits until ShowDialog returns on the progress
        // thread, and that only happens once the window is ended, so swapping the two lines would
        // leave this thread waiting. A load can end before the progress thread has created its
        // window: SaveEnd then waits for that window, or for the thread to end without one.
        while (this.progressWindow == null && t.IsAlive)
        {
          Thread.Sleep(10);
        }
        this.progressWindow?.SaveEnd();
        this.FocusMainForm();
        t.Join();
        t = null;

        ProjectTreeView.fileNewProjectGuiCommand.Enabled = true;
        ProjectTreeView.fileOpenProjectGuiCommand.Enabled = true;
      }

      return true;
    }

    /// <summary>
    /// Runs on the progress thread. It builds a window centred over the main window, with the
    /// caption resource followed by the file name, and shows it modally until SaveEnd ends it. Any
    /// exception closes the window and is swallowed, so the thread ends and the waiting loop on the
    /// loading thread stops once t.IsAlive is false.
    /// </summary>
    private static void ThreadCallbackForProgressWindow(object data)
    {
      OpenProjectsManager thiz = data as OpenProjectsManager;
      Form appWindow = null;
      try
      {
        Control parent = thiz.rpBarKeeper.ApplicationWindow.ApplicationMainWindow;

        // The using block disposes the window as soon as ShowDialog returns.
        using (thiz.progressWindow = new ProgressWindow(parent, null))
        {
          string text = string.Format("{0} {1}", Properties.Resources.OpenProjectProgressBarCaption, thiz.pathNameForProgressWindow);
          thiz.progressWindow.Text = text;

          thiz.progressWindow.AddBouncingBar(0, 100, true, "", 23, 0, 50, 1, 30, "", Color.Blue);
          thiz.progressWindow.DisableCancel();
          appWindow = thiz.rpBarKeeper.ApplicationWindow.ApplicationMainWindow;
          // Centres the window; for example, a main window at Left 100 with Width 1000 and a
          // progress window of Width 400 give Left 100 + 500 - 200 = 400.
          thiz.progressWindow.Left = appWindow.Left + appWindow.Width / 2 - thiz.progressWindow.Width / 2;
          thiz.progressWindow.Top = appWindow.Top + appWindow.Height / 2 - thiz.progressWindow.Height / 2;
          thiz.progressWindow.StartPosition = FormStartPosition.Manual;
          thiz.progressWindow.Tag = thiz.progressWindow.Location;
          thiz.progressWindow.TopMost = true;
          thiz.progressWindow.ShowDialog();
        }
      }
      catch (Exception)
      {
        if (thiz.progressWindow != null)
        {
          thiz.progressWindow.Close();
        }
      }
    }

    /// <summary>
    /// Loads through the pool and sets Active. If the project has single-ECU elements it needs the
    /// core license, and with several ECUs the core 2 license as well. Any missing or failed
    /// license closes the project in the pool, clears Active, releases all licenses except the base
    /// one, and either throws (automation) or shows an info message. Projects without such elements
    /// skip licensing; only after these checks is the project added to the tree.
    /// </summary>
    private void OpenProject(string pathname, bool byAutomation)
    {
      this.Active = (Project)this.rpPool.OpenProject(pathname);

      #region license check
      if (Active != null)
      {
        bool hasImportSingleEcuElements = this.rpPool.ProjectHasSingleEcuElements();

        if (hasImportSingleEcuElements)
        {
          bool hasCheckLicenseSucceeded = false;

          // A null license object, meaning none could be obtained, is handled apart from a failed
          // check and reports LMCoupleError instead of UpgradeLicType.
          LicenseObject licSystemDeskCore = LMCouple.CreateOrGetLicense(LicenseType.SystemDeskCore,
            1, false);

          if (licSystemDeskCore != null)
          {
            hasCheckLicenseSucceeded = licSystemDeskCore.CheckLicense();

            if (hasCheckLicenseSucceeded == true)
            {
              bool hasMultipleEcu = this.rpPool.ProjectHasMultipleEcu();
              // Upgrade to Core 2 License if project has multiple ecu's
              if (hasMultipleEcu)
              {
                bool hasSystemDeskCoreCheckLicenseSucceeded = false;
                LicenseObject licSystemDeskCore2 = LMCouple.CreateOrGetLicense(LicenseType.SystemDeskCore2,
                  1, false);

                if (licSystemDeskCore2 != null)
                {
                  hasSystemDeskCoreCheckLicenseSucceeded = licSystemDeskCore2.CheckLicense();

                  if (hasSystemDeskCoreCheckLicenseSucceeded == false)
                  {
                    this.rpPool.CloseProject(this.Active);
                    this.Active = null;
                    // unlocking licenses so other sims can try startup!
                    LMCouple.ReleaseAllExceptBaseLicense();

                    if (byAutomation)
                    {
                      // Thrown whenever byAutomation is true, whatever the batch mode; OpenByBoth
                      // catches it, resets state and cursor and rethrows.
                      throw new InvalidOperationException(Properties.Resources.UpgradeLicType2);
                    }
                    else
                    {
                      new torneTec.SystemDesk.Core.Messages.InfoMessage(DialogFormat.Information, Properties.Resources.UpgradeLicType2).Submit().TopMost().Display();
                      MessageForwarder.RemoveContext();
                    }

                    return;
                  }
                }
                else
                {
                  this.rpPool.CloseProject(this.Active);
                  this.Active = null;
                  // unlocking licenses so other sims can try startup!
                  LMCouple.ReleaseAllExceptBaseLicense();

                  if (byAutomation)
                  {
                    throw new InvalidOperationException(Properties.Resources.LMCoupleError2);
                  }
                  else
                  {
                    new torneTec.SystemDesk.Core.Messages.InfoMessage(DialogFormat.Information, Properties.Resources.LMCoupleError2).Submit().TopMost().Display();
                    MessageForwarder.RemoveContext();
                  }
                  return;
                }
              }
            }
            else
            {
              this.rpPool.CloseProject(this.Active);
              this.Active = null;
              // unlocking licenses so other sims can try startup!
              LMCouple.ReleaseAllExceptBaseLicense();

              if (byAutomation)
              {
                throw new InvalidOperationException(Properties.Resources.UpgradeLicType);
              }
              else
              {
                new torneTec.SystemDesk.Core.Messages.InfoMessage(DialogFormat.Information, Properties.Resources.UpgradeLicType).Submit().TopMost().Display();
                MessageForwarder.RemoveContext();
              }
              return;
            }
          }
          else
          {
            this.rpPool.CloseProject(this.Active);
            this.Active = null;
            LMCouple.ReleaseAllExceptBaseLicense();
            if (byAutomation)
            {
              throw new InvalidOperationException(Properties.Resources.LMCoupleError);
            }
            else
            {
              new torneTec.SystemDesk.Core.Messages.InfoMessage(DialogFormat.Information, Properties.Resources.LMCoupleError).Submit().TopMost().Display();
              MessageForwarder.RemoveContext();
            }
            return;
          }
        }

        // Reached only when every license check needed has passed, or when none was needed.
        this.rpProjectTreeView.AddProject(this.Active);

        ProjectTreeView.fileCloseProjectGuiCommand.Enabled = true;
        ProjectTreeView.fileSaveProjectAsGuiCommand.Enabled = true;
        ProjectTreeView.fileSaveProjectGuiCommand.Enabled = false;
        ProjectTreeView.updateAllSystemsGuiCommand.Enabled = true;

        this.rpProjectTreeView.EnableSearchWithinToolbarButton = true;
        this.rpProjectTreeView.SortButtonEnabled(true);
        this.rpProjectTreeView.FindUnusedElementsButtonEnabled(true);

        this.rpProjectTreeView.UpdatePropertyInspector();
      }
      #endregion
    }

    private void OpenProjectWaitCursorEnabled()
    {
      if (this.openProjectWaitCursorEnabled == true)
      {
        this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.Default;
        this.openProjectWaitCursorEnabled = false;
      }
    }
    #endregion
    #endregion
    #region Save

    #region IOpenProjectCollection Member
    /// <summary>
    /// Records that SaveByBoth set the wait cursor; only the pool failure path reads it.
    /// </summary>
    bool saveProjectWaitCursorEnabled = false;

    public bool Save(Project toSave)
    {
      return this.SaveByBoth(toSave, false);
    }

    /// <summary>
    /// for TestAutomation
    /// </summary>
    public bool SaveByAutomation(Project toSave)
    {
      return SaveByBoth(toSave, true);
    }

    /// <summary>
    /// Validates, runs the drive and access checks, requests BusySaving, writes through the pool
    /// unless saveFromNew is set, clears the dirty flag, disables the save command and requests
    /// IdleSaved. The main window's ControlBox is hidden while writing and restored on every path
    /// past the BusySaving request.
    /// </summary>
    private bool SaveByBoth(Project toSave, bool byAutomation)
    {
      // During the first save of a new project the creation context stays in use, so no saving
      // context is opened and no "saved" message is posted.
      if (this.initialProjectCreation == false)
      {
        new SavingProjectInfoMessage().Submit().SetAsContext();
      }

      try
      {
        //// Abort, wenn das Projekt null ist.
        if (toSave == null)
        {
          if (!CommandLineManager.BatchMode || byAutomation == false)
          {
            new ProjectIsNullInfoMessage().Submit();

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();
          }
          else
          {
            MessageForwarder.RemoveContext();
            throw new InvalidOperationException(Properties.Resources.ProjectIsNullInfo);
          }
          return false;
        }

        using (torneTec.SystemDesk.Core.Logging.LoggingMonitor.GetInstance<PerformanceLoggingMonitor>("Projekt speichern (" + toSave.ProjectFile + ")"))
        {
          this.FocusMainForm();
          this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.WaitCursor;
          this.saveProjectWaitCursorEnabled = true;

          #region DriveCheck
          DriveCheckFailedReasonEnum resultOfDriveCheck = FileChecks.CheckForValidDrive(toSave.ProjectFile);

          if (resultOfDriveCheck == DriveCheckFailedReasonEnum.OutOfSpaceError)
          {
            new NotEnoughSpaceOnStorageDeviceErrorBySavingMessage().Submit();

            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              new NotEnoughSpaceOnStorageDeviceErrorBySavingMessage().Submit().Display();
            }
            else
            {
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              throw new InvalidOperationException(Properties.Resources.NotEnoughSpaceOnStorageDeviceErrorBySaving);
            }

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();
            this.SetCursorBackToDefault();
            return false;
          }
          #endregion

          #region CheckFileProblems
          FileCheckResult resultOfFileProblemCheck = FileChecks.CheckForPossibleFileProblems(toSave.ProjectFile, true);
          // For a file that is not writable or fails the security check, the interactive path asks
          // whether to save under another name, with Cancel as default. Yes runs the interactive
          // SaveAs(), which works on Active rather than on toSave, and returns its result.
          if (resultOfFileProblemCheck == FileCheckResult.NotWritable || resultOfFileProblemCheck == FileCheckResult.Security)
          {
            new FileIsNotWritableMessage(toSave.ProjectFile).Submit();
            DialogResultCode d = DialogResultCode.Cancel;
            if (!CommandLineManager.BatchMode || byAutomation == false)
            {
              d = new ProjectFileIsNotWritableSaveAsQuestionMessage(toSave.ProjectFile).Submit().SetDefaultButton(DialogResultCode.Cancel).Display().DialogResult;
            }
            else
            {
              MessageForwarder.RemoveContext();
              this.SetCursorBackToDefault();
              throw new InvalidOperationException(Properties.Resources.ProjectFileIsNotWritable2);
            }
            if (d != DialogResultCode.Yes)
            {
              // Important: Don't log any new user messages after this line!
              // 
              MessageForwarder.RemoveContext();

              this.SetCursorBackToDefault();
              return false;
            }
            else
            {
              bool returnValue = this.SaveAs();
              this.SetCursorBackToDefault();
              return returnValue;
            }
          }
          #endregion

          // If BusySaving is refused, false is returned and nothing is written.
          bool isIdle = ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.BusySaving);
          if (isIdle)
          {
            rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = false;
            if (!this.saveFromNew)
            {
              this.rpPool.SaveProject(toSave);
            }

            ProjectTreeView.fileSaveProjectGuiCommand.Enabled = false;
            Project.IsProjectDirty = false;

            if ((bool)toSave.CheckGetName() == true && this.initialProjectCreation == false)
            {
              new SavedProjectInfoMessage(toSave.Name).Submit();

              // Important: Don't log any new user messages after this line!
              // 
              MessageForwarder.RemoveContext();
            }

            ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleSaved);

            SetCursorBackToDefault();
            rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = true;
            return true;
          }
          else
          {
            SetCursorBackToDefault();
            rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = true;
            return false;
          }
        }
      }
      catch (PoolSaveProjectFailedException)
      {
        ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleWaitForSaving);

        if (!CommandLineManager.BatchMode || byAutomation == false)
        {
          new SavingProjectFailedErrorMessage().Submit().Display();
        }
        else
        {
          MessageForwarder.RemoveContext();
          rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = true;
          this.SaveProjectWaitCursorEnabled();
          throw new InvalidOperationException(Properties.Resources.SavingProjectFailedError1);
        }
        // Important: Don't log any new user messages after this line!
        // 
        MessageForwarder.RemoveContext();
        rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = true;
        this.SaveProjectWaitCursorEnabled();
        
        return false;
      }
    }

    private void SaveProjectWaitCursorEnabled()
    {
      if (this.saveProjectWaitCursorEnabled == true)
      {
        this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.Default;
        this.saveProjectWaitCursorEnabled = false;
      }
    }
    #endregion
    #endregion
    #region SaveAs

    #region IOpenProjectCollection Member
    /// <summary>
    /// Shows the dialog, saves Active under the chosen path and, on success, adds Active.File to
    /// the recent-projects menu; a cancelled or rejected dialog returns false.
    /// </summary>
    public bool SaveAs()
    {
      this.FocusMainForm();
      FileInfo saveAsProjectFile = this.SaveProjectAsDialog();
      Application.DoEvents();

      if (saveAsProjectFile == null)
      {
        return false;
      }

      bool result = this.SaveAs(this.Active, saveAsProjectFile.FullName, true);

      if (result == true)
      {
        rpBarKeeper.Menu.MenuItems.RecentProjectsItems.Add(this.Active.File);
      }

      return result;
    }

    bool saveAsProjectWaitCursorEnabled = false;

    /// <summary>
    /// to enable old behavior (without error message box), use SaveAsByAutomation!
    /// </summary>
    public bool SaveAs(Project toSave, string newPathname, bool overwrite)
    {
      // Interactive variant: problems are shown as message boxes even in batch mode.
      return SaveAsByBoth(toSave, newPathname, false);
    }

    /// <summary>
    /// for TestAutomation
    /// </summary>
    public bool SaveAsByAutomation(Project toSave, string newPathname, bool overwrite)
    {
      return SaveAsByBoth(toSave, newPathname, true);
    }

    /// <summary>
    /// Order of steps: empty path, null project, name length on the name with ".sdp" appended,
    /// drive and file checks on newPathname as given, the BusySaving state, and pool SaveProjectAs
    /// with the normalized path. Unlike SaveByBoth, it ignores saveFromNew and
    /// initialProjectCreation and always posts its own messages.
    /// </summary>
    private bool SaveAsByBoth(Project toSave, string newPathname, bool byAutomation)
    {
      string projecFileName = string.Empty;
      string projectFilePath = string.Empty;

      try
      {
        new SavingProjectAsInfoMessage().Submit().SetAsContext();

        if (newPathname == "" || newPathname.Length == 0)
        {
          if (!CommandLineManager.BatchMode || byAutomation == false)
          {
            new SaveAsPathIsEmptyInfoMessage().Submit().Display();
          }
          else
          {
            MessageForwarder.RemoveContext();
            throw new InvalidOperationException(Properties.Resources.SaveAsPathIsEmptyInfo);
          }
          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          return false;
        }

        if (toSave == null)
        {
          if (!CommandLineManager.BatchMode || byAutomation == false)
          {
            new ProjectIsNullInfoMessage().Submit().Display();
          }
          else
          {
            MessageForwarder.RemoveContext();
            throw new InvalidOperationException(Properties.Resources.ProjectIsNullInfo);
          }
          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          return false;
        }

        FileInfo saveAsProjectFile = new FileInfo(newPathname);
        // For example "D:\work\copy" gives projectFilePath "D:\work\copy.sdp", and that path is
        // what the pool receives.
        PrepareFileAndProjectName(ref projecFileName, ref projectFilePath, saveAsProjectFile);

        string fileNameWithExtension = GetFileNameOfHoleWithPath(projectFilePath);

        if (fileNameWithExtension.Length > 120)
        {
          if (!CommandLineManager.BatchMode || byAutomation == false)
          {
            new FileNameLengthErrorMessage(fileNameWithExtension).Submit().Display();
          }
          else
          {
            MessageForwarder.RemoveContext();
            throw new InvalidOperationException(Properties.Resources.FileNameLengthError);
          }
          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          return false;
        }

        // The wait cursor is set only after the cheap path checks, so their early returns need no
        // cursor reset.
        this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.WaitCursor;
        this.saveAsProjectWaitCursorEnabled = true;

        #region DriveCheck        
        DriveCheckFailedReasonEnum resultOfProjectFolderDriveCheck = FileChecks.CheckForValidDrive(newPathname);

        FileCheckResult projectFileAccessViolation = FileChecks.CheckForPossibleFileProblems(newPathname, false);

        if (resultOfProjectFolderDriveCheck == DriveCheckFailedReasonEnum.OutOfSpaceError)
        {
          if (!CommandLineManager.BatchMode || byAutomation == false)
          {
            new NotEnoughSpaceOnStorageDeviceErrorMessage().Submit().Display();
          }
          else
          {
            MessageForwarder.RemoveContext();
            this.SetCursorBackToDefault();
            throw new InvalidOperationException(Properties.Resources.NotEnoughSpaceOnStorageDeviceError);
          }
          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          this.SetCursorBackToDefault();
          return false;
        }
        else if (resultOfProjectFolderDriveCheck == DriveCheckFailedReasonEnum.DriveNotReady)
        {
          if (!CommandLineManager.BatchMode || byAutomation == false)
          {
            new NoStorageOnCDRomErrorMessage().Submit().Display();
          }
          else
          {
            MessageForwarder.RemoveContext();
            this.SetCursorBackToDefault();
            throw new InvalidOperationException(Properties.Resources.NoStorageOnCDRomError);
          }
          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          this.SetCursorBackToDefault();
          return false;
        }
        #endregion

        #region CheckFileProblems
        if (projectFileAccessViolation == FileCheckResult.NotWritable)
        {
          if (!CommandLineManager.BatchMode || byAutomation == false)
          {
            new FileIsNotWritableMessage(toSave.ProjectFile).Submit().Display();
          }
          else
          {
            MessageForwarder.RemoveContext();
            this.SetCursorBackToDefault();
            throw new InvalidOperationException(Properties.Resources.ProjectFileIsNotWritable2);
          }
          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          this.SetCursorBackToDefault();
          return false;
        }
        #endregion

        // If BusySaving is refused, false is returned and nothing is written.
        bool isIdle = ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.BusySaving);
        if (isIdle)
        {
          rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = false;
          this.rpPool.SaveProjectAs(toSave, projectFilePath);

          ProjectTreeView.fileSaveProjectGuiCommand.Enabled = false;
          Project.IsProjectDirty = false;

          if ((bool)toSave.CheckGetName() == true)
          {
            new SavedProjectAsInfoMessage(toSave.Name).Submit();

            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();
          }

          ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleSaved);

          SetCursorBackToDefault();
          rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = true;
          return true;
        }
        else
        {
          SetCursorBackToDefault();
          rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = true;
          return false;
        }
      }
      catch (PoolSaveAsProjectFailedException)
      {
        ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleWaitForSaving);

        if (!CommandLineManager.BatchMode || byAutomation == false)
        {
          new SavingProjectAsFailedErrorMessage().Submit().Display();
        }
        else
        {
          MessageForwarder.RemoveContext();
          rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = true;
          this.SaveAsProjectWaitCursorEnabled();
          throw new InvalidOperationException(Properties.Resources.SavingProjectAsFailedError);
        }
        // Important: Don't log any new user messages after this line!
        // 
        MessageForwarder.RemoveContext();
        rpBarKeeper.ApplicationWindow.ApplicationMainWindow.ControlBox = true;

        this.SaveAsProjectWaitCursorEnabled();
        return false;
      }
    }

    private void SaveAsProjectWaitCursorEnabled()
    {
      if (this.saveAsProjectWaitCursorEnabled == true)
      {
        this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.Default;
        this.saveAsProjectWaitCursorEnabled = false;
      }
    }
    #endregion
    #endregion
    #region Close

    #region IOpenProjectCollection Member
    bool closeProjectWaitCursorEnabled = false;

    /// <summary>
    /// Use this method to close projects manually
    /// </summary>
    public bool Close(Project toClose)
    {
      // The paths are read before closing so the cleanup can use them after the pool has closed
      // the project. A null project yields null paths, and InternalClose then returns false, so no
      // cleanup runs.
      string strProjectFileName = toClose?.ProjectFile;
      string strFilePath = toClose?.File;

      using (torneTec.SystemDesk.Core.Logging.LoggingMonitor.GetInstance<PerformanceLoggingMonitor>("Projekt schliessen, manuell (" + strProjectFileName + ")"))
      {
        this.FocusMainForm();
        bool returnvalue = this.InternalClose(toClose, true, false);

        if (returnvalue == true)
        {
          DeleteProjectFolderWithoutProjectSDP(strProjectFileName, strFilePath);
        }
        return returnvalue;
      }
    }

    /// <summary>
    /// The path parameter is the project file and projectFile is the recent-projects entry. If the
    /// project file no longer exists on disk, the folder beside it with the same base name is
    /// deleted with all its contents and the entry is removed; for example a missing
    /// "C:\p\demo.sdp" deletes "C:\p\demo". If the file exists, nothing happens.
    /// </summary>
    private void DeleteProjectFolderWithoutProjectSDP(string path, string projectFile)
    {
      string projectDirectory = System.IO.Path.GetDirectoryName(path);

      if (!File.Exists(path))
      {
        string oldFolder = System.IO.Path.Combine(projectDirectory, Path.GetFileNameWithoutExtension(path));
        if (Directory.Exists(oldFolder))
          Directory.Delete(oldFolder, true);
        rpBarKeeper.Menu.MenuItems.RecentProjectsItems.Remove(projectFile);
      }
    }

    /// <summary>
    /// Use this method to close projects from the automation host. 
    /// </summary>
    public bool CloseByAutomation(Project toClose, bool saveChanges)
    {
      string strProjectFileName = toClose?.ProjectFile;
      string strFilePath = toClose?.File;

      using (torneTec.SystemDesk.Core.Logging.LoggingMonitor.GetInstance<PerformanceLoggingMonitor>("Projekt schliessen, Automation (" + strProjectFileName + ")"))
      {
        // The result of InternalClose is not used here. This method always returns true and runs
        // the folder cleanup for every project it was given.
        this.InternalClose(toClose, false, saveChanges);

        if (toClose != null)
          DeleteProjectFolderWithoutProjectSDP(strProjectFileName, strFilePath);

        return true;
      }
    }

    /// <summary>
    /// Null project: message or throw. An interactive, dirty project gets a save question; Yes or
    /// saveChanges triggers a save. Cancel, from the question or from a failed interactive save,
    /// stops and leaves the project open and in the list. Otherwise it requests BusyClosing, raises
    /// ProjectClosed, resets tree and commands, clears messages, closes the project in the pool and
    /// sets IdleEmpty. The finally clears the list entry, Active, licenses and clipboards when
    /// closeResult isn't Cancel, including after a refused BusyClosing or a pool failure.
    /// </summary>
    private bool InternalClose(Project toClose, bool withGuiRequest, bool saveChanges)
    {
      // Abort stands for "no question asked"; only Yes and Cancel change the flow. For example, a
      // project without changes skips the question, stays at Abort, is not saved and is closed; an
      // answer of No also closes without saving.
      DialogResultCode closeResult = DialogResultCode.Abort;

      try
      {
        new ClosingProjectInfoMessage().Submit().SetAsContext();

        //// Abort, wenn das Projekt null ist.
        if (toClose == null)
        {
          // Tests withGuiRequest in place of byAutomation: an automation call in batch mode
          // throws, every other case shows the message.
          if (!CommandLineManager.BatchMode || withGuiRequest == true)
          {
            new CloseProjectIsNullInfoMessage().Submit().Display();
          }
          else
          {
            // Important: Don't log any new user messages after this line!
            // 
            MessageForwarder.RemoveContext();

            throw new InvalidOperationException(Properties.Resources.CloseProjectIsNullInfo);
          }

          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          return false;
        }

        bool result = true;

        if (this.rpProjectTreeView != null)
        {
          // The question appears only with a tree view attached, for an interactive call, with
          // unsaved changes and a readable name.
          if (withGuiRequest == true && Project.IsProjectDirty == true && (bool)toClose.CheckGetName() == true)
          {
            closeResult = new SaveChangesQuestionMessage(toClose.Name).Submit().SetDefaultButton(DialogResultCode.Cancel).Display().DialogResult;
          }
        }

        if (closeResult == DialogResultCode.Yes || saveChanges == true)
        {
          if (withGuiRequest == true)
          {
            // Save set, cursor remains wait
            this.saveFromNew = false;
            // saveFromNew is reset first so the save really writes through the pool.
            bool saved = this.Save(toClose);
            if (saved == false)
            {
              closeResult = DialogResultCode.Cancel;
            }
          }
          else
          {
            // Save set, cursor remains wait
            this.saveFromNew = false;
            // The automation save result is not used; closing goes on even if the save returned
            // false.
            this.SaveByAutomation(toClose);
          }
        }

        if (closeResult == DialogResultCode.Cancel)
        {
          new ClosingCanceledMessage().Submit();

          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          result = false;
        }
        else
        {
          // Schrei nbach Uhr nachdem der Nutzer das beenden des Programmes gewolt hat
          // sonst sieht er das Aufräumen der Datenstrukturen was doch sehr lange dauert.
          rpBarKeeper.ApplicationWindow.Cursor = Cursors.WaitCursor;
          this.closeProjectWaitCursorEnabled = true;

          // If BusyClosing is refused, false is returned; the finally still runs because
          // closeResult isn't Cancel.
          bool isIdle = ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.BusyClosing);
          if (isIdle)
          {
            // The dirty flag is cleared and ProjectClosed is raised before the tree view and the
            // pool release the project.
            Project.IsProjectDirty = false;

            // Notify subscribed plugins on close
            FireProjectClosed();

            this.rpProjectTreeView.RemoveProject(toClose);
            this.FocusMainForm();
            rpBarKeeper.Windows.CloseAll();
            rpBarKeeper.ApplicationWindow.Caption = Properties.Resources.ProduktNameCaption;

            ProjectTreeView.fileCloseProjectGuiCommand.Enabled = false;
            ProjectTreeView.fileSaveProjectGuiCommand.Enabled = false;
            ProjectTreeView.fileSaveProjectAsGuiCommand.Enabled = false;
            ProjectTreeView.updateAllSystemsGuiCommand.Enabled = false;

            this.rpProjectTreeView.EnableSearchWithinToolbarButton = false;
            this.rpProjectTreeView.SortButtonEnabled(false);
            this.rpProjectTreeView.FindUnusedElementsButtonEnabled(false);

            ((ProjectTreeView)rpProjectTreeView).UpdateMoveUpDownButtons(null);

            if ((bool)toClose.CheckGetName() == true)
            {
              new ClosedProjectInfoMessage(toClose.Name).Submit();

              // Important: Don't log any new user messages after this line!
              // 
              MessageForwarder.RemoveContext();
            }

            MessageForwarder.ClearMessages();
            MessageForwarder.RefreshMessageBrowser();

            // Lets the GUI changes above paint before the pool close, which can take a while.
            Application.DoEvents();

            this.rpPool.CloseProject(toClose);

            ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);

            this.SetCursorBackToDefault();
          }
          else
          {
            this.SetCursorBackToDefault();

            return false;
          }
        }

        return result;
      }
      catch (PoolCloseProjectFailedException)
      {
        ApplicationStateManager.GetInstance().RequestProjectState(ProjectStateEnum.IdleEmpty);

        if (withGuiRequest == false)
        {
          // Important: Don't log any new user messages after this line!
          // 
          MessageForwarder.RemoveContext();

          CloseProjectWaitCursorEnabled();
          throw new InvalidOperationException(Properties.Resources.ClosingProjectFailedError1);
        }

        new ClosingProjectFailedErrorMessage().Submit().Display();

        // Important: Don't log any new user messages after this line!
        // 
        MessageForwarder.RemoveContext();

        CloseProjectWaitCursorEnabled();

        return false;
      }
      finally
      {
        // Cancel is the only result that keeps the project registered, active and licensed.
        if (closeResult != DialogResultCode.Cancel)
        {
          this.list.Remove(toClose);
          this.Active = null;
          LMCouple.ReleaseAllExceptBaseLicense();
          toClose = null;
          this.ClearClipboards();
        }
      }
    }

    /// <summary>
    /// Any exception from clearing is swallowed, so the finally block of InternalClose always
    /// completes.
    /// </summary>
    private void ClearClipboards()
    {
      try
      {
        ProjectClipboard.ClearClipboardData();
      }
      catch (Exception)
      {
      }
    }

    private void CloseProjectWaitCursorEnabled()
    {
      if (this.closeProjectWaitCursorEnabled == true)
      {
        this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.Default;
        this.closeProjectWaitCursorEnabled = false;
      }
    }
    #endregion
    #endregion
    #region SelectInProject

    #region IOpenProjectCollection Member
    /// <summary>
    /// Forwards to the tree view without a null check; the same holds for the selection and lookup
    /// methods below.
    /// </summary>
    public void SelectInProjectExplorer(BaseElement entity)
    {
      this.rpProjectTreeView.SelectInProjectExplorer(entity);
    }

    public void SelectInProjectExplorer(string pathInTreeView)
    {
      this.rpProjectTreeView.SelectInProjectExplorer(pathInTreeView);
    }

    public void SelectTypeOfLibraryReferenceInProjectExplorer(TypeElement entity)
    {
      rpProjectTreeView.SelectTypeOfLibraryReferenceInProjectExplorer(entity);
    }

    public bool SelectInProjectManager(string visibleQualifiedName)
    {
      return this.rpProjectTreeView.SelectInProjectManager(visibleQualifiedName);
    }

    public BaseElement GetElementByGuid(System.Guid uniqueIdentifier)
    {
      return this.rpProjectTreeView.GetElementByGuid(uniqueIdentifier);
    }
    #endregion
    #endregion
    #region Package View

    #region IOpenProjectCollection Member
    /// <summary>
    /// Dereferences both the tree view and its package view reference without checks.
    /// </summary>
    public void SelectPackageGroupReferenceInPackageView(PackageGroup entity)
    {
      this.rpProjectTreeView.PackageViewReference.SelectPackageGroupReferenceInPackageView(entity);
    }
    #endregion
    #endregion
    #endregion
    #region ICollection<Project> Members

    /// <summary>
    /// Appends without a Contains check, so the list can hold duplicates, unlike the Active setter.
    /// </summary>
    public void Add(Project item)
    {
      this.list.Add(item);
    }

    public void Clear()
    {
      this.list.Clear();
    }

    public bool Contains(Project item)
    {
      return this.list.Contains(item);
    }

    public void CopyTo(Project[] array, int arrayIndex)
    {
      this.list.CopyTo(array, arrayIndex);
    }

    public int Count
    {
      get
      {
        return this.list.Count;
      }
    }

    public bool IsReadOnly
    {
      get
      {
        return false;
      }
    }

    public bool Remove(Project item)
    {
      return this.list.Remove(item);
    }

    #endregion

    #region IEnumerable<Project> Members

    /// <summary>
    /// Returns the list's own enumerator, so closing a project or changing Active while enumerating
    /// makes the next MoveNext throw InvalidOperationException.
    /// </summary>
    public IEnumerator<Project> GetEnumerator()
    {
      return this.list.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.list.GetEnumerator();
    }

    #endregion

    /// <summary>
    /// Resets the cursor whatever the per-operation flags say, and leaves those flags as they are.
    /// </summary>
    private void SetCursorBackToDefault()
    {
      this.rpBarKeeper.ApplicationWindow.Cursor = Cursors.Default;
    }

    #region File Dialog methods
    /// <summary>
    /// Chooses the first free name in the current directory: the default name, then with 1, 2 and
    /// so on appended. For example, if DefaultNewProjectName is Demo and Demo.sdp and Demo1.sdp
    /// exist, the result is Demo2.sdp.
    /// </summary>
    private FileInfo NewProjectNameSuggestion()
    {
      DirectoryInfo d = new DirectoryInfo(Environment.CurrentDirectory);
      FileInfo projectFile = new FileInfo(Path.Combine(d.FullName, Properties.Resources.DefaultNewProjectName + "." + projectFileExtention));
      int count = 0;
      while (projectFile.Exists == true)
      {
        ++count;
        projectFile = new FileInfo(Path.Combine(d.FullName, Properties.Resources.DefaultNewProjectName + count.ToString() + "." + projectFileExtention));
      }
      return projectFile;
    }

    /// <summary>
    /// The FileOk handler rejects long names and "%" before the dialog closes. A chosen file with
    /// no DirectoryName gets the reserved-device-name warning and null. On success the current
    /// directory moves to the chosen folder, so the next suggestion starts there.
    /// </summary>
    private FileInfo NewProjectDialog()
    {
      FileInfo projectFile = NewProjectNameSuggestion();
      using (SaveFileDialog dialog = new SaveFileDialog())
      {
      dialog.FileOk += new System.ComponentModel.CancelEventHandler(NewProjectDialog_FileOk);
        dialog.AddExtension = true;
        dialog.CheckFileExists = false;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = projectFileExtention;
        dialog.Filter = Properties.Resources.ProjectFileFilterName + " (*.sdp)| *.sdp";
        dialog.FileName = projectFile.Name;
        dialog.InitialDirectory = projectFile.DirectoryName;
        dialog.Title = Properties.Resources.NewProjectDialogTitle;
        dialog.RestoreDirectory = true;
        DialogResult result = dialog.ShowDialog();

        if (result == DialogResult.Cancel)
        {
          return null;
        }
        else
        {
          projectFile = new FileInfo(dialog.FileName);
          if (projectFile.DirectoryName == null)
          {
            System.Windows.Forms.MessageBox.Show(projectFile.Name.Replace(".sdp", "") + "\n" + Properties.Resources.ReservedDeviceNameMessage1 + "\n" + Properties.Resources.ReservedDeviceNameMessage2, Properties.Resources.NewProjectDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return null;
          }
          Environment.CurrentDirectory = projectFile.DirectoryName;
          return projectFile;
        }
      }
    }

    /// <summary>
    /// Both checks can fail for one name and show two messages; setting e.Cancel keeps the dialog
    /// open for another name.
    /// </summary>
    private void NewProjectDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (sender != null)
      {
        SaveFileDialog dialog = sender as SaveFileDialog;

        if (dialog != null)
        {

          string fullFileName = dialog.FileName;
          string fileNameWithExtension = GetFileNameOfHoleWithPath(fullFileName);

          if (CheckFileNameLength(fileNameWithExtension) == false)
          {
            new FileNameLengthErrorMessage(fileNameWithExtension).Submit().Display();
            e.Cancel = true;
          }

          if (CheckCharPercentInFileName(fileNameWithExtension) == false)
          {
            new InvalidFileNameErrorMessage(string.Format(Properties.Resources.InvalidFileNamePercentMessage, fileNameWithExtension)).Submit().Display();
            e.Cancel = true;
          }
        }
      }
    }

    /// <summary>
    /// CheckFileExists limits the choice to existing files; there is no DirectoryName test here,
    /// unlike the two save dialogs, and the current directory moves to the chosen folder.
    /// </summary>
    private FileInfo OpenProjectDialog()
    {
      using (OpenFileDialog dialog = new OpenFileDialog())
      {
      dialog.FileOk += new System.ComponentModel.CancelEventHandler(OpenProjectDialog_FileOk);
        dialog.AddExtension = true;
        dialog.CheckFileExists = true;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = projectFileExtention;
        dialog.Filter = Properties.Resources.ProjectFileFilterName + " (*.sdp)| *.sdp";
        dialog.InitialDirectory = Environment.CurrentDirectory;
        dialog.Title = Properties.Resources.OpenProjectDialogTitle;
        dialog.RestoreDirectory = true;
        DialogResult result = dialog.ShowDialog();

        if (result == DialogResult.Cancel)
        {
          return null;
        }
        else
        {
          FileInfo projectFile = new FileInfo(dialog.FileName);
          Environment.CurrentDirectory = projectFile.DirectoryName;
          return projectFile;
        }
      }
    }

    /// <summary>
    /// Same checks as the new-project handler, applied to the file picked for opening.
    /// </summary>
    private void OpenProjectDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (sender != null)
      {
        OpenFileDialog dialog = sender as OpenFileDialog;

        if (dialog != null)
        {

          string fullFileName = dialog.FileName;
          string fileNameWithExtension = GetFileNameOfHoleWithPath(fullFileName);

          if (CheckFileNameLength(fileNameWithExtension) == false)
          {
            new FileNameLengthErrorMessage(fileNameWithExtension).Submit().Display();
            e.Cancel = true;
          }

          if (CheckCharPercentInFileName(fileNameWithExtension) == false)
          {
            new InvalidFileNameErrorMessage(string.Format(Properties.Resources.InvalidFileNamePercentMessage, fileNameWithExtension)).Submit().Display();
            e.Cancel = true;
          }
        }
      }
    }

    /// <summary>
    /// Starts from the same suggested name as the new-project dialog and applies the same
    /// reserved-device-name rule and current-directory update.
    /// </summary>
    private FileInfo SaveProjectAsDialog()
    {
      FileInfo projectFile = NewProjectNameSuggestion();

      using (SaveFileDialog dialog = new SaveFileDialog())
      {
        dialog.FileOk += new System.ComponentModel.CancelEventHandler(SaveAsProjectDialog_FileOk);
        dialog.AddExtension = true;
        dialog.CheckFileExists = false;
        dialog.CheckPathExists = true;
        dialog.DefaultExt = projectFileExtention;
        dialog.Filter = Properties.Resources.ProjectFileFilterName + " (*.sdp)| *.sdp";
        dialog.FileName = projectFile.Name;
        dialog.InitialDirectory = projectFile.DirectoryName;
        dialog.Title = Properties.Resources.SaveProjectAsDialogTitle;
        dialog.RestoreDirectory = true;
        DialogResult result = dialog.ShowDialog();

        if (result == DialogResult.Cancel)
        {
          return null;
        }
        else
        {
          projectFile = new FileInfo(dialog.FileName);
          if (projectFile.DirectoryName == null)
          {
            System.Windows.Forms.MessageBox.Show(projectFile.Name.Replace(".sdp", "") + "\n" + Properties.Resources.ReservedDeviceNameMessage1 + "\n" + Properties.Resources.ReservedDeviceNameMessage2, Properties.Resources.SaveProjectAsDialogTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            return null;
          }
          Environment.CurrentDirectory = projectFile.DirectoryName;
          return projectFile;
        }
      }
    }

    /// <summary>
    /// Same checks as the other two handlers; sender is cast before the null test, which is
    /// harmless because "as" on null gives null.
    /// </summary>
    private void SaveAsProjectDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
    {
      SaveFileDialog dialog = sender as SaveFileDialog;
      if (sender != null)
      {
        if (dialog != null)
        {
          string fullFileName = dialog.FileName;
          string fileNameWithExtension = GetFileNameOfHoleWithPath(fullFileName);

          if (CheckFileNameLength(fileNameWithExtension) == false)
          {
            new FileNameLengthErrorMessage(fileNameWithExtension).Submit().Display();
            e.Cancel = true;
          }

          if (CheckCharPercentInFileName(fileNameWithExtension) == false)
          {
            new InvalidFileNameErrorMessage(string.Format(Properties.Resources.InvalidFileNamePercentMessage, fileNameWithExtension)).Submit().Display();
            e.Cancel = true;
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// The limit includes the extension and is inclusive: 120 characters pass, 121 fail.
    /// </summary>
    private static bool CheckFileNameLength(string fileName)
    {
      return fileName.Length <= 120;
    }

    /// <summary>
    /// Rejects any name with a percent sign anywhere in it.
    /// </summary>
    private static bool CheckCharPercentInFileName(string fileName)
    {
      return fileName.Contains("%") == false;
    }

    /// <summary>
    /// The extension test is case-sensitive, so "demo.SDP" becomes "demo.SDP.sdp" and "demo"
    /// becomes "demo.sdp"; only a name already ending in ".sdp" stays as it is.
    /// </summary>
    private static void PrepareFileAndProjectName(ref string projectNameWithFileExtension, ref string fullPathWithExtension, FileInfo projectFile)
    {
      if (projectFile.Extension.Length == 0)
      {
        projectNameWithFileExtension = projectFile.Name + ".sdp";
        fullPathWithExtension = projectFile.FullName + ".sdp";
      }
      else if (projectFile.Extension != ".sdp")
      {
        projectNameWithFileExtension = projectFile.Name + ".sdp";
        fullPathWithExtension = projectFile.FullName + ".sdp";
      }
      else
      {
        projectNameWithFileExtension = projectFile.Name;
        fullPathWithExtension = projectFile.FullName;
      }
    }

    /// <summary>
    /// Splits only on backslashes. With no backslash, LastIndexOf gives -1 and Substring(0) returns
    /// the whole string; "C:\p\demo.sdp" gives "demo.sdp", and forward slashes stay part of the
    /// name.
    /// </summary>
    public static string GetFileNameOfHoleWithPath(string fileNameWithPath)
    {
      int index = fileNameWithPath.LastIndexOf("\\");
      string result = fileNameWithPath.Substring(index + 1);

      return result;
    }

    /// <summary>
    /// Focuses the main window before dialogs and on close so messages appear over it.
    /// </summary>
    private void FocusMainForm()
    {
      this.rpBarKeeper.ApplicationWindow.ApplicationMainWindow.Focus();
    }

    /// <summary>
    /// Throws the same creation-failed text whatever the message says; only NewByBoth uses it, for
    /// the file, name and root-package checks.
    /// </summary>
    private static void ShowMessageOrException(RawMessage message, bool byAutomation)
    {
      if (CommandLineManager.BatchMode && byAutomation == true)
      {
        throw new InvalidOperationException(Properties.Resources.CreatingProjectFailedError3);
      }
      else
      {
        message.Submit().Display();
      }
    }
  }
}
