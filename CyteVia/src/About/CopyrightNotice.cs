using RstInterfaces.About;
using System;
using System.Reflection;

namespace CyteVia.About
{
    /// <summary>
    /// Model for copyright notice
    /// </summary>
    public class CopyrightNotice : ICopyrightNotice
    {
        /// <summary>
        /// Constructor of <see cref="CopyrightNotice"/>
        /// </summary>
        /// <param name="assemblyName">Assembly name</param>
        public CopyrightNotice(string assemblyName)
        {
            // A null or empty name is rejected before Assembly.Load, which would throw a less
            // specific error.
            if (string.IsNullOrEmpty(assemblyName))
            {
                throw new ArgumentException("Incorrect assembly name: " + assemblyName + ".");
            }

            // The assembly has to be loadable at run time; Assembly.Load throws if it cannot be
            // found, and that exception then reaches AboutModel's field initializer.
            Assembly tempAssembly = Assembly.Load(assemblyName);
            ComponentName = GetComponentName(tempAssembly);
            LegalCopyright = GetCopyright(tempAssembly);
            // The version always comes from the loaded assembly, including with the five-argument
            // constructor.
            Version = GetVersion(tempAssembly);
        }

        /// <summary>
        /// Constructor of <see cref="CopyrightNotice"/>
        /// </summary>
        /// <param name="assemblyName">Assembly name</param>
        /// <param name="licence">Product license</param>
        /// <param name="resourceKey">Resource Key</param>
        public CopyrightNotice(string assemblyName, string licence, string resourceKey) : this(assemblyName)
        {
            Licence = licence;
            ResourceKey = resourceKey;
        }

        /// <summary>
        /// Constructor of <see cref="CopyrightNotice"/>
        /// </summary>
        /// <param name="assemblyName">Assembly name</param>
        /// <param name="componentName">Component name</param>
        /// <param name="copyright">Copyright</param>
        /// <param name="licence">Product license</param>
        /// <param name="resourceKey">Resource Key</param>
        public CopyrightNotice(string assemblyName, string componentName, string copyright, string licence, string resourceKey) : this(assemblyName)
        {
            ComponentName = componentName;
            LegalCopyright = copyright;
            Licence = licence;
            ResourceKey = resourceKey;
        }

        /// <summary>
        /// Name of the package
        /// </summary>
        public string ComponentName { get; }

        /// <summary>
        /// Version of the package
        /// </summary>
        public string Version { get; }

        /// <summary>
        /// Copyright of the package
        /// </summary>
        public string LegalCopyright { get; }

        /// <summary>
        /// Full name of the package
        /// </summary>
        public string FullName
        {
            get
            {
                // Concatenating with an empty string turns a null ComponentName into an empty
                // string.
                return ComponentName + "";
            }
        }

        /// <summary>
        /// Product license
        /// </summary>
        public string Licence { get; }

        /// <summary>
        /// Resource Key
        /// </summary>
        public string ResourceKey { get; }

        /// <summary>
        /// Gets assembly copyright
        /// </summary>
        /// <param name="assembly">Assembly</param>
        /// <returns>Assembly copyright</returns>
        public static string GetCopyright(Assembly assembly)
        {
            // A null assembly, such as a missing entry assembly, gives an empty string instead of
            // an exception.
            if (assembly != null)
            {
                if (Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute)) is AssemblyCopyrightAttribute attribute)
                {
                    return attribute.Copyright;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets assembly title
        /// </summary>
        /// <param name="assembly">Assembly</param>
        /// <returns>Assembly title</returns>
        private string GetComponentName(Assembly assembly)
        {
            if (assembly != null)
            {
                // An assembly without a title attribute gives an empty component name.
                if (Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute)) is AssemblyTitleAttribute attribute)
                {
                    return attribute.Title;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets assembly version
        /// </summary>
        /// <param name="assembly">Assembly</param>
        /// <returns>Assembly version</returns>
        private string GetVersion(Assembly assembly)
        {
            if (assembly != null)
            {
                var fileVersionAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;

                var versionAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyVersionAttribute)) as AssemblyVersionAttribute;

                var informationalVersionAttribute =
                    Attribute.GetCustomAttribute(assembly, typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute;

                // Priority order: informational version, then file version, then assembly version;
                // an empty string is returned if none is present.
                if (informationalVersionAttribute != null)
                {
                    return informationalVersionAttribute.InformationalVersion;
                }

                if (fileVersionAttribute != null)
                {
                    return fileVersionAttribute.Version;
                }

                if (versionAttribute != null)
                {
                    return versionAttribute.Version;
                }
            }

            return string.Empty;
        }
    }
}
