/*
 * Resolves "entity" parameter links in messages to project entities and fills the message's
 * context menu for them. EncodeParameterLinkInfo writes an entity's id, assembly-qualified type
 * name and qualified name as a small tagged string. AddContextMenuItems passes that string to
 * DecodeParameterLinkInfo, which looks the object up in the pool and stores the results in
 * instance fields, then adds Properties, show-in-manager, registry link and entity-not-found items
 * based on what was found. The click handlers read those same fields later, so they act on the
 * link decoded most recently. Initialize creates the single instance and registers it with
 * MessageForwarder.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using torneTec.SystemDesk.Components.Pool;
using torneTec.SystemDesk.Components.ProjectManager.Messages;
using torneTec.SystemDesk.Components.Properties;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Internal;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.Entities.EntityFoundation;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.Projects;

namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
  internal class EntityParameterLinkManager : IParameterLinkManager
  {
    #region private attributes
    /// <summary>
    /// The single instance; Initialize creates it, and the constructor is private.
    /// </summary>
    private static EntityParameterLinkManager self;

    private IDialogManager dialogManager;
    private IProjectManager projectManager;
    private IPoolProject pool;

    private Guid guid;
    private string typeName = string.Empty;
    private string visibleQualifiedName = string.Empty;

    /// <summary>
    /// The decoded object as a named entity, after any browsable substitution; null when it could
    /// not be resolved.
    /// </summary>
    private INamedEntity entity;
    private BaseElement entityOwner;
    /// <summary>
    /// Holds the raw pool result before browsable substitution, and is set even when that object is
    /// not a named entity.
    /// </summary>
    private object entityFallback; // The entity object used as a fallback if entity is not available because owner project is deleted.
    #endregion private attributes

    #region constructor
    private EntityParameterLinkManager()
    { }
    #endregion constructor

    #region public methods
    /// <summary>
    /// Only the first call has an effect; later calls are ignored along with their arguments.
    /// </summary>
    public static void Initialize(IPoolProject pool, IDialogManager dialogManager, IProjectManager projectManger)
    {
      if (self == null)
      {
        self = new EntityParameterLinkManager();
        self.pool = pool;
        self.dialogManager = dialogManager;
        self.projectManager = projectManger;

        MessageForwarder.AddParameterLinkManager(self);
      }
    }

    public bool SupportsLinkType(string linkType)
    {
      // Case-insensitive, so "Entity" and "ENTITY" are accepted too.
      return (linkType.ToLower() == @"entity");
    }
    #endregion public methods

    #region IParameterLinkManager Members
    /// <summary>
    /// Returns an empty string for null, for named entities that fail CheckGetQualifiedName and for
    /// other types; otherwise returns
    /// "&lt;entity&gt;&lt;guid&gt;…&lt;/guid&gt;&lt;type&gt;…&lt;/type&gt;&lt;qualified-name&gt;…&lt;/qualified-name&gt;&lt;/entity&gt;".
    /// </summary>
    public string EncodeParameterLinkInfo(object entityAsObject)
    {
      if (entityAsObject == null)
      {
        return string.Empty;
      }

      if (entityAsObject is INamedEntity)
      {
        INamedEntity entity = entityAsObject as INamedEntity;

        if (entity.CheckGetQualifiedName())
        {
          return string.Format(System.Globalization.CultureInfo.InvariantCulture, @"<entity><guid>{0}</guid><type>{1}</type><qualified-name>{2}</qualified-name></entity>",
            entity.Id, entity.GetType().AssemblyQualifiedName, entity.VisibleQualifiedName);
        }
        else
        {
          return string.Empty;
        }

      }
      else if (entityAsObject is IBaseElement)
      {
        IBaseElement baseElement = entityAsObject as IBaseElement;

        // The empty qualified-name element keeps the layout ReadFromXml expects; decoding then
        // gives an empty visibleQualifiedName, which suppresses the not-found item.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, @"<entity><guid>{0}</guid><type>{1}</type><qualified-name></qualified-name></entity>",
          baseElement.Id, baseElement.GetType().AssemblyQualifiedName);
      }
      else
      {
        return string.Empty; // unknown type
      }
    }
    public void AddContextMenuItems(torneTec.Common.MessageHandler.IMessage message, IParameterListItem parameter, ContextMenuStrip contextMenuStrip)
    {
      // Decoding can throw for malformed link info: ReadFromXml throws ArgumentException for a
      // missing tag, and the Guid constructor throws FormatException for a bad id.
      DecodeParameterLinkInfo(parameter.LinkInfo); // also sets the "this" variables

      if (entity != null)
      {
        ToolStripMenuItem entityPropertiesHost = new ToolStripMenuItem();
        entityPropertiesHost.Name = "EntityPropertiesToolStripMenuItem";
        entityPropertiesHost.Text = Resources.PropertiesMenuCaption;
        entityPropertiesHost.Click += new EventHandler(EntityPropertiesMenuItem_Click);
        contextMenuStrip.Items.Add(entityPropertiesHost);

        List<object> param = new List<object>();
        param.Add(entity);

        // Enabled only for a non-faulty entity that has a registered dialog; visibility follows
        // the global environment setting.
        entityPropertiesHost.Enabled = !entity.IsFaulty && dialogManager.ExistsDialog(param);
        entityPropertiesHost.Visible = EnvironmentManager.ShowPropertiesContextMenuItem;
      }
      else
      {
        // Check if entity is a named entity.
        try
        {
          // Reached when the pool returned an object but it did not yield a named entity; only a
          // named fallback gets a Properties item, and any exception just leaves the item out.
          if (entityFallback != null)
          {
            if (entityFallback is INamedEntity)
            {
              INamedEntity namedEntityTmp = (entityFallback as INamedEntity);

              ToolStripMenuItem entityPropertiesHost = new ToolStripMenuItem();
              entityPropertiesHost.Name = "EntityPropertiesToolStripMenuItem";
              entityPropertiesHost.Text = Resources.PropertiesMenuCaption;
              entityPropertiesHost.Click += new EventHandler(EntityPropertiesMenuItem_Click);
              contextMenuStrip.Items.Add(entityPropertiesHost);

              List<object> param = new List<object>();
              param.Add(namedEntityTmp);

              entityPropertiesHost.Enabled = !namedEntityTmp.IsFaulty && dialogManager.ExistsDialog(param);
              entityPropertiesHost.Visible = EnvironmentManager.ShowPropertiesContextMenuItem;
            }
          }
        }
        catch (Exception)
        {
          // No exception handling needed because context menu entry must not be shown.

        }

      }


      // Needs both a resolved entity and its owner, and packages and package groups never get this
      // item.
      if (entityOwner != null && entity != null && !(entity is Package) && !(entity is PackageGroup))
      {
        ToolStripMenuItem messageProjectInProjectManager = new ToolStripMenuItem();
        messageProjectInProjectManager.Name = @"ShowInExplorerToolStripMenuItem";
        messageProjectInProjectManager.Text = Resources.ShowInProjectManagerMenuCaption;
        messageProjectInProjectManager.Click += new EventHandler(ShowInProjectManagerMenuItem_Click);
        contextMenuStrip.Items.Add(messageProjectInProjectManager);
      }

      // Added only when the entity belongs to a package group, which is what the click handler
      // then selects.
      if (entity != null && entity is IPackageElement)
      {
        IPackageElement packageElement = ((entity) as IPackageElement);
        if (packageElement != null && packageElement.PackageGroup != null)
        {
          ToolStripMenuItem messageProjectInPackageManager = new ToolStripMenuItem();
          messageProjectInPackageManager.Name = @"ShowInPackageManagerToolStripMenuItem";
          messageProjectInPackageManager.Text = Resources.ShowInPackageManagerMenuCaption;
          messageProjectInPackageManager.Click += new EventHandler(ShowInPackageManagerMenuItem_Click);
          contextMenuStrip.Items.Add(messageProjectInPackageManager);
        }
      }

      // Uses the raw pool object rather than the visible substitute, so registry links registered
      // for that exact type still match.
      if (entityFallback != null && entityFallback is IBaseElement)
      {
        List<ToolStripMenuItem> toolStripMenuItemList = projectManager.MessageLinkRegistry.GetLinkToolStripMenuItems((IBaseElement)entityFallback);
        if (toolStripMenuItemList != null)
        {
          foreach (ToolStripMenuItem toolStripMenuItem in toolStripMenuItemList)
          {
            contextMenuStrip.Items.Add(toolStripMenuItem);
          }
        }
      }


      //we didn't succeed newly decode the object => Entity was deleted!
      if (entity == null && entityOwner == null && !string.IsNullOrEmpty(visibleQualifiedName))
      {
        // Shown only when neither entity nor owner was resolved but the link carried a qualified
        // name; visibleQualifiedName is read before the pool lookup, so it survives a lookup
        // failure.
        ToolStripMenuItem entityNotFoundLinkInfo = new ToolStripMenuItem();
        entityNotFoundLinkInfo.Name = @"EntityNotFoundToolStripMenuItem";


        string logFileText =
          String.Format(
            Resources.EntityNotFoundMenuCaptionLogFile,
            visibleQualifiedName);

        // Logged every time the menu is built for such a link, not only when the item is clicked.
        new InfoMessage(DialogFormat.Title, logFileText) { ModuleName = "Project Manager" }.Submit();



        entityNotFoundLinkInfo.Text =
          Resources.EntityNotFoundMenuCaption;

        // Disabled because it only reports the missing entity.
        entityNotFoundLinkInfo.Enabled = false;
        contextMenuStrip.Items.Add(entityNotFoundLinkInfo);
      }
    }
    #endregion  IParameterLinkManager Members

    #region private methods
    /// <summary>
    /// Clears the three entity fields and the qualified name first, so a failed or empty decode
    /// never leaves the previous message's entity behind. Guid and typeName are reset only when
    /// link info is present.
    /// </summary>
    private void DecodeParameterLinkInfo(string linkInfo)
    {
      entity = null;
      entityOwner = null;
      entityFallback = null;
      visibleQualifiedName = string.Empty;

      if (string.IsNullOrEmpty(linkInfo))
      {
        return;
      }

      // The inner text of the first entity element; the fields below are read from it by tag.
      string entityInfo = ReadFromXml(linkInfo, @"entity");

      guid = new Guid(ReadFromXml(entityInfo, @"guid"));
      typeName = ReadFromXml(entityInfo, @"type");
      visibleQualifiedName = ReadFromXml(entityInfo, @"qualified-name");

      // The assembly-qualified name written by EncodeParameterLinkInfo lets Type.GetType find
      // types outside the calling assembly; an unresolvable name returns null.
      Type type = Type.GetType(typeName);

      DoAssert.IfArgumentNull(type, @"typeName");

      object entityTmp = null;

      try
      {
        // Only PoolUnhandledException is caught below, so other exceptions go on to the caller of
        // AddContextMenuItems.
        entityTmp = pool.GetObject(type, guid, true);
        

        entityFallback = entityTmp;
      }
      catch (torneTec.SystemDesk.Components.Pool.Exceptions.PoolUnhandledException)
      {
        // pool exception. however, we need to be able to go on even if the entity was not found.        

        entityTmp = null;
      }


      // An object that reports itself as not browsable is replaced by its visible entity for
      // display, while entityFallback keeps the original.
      if (entityTmp is IBrowsableEntity)
      {
        IBrowsableEntity be = (IBrowsableEntity)entityTmp;

        if (!be.IsBrowsableEntity)
        {
          entityTmp = be.GetVisibleEntity();
        }
      }

      if (entityTmp == null) // try to get linked entity: may havebeen deleted or .. entity is in a project that is not loaded while reading story.
      {
        return; // leave values empty to indicate an unknown entity.
      }

      // When the visible object is not an INamedEntity, entity stays null and AddContextMenuItems
      // takes its fallback branch.
      entity = entityTmp as INamedEntity;
      entityOwner = (entityTmp as BaseElement).Owner;
    }

    /// <summary>
    /// Returns the text between the first opening tag and the first closing tag, with no handling
    /// of nesting or escapes. For example, "&lt;guid&gt;abc&lt;/guid&gt;" gives start 0 and end 9,
    /// so Substring(6, 9 - 0 - 4 - 2 = 3) returns "abc". An empty element returns "". The method
    /// throws when the opening tag is missing or the closing tag does not follow it.
    /// </summary>
    private string ReadFromXml(string xmlText, string tag)
    {
      int startIndex = xmlText.IndexOf(@"<" + tag + ">");
      int endIndex = xmlText.IndexOf(@"</" + tag + ">");

      if ((startIndex < 0) || (endIndex <= startIndex))
      {
        throw new ArgumentException(@"XML text is invalid or does not contain an <" + tag + "> element.");
      }
      else
      {
        return xmlText.Substring(startIndex + tag.Length + 2, endIndex - startIndex - tag.Length - 2);
      }
    }
    #endregion private methods

    #region event handlers
    /// <summary>
    /// Works on the fields set by the last DecodeParameterLinkInfo call, that is, the link whose
    /// menu was built most recently.
    /// </summary>
    public void EntityPropertiesMenuItem_Click(object sender, EventArgs e)
    {
      if (entity != null)
      {
        try
        {
          List<object> param = new List<object>();
          param.Add(entity);

          if (dialogManager.ExistsDialog(param))
          {
            dialogManager.ShowDialog(param);
          }
          else
          {
            new ErrorMessage(DialogFormat.Text, Resources.NoDialogErrorMessage) { ModuleName = "Project Manager" }.Submit().Display();
          }
        }
        catch (Exception)
        {
          // Any failure while opening the dialog is reported with a dedicated error message
          // instead of being passed on.
          new ShowPropertyDialogFailedErrorMessage()
          .Submit()
          .Display();
        }
      }
      else
      {
        // Check if entity is a named entity.
        try
        {
          // For a named fallback, the dialog is shown only when one exists, with no message
          // otherwise; a non-named fallback reports that there is no dialog.
          if (entityFallback != null)
          {
            if (entityFallback is INamedEntity)
            {
              INamedEntity namedEntityTmp = (entityFallback as INamedEntity);

              List<object> param = new List<object>();
              param.Add(namedEntityTmp);

              if (dialogManager.ExistsDialog(param))
              {
                dialogManager.ShowDialog(param);
              }
            }
            else
            {
              new ErrorMessage(DialogFormat.Text, Resources.NoDialogErrorMessage) { ModuleName = "Project Manager" }.Submit().Display();
            }
          }
        }
        catch (Exception)
        {
          // No exception handling needed because context menu entry should never have been shown.
        }
      }
    }

    public void ShowInProjectManagerMenuItem_Click(object sender, EventArgs e)
    {
      // This item is added only when both entity and owner were resolved.
      projectManager.Projects.SelectInProjectExplorer(entity as BaseElement);
    }

    public void ShowInPackageManagerMenuItem_Click(object sender, EventArgs e)
    {
      if (entity is IPackageElement)
      {
        IPackageElement packageElement = ((entity) as IPackageElement);
        if (packageElement != null && packageElement.PackageGroup != null)
        {
          // Selects the package group reference, not the element itself.
          projectManager.Projects.SelectPackageGroupReferenceInPackageView(packageElement.PackageGroup);
        }
      }
    }
    #endregion event handlers
  }
}
