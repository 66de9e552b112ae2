/*
 * A selectable storage item that notifies property changes and names its data template, properties
 * template and automation id.
 */
using System.ComponentModel;

namespace RstInterfaces.Base
{
    public interface IStorageItemViewModel : ISelectable, INotifyPropertyChanged
    {
        string DataTemplateResourcesName { get; }
        string PropertiesTemplateResourcesName { get; }
        string AutomationId { get; }
    }
}
