using RstInterfaces.ActivityManagement;
using RstInterfaces.RAID;

namespace CyteVia.ActivityManagement.Actions
{
    /// <summary>
    /// RAID actions
    /// </summary>
    public class RAIDActions : BaseActions, IRAIDActions
    {
        /// <summary>
        /// Construcotr
        /// </summary>
        /// <param name="createVolumeAction">Action to createe volume</param>
        /// <param name="actionInvoker">action invoker</param>
        public RAIDActions(IAction<IRAIDDataModel> createVolumeAction, IActionInvoker actionInvoker) : base(actionInvoker)
        {
            // Volume creation takes the whole RAID data model as a single argument.
            CreateVolumeAction = createVolumeAction;
        }

        /// <summary>
        /// Action to createe volume
        /// </summary>
        public IAction<IRAIDDataModel> CreateVolumeAction { get; }
    }
}
