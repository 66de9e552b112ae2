/*
 * Lists the pinned-item filter choices, each tagged with a Localization key naming its display
 * text.
 */
using RST.Types;

namespace RstInterfaces.Pinning
{
    public enum FilterByEnum
    {
        [Localization("FILTER_BY_FILE")] File,
        [Localization("FILTER_BY_FOLDER")] Folder,
        [Localization("FILTER_BY_APPLICATION")] Application,
        [Localization("FILTER_BY_ALL")] All
    }
}
