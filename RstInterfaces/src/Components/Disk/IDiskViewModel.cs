/*
 * Contract for a selectable, disposable disk entry that groups an actions panel and a properties
 * panel, names its templates, and returns its IDiskModel through GetModel.
 */
using System;
using System.ComponentModel;
using RstInterfaces.Base;

namespace RstInterfaces.Components.Disk
{
	public interface IDiskViewModel : ISelectable, IDisposable, INotifyPropertyChanged
	{
		IDiskActionsViewModel Actions { get; }

		string AutomationId { get; }

		string DataTemplateResourcesName { get; }

		bool IsSystem { get; }

		/// <summary>
		/// Icon and Name are settable, unlike the other members, so callers may replace them after
		/// construction.
		/// </summary>
		object Icon { get; set; }

		string Name { get; set; }

		IDiskPropertiesViewModel Properties { get; }

		string PropertiesTemplateResourcesName { get; }

		IDiskModel GetModel();
	}
}
