using RstInterfaces.Base;
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Optane.Models;
using RstUtils;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace RstViewModels.Optane
{
    /// <summary>
    /// Page of a system whose acceleration is off: it lists the disk pairs that can be accelerated
    /// and enables acceleration on the chosen one.
    /// </summary>
    public class OptaneEnableViewModel : AbstractOptaneViewModel
    {
        private readonly IContextSwitcher<OptaneStatusEnum, IOptaneModel> _contextSwitcher;

        public OptaneEnableViewModel(IOptaneModel model, IContextSwitcher<OptaneStatusEnum, IOptaneModel> contextSwitcher)
            : base(model)
        {
            _contextSwitcher = contextSwitcher;
        }

        public override string DataTemplateResourceName => "OptaneEnableView";

        public IEnumerable<IOptaneDiskPairModel> DiskPairs => Model.OptaneControllerModel?.DiskPairsModel?.Where(x => x.IsValid).ToList()
            ?? Enumerable.Empty<IOptaneDiskPairModel>();

        /// <summary>The parameter is the disk pair to accelerate; without one, the first pair.</summary>
        public ICommand EnableCommand => new RelayCommand(x => Enable(x as IOptaneDiskPairModel ?? DiskPairs.FirstOrDefault()), x => DiskPairs.Any());

        private async void Enable(IOptaneDiskPairModel pair)
        {
            try
            {
                Model.PrepareEnabling(pair.FastDisk.Id, pair.SlowDisk.Id);
                await Model.EnableOptane();
            }
            catch (HsaExceptionBase)
            {
                _contextSwitcher.SetDefaultContext();
            }
        }
    }
}
