/*
 * Checks the context menu built for a message that links to a system. A link object registered
 * with the host adds its callback items to that menu. The built-in items open the properties and
 * show the entity in the Project Explorer. Once the entity is deleted, a rebuilt menu offers only
 * a disabled not-found item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Projects;
using torneTec.SystemDesk.Entities.Systems;
using Xunit;

namespace ProjectManager.Tests
{
    public class EntityLinkTests
    {
        /// <summary>A link object as another component of the host hands one in.</summary>
        private class LinkObject : IMessageLinkObject
        {
            public Type ObjectType => typeof(SystemValue);
            /// <summary>
            /// Filters on Name with the value ys; the test expects the callback of this object on
            /// the menu of a system named Sys.
            /// </summary>
            public Dictionary<string, string> Filter { get; } = new Dictionary<string, string> { { "Name", "ys" } };
            public Dictionary<string, MessageLinkEventHandler> CallBacks { get; } = new Dictionary<string, MessageLinkEventHandler>();
        }

        /// <summary>
        /// Builds the menu from the newest message that has a parameter linking to an entity; Last
        /// throws if no such message exists.
        /// </summary>
        private static ContextMenuStrip LinkMenu(TestHost test) =>
            MessagesView.CreateLinkMenu(test.Messages.Last(message => message.Parameters.Any(parameter => parameter.LinkInfo.StartsWith("<entity>"))));

        [Fact]
        public void SystemLinkOffersPropertiesExplorerAndRegisteredItems()
        {
            using (var test = new TestHost())
            {
                Project project = test.ProjectManager.CreateProject(test.PathOf("demo.sdp"));
                // Marked out of sync, so the update command, with OK queued for its prompt, is
                // expected to submit a message that links to this system.
                var system = new SystemValue { Name = "Sys", IsSystemValueInSync = false };
                system.TrySetOwner(project);
                var link = new LinkObject();
                object called = null;
                // The callback key is the text of the menu item it adds; the lambda records which
                // entity the item passes when clicked.
                link.CallBacks["Open in Editor"] = (entity, linkObject) => called = entity;
                test.ProjectManager.MessageLinkRegistry.RegisterMessageLinkObject(link);
                test.Answers.Enqueue(DialogResultCode.OK);
                test.Command("UpdateAllSystemsGuiCommand").CallPrimaryEventHandler(EventArgs.Empty);

                ContextMenuStrip menu = LinkMenu(test);
                Assert.True(menu.Items["EntityPropertiesToolStripMenuItem"].Enabled);
                menu.Items["Open in Editor"].PerformClick();
                Assert.Same(system, called);
                menu.Items["ShowInExplorerToolStripMenuItem"].PerformClick();
                TreeList tree = NewProjectTests.TreeOf(test, "Project Explorer");
                Assert.Same(system, ((EntityTreeNodeBase)tree.FocusedNode).Entity);

                system.Delete();
                menu = LinkMenu(test);
                Assert.False(menu.Items["EntityNotFoundToolStripMenuItem"].Enabled);
                Assert.Null(menu.Items["EntityPropertiesToolStripMenuItem"]);
            }
        }
    }
}
