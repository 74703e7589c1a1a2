/*
 * Behavior attached to a ThumbListItem that recomputes its visual states whenever IsEnabled or
 * IsPlaybackMode changes. It sets CommonStates first, then ThumbStates, and then defers to the
 * base behavior's UpdateState.
 */
using System;
using Microsoft.Windows.Controls;

namespace System.Windows.Controls
{
    public class ThumbListItemBehavior : ListBoxItemBehavior
    {
        protected override void OnAttach(Control control)
        {
            base.OnAttach(control);
            // The cast throws if the behavior is attached to a control that is not a
            // ThumbListItem.
            var ToggleButton = (ThumbListItem)control;
            Type t = typeof(ThumbListItem);
            // One shared callback serves both properties and always requests transitions.
            EventHandler onUpdateChanged = (sender, e) => UpdateState((ThumbListItem)sender, true);


            VisualStateBehavior.AddValueChanged(ThumbListItem.IsEnabledProperty, t, ToggleButton, onUpdateChanged);
            VisualStateBehavior.AddValueChanged(ThumbListItem.IsPlaybackModeProperty, t, ToggleButton, onUpdateChanged);
        }
        /// <summary>
        /// CommonStates and ThumbStates are separate groups, so a disabled item in playback ends up
        /// both Disabled and Playback. Each call sets one state in each group before the base
        /// behavior runs.
        /// </summary>
        protected override void UpdateState(Control control, bool useTransitions)
        {

            ThumbListItem ToggleButton = (ThumbListItem)control;

            if (!ToggleButton.IsEnabled)
            {
                VisualStateManager.GoToState(ToggleButton, "Disabled", useTransitions);


            }
            else
            {

                VisualStateManager.GoToState(ToggleButton, "Normal", useTransitions);
            }
            if (ToggleButton.IsPlaybackMode)
            {
                VisualStateManager.GoToState(ToggleButton, "Playback", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(ToggleButton, "Preview", useTransitions);
            }
            base.UpdateState(control, useTransitions);
        }
    }
}
