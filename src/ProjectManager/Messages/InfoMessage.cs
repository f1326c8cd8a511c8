/*
 * Declares the Project Manager's message types. Each class derives from the Core InfoMessage,
 * WarningMessage or ErrorMessage and does all its work in its constructor: it sets the module
 * name, the module numbers from ProjectManagerPart, a MessageCode and the dialog buttons, and some
 * add text parameters. Every class in this file has a different MessageCode. Nothing here submits
 * or displays a message; the code that creates one does that.
 */
using System;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class ClosedProjectInfoMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal ClosedProjectInfoMessage(string projectName)
            : base()
        {
            // These assignments run after the base constructor, so they override anything the base
            // class set for these properties.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            // Code 1011 identifies "project closed". Its parameter is the project name supplied by
            // the caller.
            this.MessageCode = 1011;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
            // The name is passed on as given; the constructor does not check it.
            this.AddParameter(projectName);
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class CloseProjectIsNullInfoMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal CloseProjectIsNullInfoMessage()
            : base()
        {
            // This message carries no parameters, only its code 1025 and an Ok dialog.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1025;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class ClosingCanceledMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal ClosingCanceledMessage()
            : base()
        {
            // The class name has no Info suffix, but the class derives from InfoMessage and
            // behaves like the other info messages here.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1026;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class ClosingProjectFailedErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal ClosingProjectFailedErrorMessage()
            : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1027;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
            // The log file path is read once, when the message is constructed.
            string logFilePath = torneTec.SystemDesk.Core.MessageForwarder.LogFilePath;
            // The same path is encoded as link info of kind "url".
            String infoAsURLString = torneTec.SystemDesk.Core.MessageForwarder.EncodeParameterLinkInfo("url", logFilePath);
            // The two-argument AddParameter adds the plain path together with its link encoding as
            // one parameter.
            this.AddParameter(logFilePath, infoAsURLString);
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class ClosingProjectInfoMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal ClosingProjectInfoMessage()
            : base()
        {
            // Code 1004 with no parameters; unlike ClosedProjectInfoMessage, it names no project.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1004;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class CreatedProjectInfoMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal CreatedProjectInfoMessage(string projectName)
            : base()
        {
            // Follows the same pattern as ClosedProjectInfoMessage and OpenedProjectInfoMessage:
            // one project-name parameter and an Ok dialog.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1012;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
            this.AddParameter(projectName);
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class CreatingProjectFailedErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal CreatingProjectFailedErrorMessage()
            : base()
        {
            // This error attaches the log file the same way ClosingProjectFailedErrorMessage does;
            // keep the two in step when changing the parameter layout.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1018;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;

            String logFilePath = torneTec.SystemDesk.Core.MessageForwarder.LogFilePath;
            String infoAsURLString = torneTec.SystemDesk.Core.MessageForwarder.EncodeParameterLinkInfo(
                "url", logFilePath);
            this.AddParameter(logFilePath, infoAsURLString);
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class CreatingProjectInfoMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal CreatingProjectInfoMessage()
            : base()
        {
            // Code 1005, with no parameters and an Ok dialog.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1005;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class CreatingProjectNotPossibleInfoMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal CreatingProjectNotPossibleInfoMessage()
            : base()
        {
            // Code 1016, with no parameters and an Ok dialog.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1016;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class DeleteLibraryElementWarningMessage : torneTec.SystemDesk.Core.Messages.WarningMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal DeleteLibraryElementWarningMessage()
            : base()
        {
            // YesNo lets the user stop the deletion; only Yes deletes.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1066;
            // One of the few YesNo formats in this file. The creator of this message must handle
            // both answers.
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.YesNo;
        }
    }

    /// <summary>
    /// An error with no parameters and an Ok dialog. Nothing in it says which path was rejected.
    /// </summary>
    internal class AbsolutePathNameRequiredErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        internal AbsolutePathNameRequiredErrorMessage() : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1055;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Differs from FileIsOnNetworkDriveWarningByCreatingMessage only in its MessageCode, 1047
    /// against 1048. Both use a YesNo dialog.
    /// </summary>
    internal class FileIsOnNetworkDriveWarningMessage : torneTec.SystemDesk.Core.Messages.WarningMessage
    {
        internal FileIsOnNetworkDriveWarningMessage() : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1047;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.YesNo;
        }
    }

    /// <summary>
    /// The creating-time variant of the network-drive warning, under its own code 1048.
    /// </summary>
    internal class FileIsOnNetworkDriveWarningByCreatingMessage : torneTec.SystemDesk.Core.Messages.WarningMessage
    {
        internal FileIsOnNetworkDriveWarningByCreatingMessage() : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1048;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.YesNo;
        }
    }

    /// <summary>
    /// Code 1056, with no parameters; the unreadable file is not named in the message.
    /// </summary>
    internal class FileNotReadableErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        internal FileNotReadableErrorMessage() : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1056;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Code 1050, an error with an Ok dialog and no parameters.
    /// </summary>
    internal class NoStorageOnCDRomErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        internal NoStorageOnCDRomErrorMessage() : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1050;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Code 1049. The saving variant below uses 1051, so the two are told apart only by their
    /// codes.
    /// </summary>
    internal class NotEnoughSpaceOnStorageDeviceErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        internal NotEnoughSpaceOnStorageDeviceErrorMessage()
            : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1049;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Same base, dialog and lack of parameters as NotEnoughSpaceOnStorageDeviceErrorMessage; only
    /// the code differs.
    /// </summary>
    internal class NotEnoughSpaceOnStorageDeviceErrorBySavingMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        internal NotEnoughSpaceOnStorageDeviceErrorBySavingMessage()
            : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1051;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// Code 1061, with no parameters; the file in use is not passed in.
    /// </summary>
    internal class FileIsInUseErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        internal FileIsInUseErrorMessage()
            : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1061;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
        }
    }

    /// <summary>
    /// The class name says error, but it derives from WarningMessage with an Ok dialog, so it is
    /// handled as a warning.
    /// </summary>
    internal class FileNameLengthErrorMessage : torneTec.SystemDesk.Core.Messages.WarningMessage
    {
        internal FileNameLengthErrorMessage(string fileName)
            : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1010;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
            // The file name is the single parameter.
            this.AddParameter(fileName);
        }
    }

    /// <summary>
    /// The caller's text is the only parameter and is passed on unchecked.
    /// </summary>
    internal class InvalidFileNameErrorMessage : torneTec.SystemDesk.Core.Messages.ErrorMessage
    {
        internal InvalidFileNameErrorMessage(string text)
            : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1068;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
            this.AddParameter(text);
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class LocateNotSuccessfullyInfoMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal LocateNotSuccessfullyInfoMessage(string elementName, string viewName)
            : base()
        {
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1003;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
            // The order of the AddParameter calls fixes the parameter order: element name first,
            // then view name.
            this.AddParameter(elementName);
            this.AddParameter(viewName);
        }
    }

    /// <summary>
    /// Message to indicate a logging of information.
    /// </summary>
    internal class OpenedProjectInfoMessage : torneTec.SystemDesk.Core.Messages.InfoMessage
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal OpenedProjectInfoMessage(string projectName)
            : base()
        {
            // Code 1013 with the project name. It is the counterpart of ClosedProjectInfoMessage,
            // which has code 1011.
            this.ModuleName = "Project Manager";
            this.MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            this.SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            this.MessageCode = 1013;
            this.DialogFormat = torneTec.SystemDesk.Core.DialogFormat.Ok;
            this.AddParameter(projectName);
        }
    }
}
