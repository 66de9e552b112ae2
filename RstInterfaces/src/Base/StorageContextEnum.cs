/*
 * A single storage context value; ManageStorage and DeleteStorage are aliases, so all three are 0.
 */
namespace RstInterfaces.Base
{
    public enum StorageContextEnum
    {
        Storage,
        ManageStorage = Storage,
        DeleteStorage = Storage,
    }
    
}
