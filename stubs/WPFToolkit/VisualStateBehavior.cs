// Stand-in for the WPF Toolkit's visual-state behaviours (namespace Microsoft.Windows.Controls),
// which no package serves: only the members that SystemWindows' ThumbListItemBehavior calls.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Windows.Controls
{
    /// <summary>Keeps a control's visual states in step with its properties.</summary>
    public abstract class VisualStateBehavior
    {
        protected virtual void OnAttach(Control control)
        {
        }

        protected virtual void UpdateState(Control control, bool useTransitions)
        {
        }

        /// <summary>Calls handler whenever property changes on instance.</summary>
        protected static void AddValueChanged(DependencyProperty property, Type targetType, object instance, EventHandler handler)
        {
            DependencyPropertyDescriptor.FromProperty(property, targetType).AddValueChanged(instance, handler);
        }
    }

    public class ListBoxItemBehavior : VisualStateBehavior
    {
    }
}
