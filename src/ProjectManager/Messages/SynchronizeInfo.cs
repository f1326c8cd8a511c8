/*
 * Builds synchronization info messages in two forms: code 1063 carries one free text, and code
 * 1064 carries a text plus the visible qualified name of a system value, linked as an entity.
 */
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Entities.Systems;
using torneTec.SystemDesk.Components.ProjectManager.Internal;

namespace torneTec.SystemDesk.Components.ProjectManager.Messages
{
    internal class SynchronizeInfo : InfoMessage
    {
        /// <summary>
        /// Single-text form: the given string is the only parameter and is not checked for null or
        /// empty.
        /// </summary>
        internal SynchronizeInfo(string allroundMessage)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1063;
            DialogFormat = DialogFormat.Details;
            AddParameter(allroundMessage);
        }

        /// <summary>
        /// Adds the text first and the linked name second; a null systemValue throws once
        /// VisibleQualifiedName is read, if EncodeParameterLinkInfo has not already failed on it.
        /// </summary>
        internal SynchronizeInfo(string onlyIfNot, SystemValue systemValue)
        {
            ModuleName = "Project Manager";
            MainModuleNumber = ProjectManagerPart.MainModuleNumber;
            SubModuleNumber = ProjectManagerPart.SubModuleNumber;
            MessageCode = 1064;
            DialogFormat = DialogFormat.Details;
            AddParameter(onlyIfNot);
            // Entity-Link
            var linkInfo = MessageForwarder.EncodeParameterLinkInfo("entity", systemValue);
            // The visible qualified name is the shown text, while the link info is encoded from
            // the system value itself.
            AddParameter(systemValue.VisibleQualifiedName, linkInfo);
        }
    }
}
