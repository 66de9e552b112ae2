namespace RstViewModels.Informations.Notes
{
    using System;
    using System.Collections.Generic;
    using Notes;
    using RstInterfaces.Informations;

    /// <summary>
    /// Defines the <see cref="NotesPriorities" /> class. 
    /// Holds constant information about <see cref="INoteViewModel"/>s Priority in <see cref="IInformationListViewModel"/>.
    /// </summary>
    public class NotesPriorities : INotesPriorities
    {
        /// <summary>
        /// Maps each note view model type to its priority; a smaller number ranks higher, so the
        /// notifications note at 100 ranks below the hybrid device note at 1.
        /// </summary>
        private static Dictionary<Type, uint> _priorities =
            new Dictionary<Type, uint>
            {
                {
                    typeof(NotificationsOffNoteViewModel),
                    100
                },
                {
                    typeof(ChangeModeOnHybridDeviceNoteViewModel),
                    1
                }
            };
        /// <summary>
        /// Gets note view model priority
        /// </summary>
        /// <returns>The <see cref="uint"/>.</returns>
        public uint GetPriority<T>() where T : INoteViewModel
        {
            if (_priorities.ContainsKey(typeof(T)))
            {
                return _priorities[typeof(T)];
            }

            // Types with no entry sort last, behind every listed note.
            return uint.MaxValue;
        }
    }
}
