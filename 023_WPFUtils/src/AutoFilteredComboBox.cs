using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPFUtils
{
    /// <summary>
    /// Editable combo box whose list shows only the items whose displayed text starts with the
    /// typed text (case ignored); the list opens while typing.
    /// </summary>
    public class AutoFilteredComboBox : ComboBox
    {
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Return || e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Escape)
                return;

            var text = Text;
            Items.Filter = item => string.IsNullOrEmpty(text) || GetItemText(item).StartsWith(text, StringComparison.CurrentCultureIgnoreCase);
            IsDropDownOpen = Items.Count > 0;
        }

        private string GetItemText(object item)
        {
            if (item == null)
                return string.Empty;
            var property = string.IsNullOrEmpty(DisplayMemberPath) ? null : item.GetType().GetProperty(DisplayMemberPath);
            var value = property != null ? property.GetValue(item, null) : item;
            return value == null ? string.Empty : value.ToString();
        }
    }
}
