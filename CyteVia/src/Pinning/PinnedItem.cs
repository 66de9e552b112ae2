/*
 * Describes one pinned path for display: its kind, name, full and shortened path, size in KB, data
 * location, and a glyph and brush key that follow from the kind. The kind and size are read from
 * the file system once, at construction. The two shorter constructors route PinFile and
 * PinApplication into the path constructor.
 */
namespace CyteVia.Pinning
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using Intel.Optane.Pinning;
    using RstInterfaces.Pinning;
    using RstInterfaces.Utils;

    public class PinnedItem : IPinnedItem
    {
        private IResourceFetcher _resourceFetcher;

        /// <summary>
        /// A PinFile keeps its data location, while a PinApplication gets PinDataLocation.None.
        /// </summary>
        public PinnedItem(PinFile file, IResourceFetcher resourceFetcher)
        : this(file.Name, resourceFetcher, file.DataLocation)
        {
        }

        public PinnedItem(PinApplication app, IResourceFetcher resourceFetcher)
        : this(app.ExecutablePath, resourceFetcher)
        {
        }

        /// <summary>
        /// Classifies by the file system: an existing directory means Folder, a name ending in .EXE in
        /// any case means App, anything else means File.
        /// </summary>
        public PinnedItem(string path, IResourceFetcher resourceFetcher, PinDataLocation dataLocation = PinDataLocation.None)
        {
            _resourceFetcher = resourceFetcher;

            var info = new FileInfo(path);

            ItemType = PinnedItemType.File;
            // A path that does not exist is classified as a File.
            if (Directory.Exists(info.FullName))
            {
                ItemType = PinnedItemType.Folder;
            }
            else if (info.FullName.ToUpper().EndsWith(".EXE"))
            {
                ItemType = PinnedItemType.App;
            }

            Name = info.Name;
            FilePath = info.FullName;
            Location = dataLocation != PinDataLocation.None ? dataLocation : PinDataLocation.None;

            if (ItemType == PinnedItemType.Folder)
            {
                Size = 0;
            }
            else
            {
                // Size is in kilobytes, rounded up, so a 1 byte file counts as 1 KB and a 1025
                // byte file counts as 2 KB; a file that does not exist counts as 0.
                Size = info.Exists ? (long)Math.Ceiling(info.Length / 1024d) : 0;
            }
        }

        public string Name { get; set; }

        public string FilePath { get; set; }

        public string ShortFilePath
        {
            get
            {
                var fullPathMaxLength = 55;

                if (string.IsNullOrEmpty(FilePath) || FilePath.Length <= fullPathMaxLength)
                {
                    return FilePath;
                }

                // Longer paths keep the first segment, then "\..", then as many trailing segments
                // as fit. Each segment is inserted at position 2, ahead of those added before it,
                // so the segments keep their original order. For example, a 70 character path
                // starting C: and ending in \docs\report.txt becomes C:\..\docs\report.txt when
                // the segment before docs has 40 characters, because 21 plus 40 reaches 55.
                var pathItems = FilePath.Split("\\".ToCharArray());
                List<string> shortPath = new List<string>();

                shortPath.Add(pathItems[0]);
                shortPath.Add("\\..");

                int i = pathItems.Length - 1;
                // The length check counts each segment but not its backslash, and the loop stops
                // at index 1, so the second segment is always left out. With a C: first segment, a
                // last segment of 50 or more characters yields just "C:\..".
                while (shortPath.Sum(x => x.Length) + pathItems[i].Length < fullPathMaxLength)
                {
                    if (i <= 1)
                    {
                        break;
                    }

                    shortPath.Insert(2, "\\");
                    shortPath.Insert(3, pathItems[i]);
                    i--;
                }

                return string.Join(string.Empty, shortPath);
            }
        }

        public PinDataLocation Location { get; set; }

        public string Thumbnail
        {
            get
            {
                // Each kind maps to one glyph code point, and unknown kinds share the File glyph.
                switch (ItemType)
                {
                    case PinnedItemType.App:
                        return char.ConvertFromUtf32(60171);

                    case PinnedItemType.File:
                        return char.ConvertFromUtf32(59772);

                    case PinnedItemType.Folder:
                        return char.ConvertFromUtf32(59697);

                    default:
                        return char.ConvertFromUtf32(59772);
                }
            }
        }

        public string ThumbnailColor
        {
            get
            {
                // Returns a brush resource key; unknown kinds fall back to the File brush.
                switch (ItemType)
                {
                    case PinnedItemType.App:
                        return "intelOrange1Brush";

                    case PinnedItemType.File:
                        return "intelLightBlueBrush";

                    case PinnedItemType.Folder:
                        return "intelYellowBrush";

                    default:
                        return "intelLightBlueBrush";
                }
            }
        }

        public PinnedItemType ItemType { get; set; }

        public long Size { get; set; }

        public override string ToString()
        {
            return $"{Name} {ItemType}";
        }
    }
}
