// Stand-in for the client core library's numeric input (PelnoNix.Client.Core.Controls.NumericUpDown
// in Controls.client.core), which is not to be had: a number between Minimum and Maximum, typed in
// a text box or stepped with the Up and Down keys, raising ValueChanged.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace PelnoNix.Client.Core.Controls
{
    /// <summary>Value, Minimum, Maximum and ValueChanged come from RangeBase, which keeps Value in range.</summary>
    public class NumericUpDown : RangeBase
    {
        public NumericUpDown()
        {
            SmallChange = 1;
            var box = new FrameworkElementFactory(typeof(TextBox));
            box.SetBinding(TextBox.TextProperty, new Binding("Value")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            Template = new ControlTemplate(typeof(NumericUpDown)) { VisualTree = box };
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up) Value += SmallChange;
            else if (e.Key == Key.Down) Value -= SmallChange;
            else return;
            e.Handled = true;
        }
    }
}
