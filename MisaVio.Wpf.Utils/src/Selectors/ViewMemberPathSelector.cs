/*
 * Picks a DataTemplate by a key stored on the item: the string property named by ViewMemeberPath
 * supplies the resource key. The key is looked up in the Resources dictionary, then up the
 * container's logical parents, then in the application resources.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace MisaVio.Wpf.Utils.Selectors
{
    public class ViewMemberPathSelector : DataTemplateSelector
    {
        public string ViewMemeberPath { get; set; }

        public ResourceDictionary Resources { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                var resourceName = GetResourceName(item);
                var control = container as FrameworkElement;

                if (!string.IsNullOrEmpty(resourceName))
                {
                    DataTemplate template;

                    if (Resources != null && Resources.Contains(resourceName))
                    {
                        template = Resources[resourceName] as DataTemplate;

                        // A non-template entry under that key here is passed over, and the search
                        // continues.
                        if (template != null)
                        {
                            return template;
                        }
                    }

                    if (control != null)
                    {
                        template = FindDataTemplate(resourceName, control);
                        if (template != null)
                        {
                            return template;
                        }
                    }
                    if (Application.Current.Resources.Contains(resourceName))
                    {
                        // An entry that is not a DataTemplate returns null here rather than the
                        // base result.
                        return Application.Current.Resources[resourceName] as DataTemplate;
                    }
                }
            }

            return base.SelectTemplate(item, container);
        }

        private string GetResourceName(object item)
        {
            // A null path, a missing property or a non-string value all give null, and the base
            // template is then used.
            var itemProperty = ViewMemeberPath == null ? null : item.GetType()
                .GetProperty(ViewMemeberPath);

            if (itemProperty != null)
            {
                return itemProperty.GetValue(item) as string;
            }

            return null;
        }

        private DataTemplate FindDataTemplate(string name, FrameworkElement element)
        {
            // The first element whose own Resources holds the key ends the walk, even if that
            // entry is not a DataTemplate; a parent that is not a FrameworkElement also stops it.
            if (element.Resources.Contains(name))
            {
                return element.Resources[name] as DataTemplate;
            }
            else if (element.Parent != null)
            {
                var frameworkElement = element.Parent as FrameworkElement;
                if (frameworkElement != null)
                {
                    return FindDataTemplate(name, frameworkElement);
                }
            }

            return null;
        }
    }
}
