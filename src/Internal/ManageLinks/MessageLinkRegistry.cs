/*
 * Builds context-menu items for an entity from registered link objects and runs each item's
 * callback when it is clicked. RegisterMessageLinkObject collects link objects in a list.
 * GetLinkToolStripMenuItems keeps those whose ObjectType equals the entity's runtime type and
 * whose string filters match, then creates one menu item per callback key with an
 * EntityCallBackWrapper stored in its Tag. The shared menuItem_Click handler reads that wrapper
 * back and calls it, passing the entity and its link object to the callback.
 */
using System;
using System.Collections.Generic;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using System.Reflection;
using System.Windows.Forms;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;

namespace torneTec.SystemDesk.Components.Internal.ManageLinks
{
	class MessageLinkRegistry : IMessageLinkRegistry
	{
	  /// <summary>
	  /// Kept in registration order, so generated menu items follow that order; duplicates are
	  /// accepted and null entries are skipped at lookup time.
	  /// </summary>
	  private List<IMessageLinkObject> messageLinks = new List<IMessageLinkObject>();
    #region IMessageLinkRegistry Members

    public void RegisterMessageLinkObject(IMessageLinkObject messageLink)
    {
      messageLinks.Add(messageLink);
    }

    public List<ToolStripMenuItem> GetLinkToolStripMenuItems(IBaseElement entity)
    {
      List<ToolStripMenuItem> resultList = new List<ToolStripMenuItem>();

      foreach (IMessageLinkObject messageLinkObject in messageLinks)
      {
        if (messageLinkObject != null)
        {
          // Uses exact type equality, so a link object registered for a base type does not match
          // an entity of a derived type.
          if ((messageLinkObject.ObjectType != null) && (messageLinkObject.ObjectType.Equals(entity.GetType())))
          {
            // Every filtered property must match; one mismatch clears the flag, and the loop keeps
            // going without resetting it.
            bool checkIfAPropertyIsEqual = true;
            foreach (PropertyInfo prop in entity.GetType().GetProperties())
            {
              // Only readable string properties with a non-empty filter entry take part; other
              // properties and filter keys naming no such property are ignored.
              if (prop.PropertyType.Equals(typeof(string)) && prop.CanRead && messageLinkObject.Filter.ContainsKey(prop.Name) && !String.IsNullOrEmpty(messageLinkObject.Filter[prop.Name]))
              {
                string entityPropertyStringValue = (string)prop.GetValue(entity, null);
                string expectedPropertyStringValue = messageLinkObject.Filter[prop.Name];
                // A property matches if it equals the filter value or ends with it: filter "Speed"
                // accepts "Speed", "Engine.Speed" and also "MaxSpeed", while a null property value
                // always fails.
                if (entityPropertyStringValue == null || (!entityPropertyStringValue.Equals(expectedPropertyStringValue) && !entityPropertyStringValue.EndsWith(expectedPropertyStringValue)))
                  checkIfAPropertyIsEqual = false;
              }
            }

            if (checkIfAPropertyIsEqual)
            {
              Dictionary<string, MessageLinkEventHandler> callBacks = messageLinkObject.CallBacks;
              if (callBacks != null)
              {
                // Each callback key yields one item and serves as both its Name and its visible
                // Text.
                foreach (string key in callBacks.Keys)
                {
                  ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
                  toolStripMenuItem.Name = key;
                  toolStripMenuItem.Text = key;
                  // The wrapper keeps this entity, link object and callback together, so the one
                  // shared click handler can run the right callback.
                  EntityCallBackWrapper entityCallBackWrapper = new EntityCallBackWrapper(entity, messageLinkObject, callBacks[key]);
                  toolStripMenuItem.Tag = entityCallBackWrapper;
                  toolStripMenuItem.Click += new EventHandler(menuItem_Click);
                  resultList.Add(toolStripMenuItem);
                }
              }
            }
          }
        }
      }

      return resultList;
    }

    /// <summary>
    /// Shared by every generated item; senders that are not menu items, or that have no wrapper in
    /// their Tag, are ignored.
    /// </summary>
    private void menuItem_Click(object sender, EventArgs e)
    {
      ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
      if (menuItem != null)
      {
        EntityCallBackWrapper wrapper = menuItem.Tag as EntityCallBackWrapper;
        if (wrapper != null)
        {
          wrapper.Call();
        }
      }
    }

    #endregion
  }

  /// <summary>
  /// Holds what a generated menu item needs to run its callback later.
  /// </summary>
  class EntityCallBackWrapper
  {
    public object entity;
    public MessageLinkEventHandler callBack;
    public IMessageLinkObject linkObject;
    public EntityCallBackWrapper(object entity, IMessageLinkObject linkObject, MessageLinkEventHandler callBack)
    {
      this.entity = entity;
      this.callBack = callBack;
      this.linkObject = linkObject;
    }

    /// <summary>
    /// An exception thrown by the callback is reported as an error message and does not reach the
    /// menu click.
    /// </summary>
    public void Call()
    {
      try
      {
        // A null entity or callback makes the call a no-op.
        if ((entity != null) && (callBack != null))
        {
          callBack(entity, linkObject);
        }
      }
      catch (Exception ex)
      {
        new ErrorMessage(DialogFormat.OK, ex.ToString()) { ModuleName = "ProjectManager" }.Submit();
      }
    }
  }
}
