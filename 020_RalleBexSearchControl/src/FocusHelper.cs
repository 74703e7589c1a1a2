/*
 * Moves keyboard focus from a container to one of its named descendants. Setting the attached
 * FocusedChildName to a non-empty string on a UIElement subscribes that element to
 * GotKeyboardFocus. Setting it to null or empty unsubscribes it. When the element itself receives
 * focus, a deferred callback reads the stored name and searches the element's visual tree for a
 * descendant with that Name. If the match is an IInputElement, it gets the focus.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace RalleBex.SearchControl
{
    public static class FocusHelper
    {
        public static string GetFocusedChildName(DependencyObject obj)
        {
            return (string)obj.GetValue(FocusedChildNameProperty);
        }

        public static void SetFocusedChildName(DependencyObject obj, string value)
        {
            obj.SetValue(FocusedChildNameProperty, value);
        }

        public static readonly DependencyProperty FocusedChildNameProperty =
            DependencyProperty.RegisterAttached("FocusedChildName", typeof(string), typeof(FocusHelper),
                                                new UIPropertyMetadata(FocusedChildName_PropertyChanged));

        /// <summary>
        /// Any change to a non-empty value runs the subscribe line, and any change to null or empty
        /// runs the remove line. Targets that are not UIElements are ignored.
        /// </summary>
        private static void FocusedChildName_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = d as UIElement;
            if (element != null && !string.IsNullOrEmpty((string)e.NewValue))
            {
                element.GotKeyboardFocus += element_GotKeyboardFocus;
            }
            if (element != null && string.IsNullOrEmpty((string)e.NewValue))
            {
                element.GotKeyboardFocus -= element_GotKeyboardFocus;
            }
        }

        static void element_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus events that bubble up from a descendant carry a different OriginalSource and
            // are skipped. Because of this, giving focus to the named child does not start the
            // search again.
            if (e.OriginalSource == sender)
            {
                //asynchronously fetch the stored element
                ((DispatcherObject)sender).Dispatcher.BeginInvoke(
                  DispatcherPriority.Input, (Action)(() =>
                  {
                      DependencyObject el1 = sender as DependencyObject;
                      string key = (string)el1.GetValue(FocusedChildNameProperty);
                      IInputElement actEl = FindNamedElementInVisualTree(el1, key) as IInputElement;
                      if (actEl != null)
                          actEl.Focus();
                  }));
            }
        }

        /// <summary>
        /// Searches descendants only; the parent itself is never compared. Each child is tested and
        /// then searched fully before its next sibling. With children A (which contains a child
        /// named x) and B (named x), A's child is returned. Returns null when nothing matches.
        /// </summary>
        static DependencyObject FindNamedElementInVisualTree(DependencyObject parent, string name)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject el = VisualTreeHelper.GetChild(parent, i);
                if ((string)el.GetValue(FrameworkElement.NameProperty) == name)
                {
                    return el;
                }
                else
                {
                    el = FindNamedElementInVisualTree(el, name);
                    if (el != null)
                        return el;
                }
            }
            return null;
        }
    }
}
