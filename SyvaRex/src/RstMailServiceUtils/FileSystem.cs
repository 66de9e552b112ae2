/*
 * Thin wrappers over file text and JSON conversion let callers swap in their own implementations,
 * alongside creators for a directory and a file. The directory creator replaces inherited rights
 * with full control for administrators and the local system only, passed on to subfolders and
 * files. If setting the rights fails, the failure is logged and the directory keeps its default
 * rights. The file creator writes an empty file only when none exists, so the file's rights come
 * from its directory.
 */
using NLog;
using Newtonsoft.Json;
using RstInterfaces.Utils;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace RstMailServiceUtils
{
    public interface IFileSystemWrapper
    {
        string ReadAllText(string path);
        void WriteAllText(string path, string text);
    }

    public interface ISecureDirectoryCreator
    {
        void CreateDirectory(string path);
    }

    public interface ISecureFileCreator
    {
        void CreateFile(string path);
    }

    public class FileSystemWrapper : IFileSystemWrapper
    {
        public string ReadAllText(string path) => File.ReadAllText(path);

        public void WriteAllText(string path, string text) => File.WriteAllText(path, text);
    }

    /// <summary>
    /// Creates a directory that only administrators and the system may change.
    /// </summary>
    public class SecureDirectoryCreator : ISecureDirectoryCreator
    {
        private readonly ILogger _logger;

        public SecureDirectoryCreator(ILogger logger)
        {
            _logger = logger;
        }

        public void CreateDirectory(string path)
        {
            // Creating the directory first means an existing directory is kept and still has its
            // rights reset below.
            var directory = Directory.CreateDirectory(path);
            try
            {
                var security = new DirectorySecurity();
                // True cuts inheritance from the parent, and false drops the inherited rules
                // instead of copying them, so only the rules added below remain.
                security.SetAccessRuleProtection(true, false);
                foreach (var sid in new[] { WellKnownSidType.BuiltinAdministratorsSid, WellKnownSidType.LocalSystemSid })
                {
                    // The inherit flags carry these rules to files and folders created inside,
                    // which is how files from SecureFileCreator get the same rights.
                    security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(sid, null), FileSystemRights.FullControl,
                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                }
                directory.SetAccessControl(security);
            }
            catch (System.Exception e)
            {
                _logger.Warn(e, "Access rights of {0} were not set", path);
            }
        }
    }

    /// <summary>
    /// Creates an empty file if it is missing; it inherits the rights of its secured directory.
    /// </summary>
    public class SecureFileCreator : ISecureFileCreator
    {
        private readonly ILogger _logger;

        public SecureFileCreator(ILogger logger)
        {
            _logger = logger;
        }

        public void CreateFile(string path)
        {
            // An existing file is left unchanged, both its content and its rights.
            if (!File.Exists(path))
            {
                File.WriteAllText(path, string.Empty);
                _logger.Info("Created {0}", path);
            }
        }
    }

    public class JsonConverterWrapper : IJsonConverterWrapper
    {
        public T Deserialize<T>(string jon) => JsonConvert.DeserializeObject<T>(jon);

        public string Serialize(object obj) => JsonConvert.SerializeObject(obj);
    }
}
