using System;
using System.Windows.Forms;
using System.Drawing;

using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.Components.ProjectManager.Internal
{
    /// <summary>
    /// Provides data for the Node property.
    /// </summary>
    internal class EntityTreeNodeMouseClickEventArgs : System.EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the EntityTreeNodeMouseClickEventArgs class.
        /// </summary>
        /// <param name="node">The Node that received the mouse-click event.</param>
        /// <param name="button">A member of the System.Windows.Forms.MouseButtons
        ///     enumeration indicating which mouse button was pressed during the event.</param>
        /// <param name="clicks">The number of times a mouse button was pressed.</param>
        /// <param name="x">The x-coordinate of a mouse click, in pixels.</param>
        /// <param name="y">The y-coordinate of a mouse click, in pixels.</param>
        public EntityTreeNodeMouseClickEventArgs(EntityTreeNodeBase node, MouseButtons button, int clicks, int x, int y)
        {
            // The node is required; a null node throws ArgumentNullException before any property
            // is set.
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            // Delta is never assigned by either constructor, so it always stays 0 for these
            // arguments.
            Node = node;
            Button = button;
            Clicks = clicks;
            X = x;
            Y = y;
        }

        /// <summary>
        /// Initializes a new instance of the EntityTreeNodeMouseClickEventArgs class.
        /// </summary>
        /// <param name="node">The Node that received the mouse-click event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> object containing all information about the Click event.</param>
        public EntityTreeNodeMouseClickEventArgs(EntityTreeNodeBase node, MouseEventArgs e) :
            this(node, e.Button, e.Clicks, e.X, e.Y)
        {
        }

        /// <summary>
        /// Gets a node of a TreeView control, which received a mouse event.
        /// </summary>
        public EntityTreeNodeBase Node { get; private set; }

        /// <summary>
        /// Gets which mouse button was pressed.
        /// </summary>
        public MouseButtons Button { get; private set; }

        /// <summary>
        /// Gets the number of times that the mouse button was pressed and released.
        /// </summary>
        public int Clicks { get; private set; }

        /// <summary>
        /// Gets the number of thirty-seconds of a notch the mouse wheel is rotated.
        /// </summary>
        public int Delta { get; private set; }

        /// <summary>
        /// Gets the location of the mouse during the MouseEvent.
        /// </summary>
        public Point Location
        {
            get
            {
                // A new Point is built on every read from X and Y, so changing the returned Point
                // never changes this object.
                return new System.Drawing.Point(X, Y);
            }
        }

        /// <summary>
        /// Gets the x-coordinate of a mouse click, in pixels.
        /// </summary>
        public int X { get; private set; }

        /// <summary>
        /// Gets the y-coordinate of a mouse click, in pixels.
        /// </summary>
        public int Y { get; private set; }
    }
}
