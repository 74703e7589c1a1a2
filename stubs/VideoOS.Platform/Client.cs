// Stand-in for the VMS client SDK's VideoOS.Platform.Client namespace: the view-item classes
// through which the host creates a plug-in's user control.
using System;
using System.Windows.Forms;

namespace VideoOS.Platform.Client
{
    /// <summary>A kind of view item the host can place in a view.</summary>
    public abstract class ViewItemPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract ViewItemManager GenerateViewItemManager();
    }

    /// <summary>One view item in a view; it creates the item's user control.</summary>
    public abstract class ViewItemManager
    {
        public abstract ViewItemUserControl GenerateViewItemUserControl();
    }

    /// <summary>The user control the host shows for a view item; Init when shown, Close when removed.</summary>
    public class ViewItemUserControl : UserControl
    {
        public event EventHandler ItemClicked;
        public event EventHandler ItemDoubleClicked;

        public virtual bool ShowToolbar
        {
            get { return true; }
        }

        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }

        protected void FireClickEvent()
        {
            ItemClicked?.Invoke(this, EventArgs.Empty);
        }

        protected void FireDoubleClickEvent()
        {
            ItemDoubleClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
