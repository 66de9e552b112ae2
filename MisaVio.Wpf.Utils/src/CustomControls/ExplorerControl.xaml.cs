/*
 * A WPF control that browses fixed drives as a folder tree that loads its children on demand, next
 * to a list of the chosen folder's subfolders and non-hidden files, where each entry is flagged
 * when its full path equals some PinnedItems path. Tree selection, double-clicking a folder row
 * and the button each set _selectedDir, refresh PathBlock through PathDisplay and rebuild the
 * list. When ShowOnlyPinned is true, IsPathShown filters both views. Changing PinnedItems or
 * ShowOnlyPinned rebuilds both views, and list selection feeds the pinned entries through
 * PinnedItemSource into SelectedItems.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Intel.Optane.Pinning;
using RstInterfaces.Pinning;
using RstInterfaces.Utils;

namespace MisaVio.Wpf.Utils.CustomControls
{
    /// <summary>
    /// Interaction logic for ExplorerControl.xaml
    /// </summary>
    public partial class ExplorerControl : UserControl
    {
        /// <summary>
        /// Factory that turns a selected pinned entry's (name, full path) into an IPinnedItem. The
        /// control always calls it with PinnedItemType.FILE, whether the entry is a file or a
        /// folder.
        /// </summary>
        public static readonly DependencyProperty PinnedItemSourceProperty = DependencyProperty.Register("PinnedItemSource",
            typeof(Func<(string, string), PinnedItemType, IPinnedItem>), typeof(ExplorerControl), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Output property: the control writes it on every list selection change and never reads it
        /// back.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems",
            typeof(IEnumerable<IPinnedItem>), typeof(ExplorerControl), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Defaults to an empty sequence. Any new value rebuilds the views through
        /// OnPinnedItemsChanged.
        /// </summary>
        public static readonly DependencyProperty PinnedItemsProperty = DependencyProperty.Register("PinnedItems",
            typeof(IEnumerable<IPinnedItem>), typeof(ExplorerControl), new FrameworkPropertyMetadata(Enumerable.Empty<IPinnedItem>(), OnPinnedItemsChanged));

        /// <summary>
        /// Only true turns on filtering. Null and false both show every path.
        /// </summary>
        public static readonly DependencyProperty ShowOnlyPinnedProperty = DependencyProperty.Register("ShowOnlyPinned",
            typeof(bool?), typeof(ExplorerControl), new FrameworkPropertyMetadata(null, OnShowOnlyPinnedChanged));

        /// <summary>
        /// Placeholder child that gives an unexpanded tree node its expander arrow. Folder_Expanded
        /// treats a node whose only child is this object as not yet loaded.
        /// </summary>
        private object _dummyNode = new object();
        /// <summary>
        /// Empty until the control has loaded. LoadItemsToListView does nothing while it is empty.
        /// </summary>
        private string _selectedDir = string.Empty;
        /// <summary>
        /// Rebuilt by LoadTreeView with the root path of each fixed drive, including drives the
        /// filter hides.
        /// </summary>
        private List<string> _drives = new List<string>();

        public ExplorerControl()
        {
            InitializeComponent();
        }

        public Func<(string, string), PinnedItemType, IPinnedItem> PinnedItemSource
        {
            get => (Func<(string, string), PinnedItemType, IPinnedItem>)GetValue(PinnedItemSourceProperty);
            set => SetValue(PinnedItemSourceProperty, value);
        }

        public IEnumerable<IPinnedItem> SelectedItems
        {
            get => (IEnumerable<IPinnedItem>)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        public IEnumerable<IPinnedItem> PinnedItems
        {
            get => (IEnumerable<IPinnedItem>)GetValue(PinnedItemsProperty);
            set => SetValue(PinnedItemsProperty, value);
        }

        public bool? ShowOnlyPinned
        {
            get => (bool?)GetValue(ShowOnlyPinnedProperty);
            set => SetValue(ShowOnlyPinnedProperty, value);
        }

        public override string ToString()
        {
            return "File Explorer";
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadTreeView();

            // Starts at the root of the drive that holds the system directory, e.g.
            // C:\Windows\system32 gives C:\.
            _selectedDir = Path.GetPathRoot(Environment.SystemDirectory);
            PathBlock.Text = PathDisplay(_selectedDir);
            LoadItemsToListView();
        }

        private void Folder_Expanded(object sender, RoutedEventArgs e)
        {
            if (sender is TreeViewItem item)
            {
                // Children load only on the first expansion. After that the real subfolders
                // replace the placeholder, so expanding again does not read the disk. A folder
                // with no shown subfolders ends up with no children and loses its arrow.
                if ((item.Items.Count == 1) && (item.Items[0] == _dummyNode))
                {
                    item.Items.Clear();
                    // Any exception from reading the folder, such as denied access, is swallowed,
                    // and the node is left empty.
                    try
                    {
                        foreach (string s in Directory.GetDirectories(item.Tag.ToString()))
                        {
                            if (IsPathShown(s))
                            {
                                TreeViewItem subitem = new TreeViewItem();
                                // Header is the text after the last backslash, e.g.
                                // C:\Users\Public gives Public.
                                subitem.Header = s.Substring(s.LastIndexOf("\\") + 1);
                                subitem.Tag = s;
                                subitem.Items.Add(_dummyNode);
                                subitem.Expanded += Folder_Expanded;
                                item.Items.Add(subitem);
                            }
                        }
                    }
                    catch { }
                }
            }
        }

        private void FoldersTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is TreeViewItem item)
            {
                _selectedDir = item.Tag.ToString();
                PathBlock.Text = PathDisplay(_selectedDir);
                LoadItemsToListView();
            }
        }

        private void LoadItemsToListView()
        {
            // Guards against calls made before UserControl_Loaded has set a folder.
            if (_selectedDir == string.Empty) return;

            var list = new List<FileInfoWithIcon>();
            try
            {
                // Folders are added to the list first and files after them, so folders always
                // appear at the top.
                var files = Directory.GetFiles(_selectedDir).ToList();

                foreach (string dir in Directory.GetDirectories(_selectedDir).ToList())
                {
                    if (IsPathShown(dir))
                    {
                        var fileInfo = new DirectoryInfo(dir);
                        var pinned = false;
                        // Pinned means FilePath equals the full path exactly, using ordinal,
                        // case-sensitive string equality.
                        if (PinnedItems != null) pinned = PinnedItems.Any(x => x.FilePath == fileInfo.FullName);
                        list.Add(new FileInfoWithIcon(fileInfo, pinned));
                    }
                }

                foreach (string file in files)
                {
                    if (IsPathShown(file))
                    {
                        var fileInfo = new System.IO.FileInfo(file);
                        // Hidden files are skipped. Folders are not checked for the hidden
                        // attribute.
                        if (!fileInfo.Attributes.HasFlag(System.IO.FileAttributes.Hidden))
                        {
                            var pinned = false;
                            if (PinnedItems != null) pinned = PinnedItems.Any(x => x.FilePath == fileInfo.FullName);
                            list.Add(new FileInfoWithIcon(fileInfo, pinned));
                        }
                    }
                }

                // ItemsSource is replaced only on success. On UnauthorizedAccessException the
                // previous entries stay visible while PathBlock already shows the new path. Other
                // exceptions propagate to the caller.
                FilesAndFoldersList.ItemsSource = list;
            }
            catch (UnauthorizedAccessException)
            {
                ;
            }
        }

        /// <summary>
        /// Splits the path into non-empty backslash segments. The path is shown if every segment
        /// appears anywhere among one pinned item's segments, regardless of order. Example: with
        /// pinned C:\Data\a.txt, C:\Data gives [C:, Data], both present, so it is shown; C:\Other
        /// is hidden. A drive root gives just [C:]. With no pinned items, nothing is shown.
        /// </summary>
        private bool IsPathShown(string path)
        {
            if (ShowOnlyPinned == true)
            {
                var sepPath = path.Split('\\').Where(x => x != string.Empty).ToArray();
                foreach (var item in PinnedItems ?? Enumerable.Empty<IPinnedItem>())
                {
                    var sepItemPath = item.FilePath.Split('\\');
                    if (sepPath.Where(x => !sepItemPath.Contains(x)).Count() == 0)//subset
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds only the top level, one node per shown fixed drive. Every earlier expansion is
        /// lost.
        /// </summary>
        private void LoadTreeView()
        {
            FoldersTree.Items.Clear();
            _drives.Clear();
            foreach (var item in DriveInfo.GetDrives())
            {
                if (item.DriveType == DriveType.Fixed)
                {
                    _drives.Add(item.RootDirectory.FullName);
                    if (IsPathShown(item.RootDirectory.FullName))
                    {
                        TreeViewItem treeItem = new TreeViewItem();
                        treeItem.Header = item.Name;
                        treeItem.Tag = item.RootDirectory.FullName;
                        treeItem.Items.Add(_dummyNode);
                        treeItem.Expanded += Folder_Expanded;
                        FoldersTree.Items.Add(treeItem);
                    }
                }
            }
        }

        private static void OnShowOnlyPinnedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ExplorerControl explorer)
            {
                // The tree is reloaded before the list so the new filter applies to both. The
                // current folder is kept even if the filter now hides it.
                explorer.LoadTreeView();
                explorer.PathBlock.Text = explorer.PathDisplay(explorer._selectedDir);
                explorer.LoadItemsToListView();
            }
        }

        private static void OnPinnedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ExplorerControl explorer)
            {
                // Emptied first, so that if the reload below fails with access denied, the list
                // shows nothing instead of entries with stale pin flags.
                explorer.FilesAndFoldersList.ItemsSource = Enumerable.Empty<object>();
                explorer.LoadItemsToListView();
                explorer.LoadTreeView();
            }
        }

        /// <summary>
        /// Row model bound to the list. For files it converts the associated shell icon into a WPF
        /// image. For folders IconSource is null.
        /// </summary>
        private class FileInfoWithIcon
        {
            public FileInfoWithIcon(System.IO.FileInfo file, bool isPinned)
            {
                Name = file.Name;
                Path = file.FullName;
                IsPinned = isPinned;
                IsFile = true;
                // The System.Drawing icon is disposed as soon as the WPF bitmap has been created
                // from its handle.
                using (System.Drawing.Icon sysicon = System.Drawing.Icon.ExtractAssociatedIcon(file.FullName))
                {
                    IconSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                        sysicon.Handle,
                        System.Windows.Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
            }

            public FileInfoWithIcon(System.IO.DirectoryInfo dir, bool isPinned)
            {
                Name = dir.Name;
                Path = dir.FullName;
                IsFile = false;
                IsPinned = isPinned;
                IconSource = null;
            }

            public string Name { get; }
            public string Path { get; }
            public System.Windows.Media.ImageSource IconSource { get; }
            public bool IsPinned { get; }
            public bool IsFile { get; }

            /// <summary>
            /// Gives e.g. "readme.txt File" or "Docs Folder".
            /// </summary>
            public override string ToString()
            {
                var fileString = " Folder";
                if (IsFile) fileString = " File";
                return Name + fileString;
            }
        }

        private void FilesAndFoldersList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListView list)
            {
                var filteredFiles = new List<FileInfoWithIcon>();
                foreach (var item in list.SelectedItems)
                {
                    // Unpinned rows are dropped, so SelectedItems holds only pinned entries.
                    if (item is FileInfoWithIcon file && file.IsPinned)
                    {
                        filteredFiles.Add(file);
                    }
                }

                // PinnedItemSource is invoked only when at least one pinned row is selected. With
                // none, SelectedItems becomes an empty list without calling it.
                SelectedItems = filteredFiles.Select(x => PinnedItemSource((x.Name, x.Path), PinnedItemType.FILE)).ToList();
            }
        }

        private void FilesAndFoldersList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement element)
            {
                // The click usually lands on an element inside the row's template, so the row is
                // found by walking upward.
                var listViewItem = FindListViewItem(element);
                if (listViewItem != null)
                {
                    // Double-clicking a folder row moves into that folder. Double-clicking a file
                    // does nothing.
                    if (listViewItem.DataContext is FileInfoWithIcon file && !file.IsFile)
                    {
                        _selectedDir = file.Path;
                        PathBlock.Text = PathDisplay(_selectedDir);
                        LoadItemsToListView();
                    }
                }
            }
        }

        /// <summary>
        /// Follows TemplatedParent links from the clicked element until it reaches a ListViewItem,
        /// returning null if the chain ends first.
        /// </summary>
        private ListViewItem FindListViewItem(FrameworkElement fe)
        {
            FrameworkElement result = fe;
            while (result != null && !(result is ListViewItem))
                result = result.TemplatedParent as FrameworkElement;
            return result as ListViewItem;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var directory = new System.IO.DirectoryInfo(_selectedDir);
            // Moves up one level. At a drive root Parent is null and nothing changes.
            if (directory.Parent != null)
            {
                _selectedDir = directory.Parent.FullName;
                PathBlock.Text = PathDisplay(_selectedDir);
                LoadItemsToListView();
            }
        }

        /// <summary>
        /// Paths of up to 55 characters are returned unchanged. Longer ones keep the drive segment,
        /// then "\..", then as many trailing segments as fit. Each segment is inserted at position
        /// 2, so the segments stay in their original order.
        /// </summary>
        private string PathDisplay(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath) || fullPath.Length <= 55)
            {
                return fullPath;
            }

            var sepPath = fullPath.Split("\\".ToCharArray());
            var output = new List<string>();
            output.Add(sepPath[0]);
            output.Add("\\..");
            int currentIndex = sepPath.Length - 1;
            // Stops before segment 1, so the first folder below the drive is always elided.
            // Example: C:\a\...\long\x.txt becomes [C:, \..] (4 chars), then [C:, \.., \, x.txt],
            // then [C:, \.., \, long, \, x.txt], giving C:\..\long\x.txt.
            while (output.Sum(x => x.Length) + sepPath[currentIndex].Length < 55 && currentIndex > 1) //to drive
            {
                output.Insert(2, "\\");
                output.Insert(3, sepPath[currentIndex]);
                currentIndex--;
            }
            return string.Join(string.Empty, output);
        }
    }
}
