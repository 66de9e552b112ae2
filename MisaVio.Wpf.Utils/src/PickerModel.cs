/*
 * Shows the Windows open-file and folder dialogs and turns each chosen path into a pinned item
 * through the injected factory. Every result is already complete when it is wrapped in a finished
 * Task.
 */
using Microsoft.Win32;
using RstInterfaces.Pinning;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MisaVio.Wpf.Utils
{
    /// <summary>
    /// Lets the user pick applications, files or a folder to pin; a cancelled dialog gives null.
    /// </summary>
    public class PickerModel : IPickerModel
    {
        private readonly Func<string, IPinnedItem> _pinnedItemFunc;

        public PickerModel(Func<string, IPinnedItem> pinnedItemFunc)
        {
            _pinnedItemFunc = pinnedItemFunc;
        }

        public Task<IPinnedItem> PickAppFileAsync()
        {
            var dialog = new OpenFileDialog { Filter = "Applications (*.exe)|*.exe" };
            // ShowDialog returns a bool?, and only true counts, so a cancelled or closed dialog
            // gives null.
            return Task.FromResult(dialog.ShowDialog() == true ? _pinnedItemFunc(dialog.FileName) : null);
        }

        public Task<IEnumerable<IPinnedItem>> PickFilesAsync()
        {
            var dialog = new OpenFileDialog { Multiselect = true };
            // ToList runs the factory for every selected path right away, before the task is
            // returned.
            return Task.FromResult(dialog.ShowDialog() == true ? dialog.FileNames.Select(_pinnedItemFunc).ToList() : (IEnumerable<IPinnedItem>)null);
        }

        public Task<IPinnedItem> PickFolderAsync()
        {
            // The folder dialog is disposed on return; SelectedPath is read before that happens.
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                return Task.FromResult(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? _pinnedItemFunc(dialog.SelectedPath) : null);
            }
        }
    }
}
