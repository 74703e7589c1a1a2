// Stand-in for Caliburn.Micro 3's WindowManager (namespace Caliburn.Micro, platform part), which no
// package serves: finds a view model's view by name, binds it and shows it as a modal window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Caliburn.Micro
{
    public class WindowManager
    {
        /// <summary>
        /// Shows the view of rootModel (X.ViewModels.NameViewModel -> X.Views.NameView) modally.
        /// Each settings entry is set on the window's property of that name.
        /// </summary>
        public virtual bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            var viewName = rootModel.GetType().FullName.Replace("ViewModel", "View");
            var viewType = rootModel.GetType().Assembly.GetType(viewName, true);
            var view = (FrameworkElement) Activator.CreateInstance(viewType);
            var window = view as Window ?? new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            window.DataContext = rootModel;
            BindConventions(view, rootModel);

            if (settings != null)
            {
                foreach (var setting in settings)
                    window.GetType().GetProperty(setting.Key)?.SetValue(window, setting.Value, null);
            }

            var screen = rootModel as Screen;
            if (screen != null)
            {
                if (screen.DisplayName != null && BindingOperations.GetBinding(window, Window.TitleProperty) == null)
                    window.Title = screen.DisplayName;
                screen.CloseView = result =>
                {
                    if (result.HasValue) window.DialogResult = result;
                    window.Close();
                };
                window.Closed += (s, e) =>
                {
                    screen.CloseView = null;
                    screen.Deactivate(true);
                };
                screen.Activate();
            }

            return window.ShowDialog();
        }

        /// <summary>
        /// A named button calls the view model's method of that name; a named text box is bound
        /// two-way to its property of that name.
        /// </summary>
        private static void BindConventions(FrameworkElement view, object model)
        {
            view.ApplyTemplate();
            foreach (var element in Descendants(view).OfType<FrameworkElement>().Where(e => !String.IsNullOrEmpty(e.Name)))
            {
                var button = element as Button;
                var method = model.GetType().GetMethod(element.Name, Type.EmptyTypes);
                if (button != null && method != null)
                {
                    button.Click += (s, e) => method.Invoke(model, null);
                    continue;
                }

                var textBox = element as TextBox;
                if (textBox != null && model.GetType().GetProperty(element.Name) != null)
                    textBox.SetBinding(TextBox.TextProperty, new Binding(element.Name) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            }
        }

        private static IEnumerable<object> Descendants(object parent)
        {
            var dependencyObject = parent as DependencyObject;
            if (dependencyObject == null) yield break;
            foreach (var child in LogicalTreeHelper.GetChildren(dependencyObject))
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }
    }
}
