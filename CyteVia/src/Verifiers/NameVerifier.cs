/*
 * Checks a proposed volume name against four rules: not empty, no backslash, fewer than 16
 * characters, and not already used by an existing volume. Every failed rule adds a localized line
 * to ErrorMessage. HasError and ErrorMessage raise property-change notifications only when their
 * values change, so bound views refresh just on real changes.
 */
using RstInterfaces.Components;
using RstInterfaces.Exceptions;
using RstInterfaces.Utils;
using RstInterfaces.Verifiers;
using RstUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CyteVia.Verifiers
{
    public class NameVerifier : NotifyPropertyChanged, IVerifier<string>
    {
        private const uint _maxVolumeNameLength = 16;
        private bool _hasError;
        /// <summary>
        /// Built lazily from the volumes given to the constructor, so each Validate enumerates it
        /// again. It stays empty with the parameterless constructor.
        /// </summary>
        private IEnumerable<string> _volumeNames = Enumerable.Empty<string>();
        private string _errorMessage = string.Empty;
        private IResourceFetcher _resourceFetcher;


        public NameVerifier()
        { }

        public NameVerifier(IEnumerable<IVolumeModel> volumes, IResourceFetcher resourceFetcher)
        {
            _volumeNames = volumes.Select(x => x.Name);
            _resourceFetcher = resourceFetcher;
        }

        public bool HasError
        {
            get { return _hasError; }
            // Notifies only on an actual change, which avoids redundant notifications during the
            // reset at the start of Validate.
            set { if (_hasError != value) { _hasError = value; OnPropertyChanged(nameof(HasError)); } }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { if (_errorMessage != value) { _errorMessage = value; OnPropertyChanged(nameof(ErrorMessage)); } }
        }

        public bool Validate(string name, out IEnumerable<ErrorCode> errors)
        {
            errors = Enumerable.Empty<ErrorCode>();

            HasError = false;
            ErrorMessage = string.Empty;

            var errorMessageBuilder = new StringBuilder();

            // Each check runs on its own, so several can fail together. ErrorMessage collects one
            // line per failure, but errors holds only the code of the last failing check.
            if (name == string.Empty)
            {
                HasError = true;
                errors = ErrorCode.DPR_VolumeNameIsEmpty.ForSingle();
                errorMessageBuilder.AppendLine(_resourceFetcher.Fetch(ResourceKeys.ResKeyVlmNameEmpty));
            }
            if (name.Contains("\\"))
            {
                HasError = true;
                errors = ErrorCode.DPR_BlackSlashNotAllowed.ForSingle();
                errorMessageBuilder.AppendLine(_resourceFetcher.Fetch(ResourceKeys.ResKeyVlmNameBackslash));
            }
            // The limit is exclusive: a 15-character name passes, and a 16-character name such as
            // "Volume_Data_0001" fails.
            if (name.Length >= _maxVolumeNameLength)
            {
                HasError=true;
                errors = ErrorCode.DPR_VolumeNameExceededLength.ForSingle();
                errorMessageBuilder.AppendLine(_resourceFetcher.Fetch(ResourceKeys.ResKeyVlmNameMLength));
            }
            // Duplicates are found by default string equality, which is exact and case-sensitive.
            if(_volumeNames.Contains(name))
            {
                HasError = true;
                errors = ErrorCode.DPR_VolumeExists.ForSingle();
                errorMessageBuilder.AppendLine(_resourceFetcher.Fetch(ResourceKeys.ResKeyVlmNameExists));
            }
            ErrorMessage = errorMessageBuilder.ToString();
            return !HasError;
        }
    }
}
