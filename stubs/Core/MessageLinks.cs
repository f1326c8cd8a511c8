// Stand-in for the host's message link objects, written for this project: other components of the
// host hand these in; a menu item per callback acts on the element of a message.
using System;
using System.Collections.Generic;

namespace torneTec.SystemDesk.Components
{
    public delegate void MessageLinkEventHandler(object entity, IMessageLinkObject linkObject);

    public interface IMessageLinkObject
    {
        Type ObjectType { get; }
        Dictionary<string, string> Filter { get; }
        Dictionary<string, MessageLinkEventHandler> CallBacks { get; }
    }
}
