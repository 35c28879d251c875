/*
 * Named MSBuild target with verbosity, configuration and error-list flag. Its setters set modified
 * only on a real change. Because Extension.Modified checks its targets, that change also makes
 * every extension holding the target report Modified. Title is read-only because it names both the
 * registry subkey and the shell verb.
 */
using Valnorex.MSBuildShellExtension.DomainModel.API;

namespace Valnorex.MSBuildShellExtension.DomainModel.Impl
{
    public class Target:AbstractDomainObject, ITarget
    {
        private readonly string title;
        /// <summary>
        /// Backs the MSBuildTarget property.
        /// </summary>
        private string target;
        private Verbosity verbosity;
        private Configuration configuration;
        private bool showErrorList;

        /// <summary>
        /// A new target starts unmodified, so targets loaded from the registry begin clean;
        /// AddTarget marks its new target Modified itself.
        /// </summary>
        public Target(string title, string target, Verbosity verbosity, Configuration configuration, bool showErrorList)
        {
            this.title = title;
            this.target = target;
            this.verbosity = verbosity;
            this.configuration = configuration;
            this.showErrorList = showErrorList;
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public string MSBuildTarget
        {
            get
            {
                return target;
            }
            set
            {
                // String comparison by content; assigning the same text is not a change.
                if (target != value)
                {
                    modified = true;
                    target = value;
                }
            }
        }

        public Verbosity Verbosity
        {
            get
            {
                return verbosity;
            }
            set
            {
                // Enum comparison; assigning the current level leaves the target unmodified.
                if (verbosity != value) 
                {
                    modified = true;
                    verbosity = value;
                }
            }
        }

        public Configuration Configuration
        {
            get
            {
                return configuration;
            }
            set
            {
                // Only a switch between Debug and Release marks the target modified.
                if (configuration != value)
                {
                    modified = true;
                    configuration = value;
                }
            }
        }

        public bool ShowErrorList
        {
            get
            {
                return showErrorList;
            }
            set
            {
                // Only a real flip of the flag marks the target modified.
                if (showErrorList != value)
                {
                    modified = true;
                    showErrorList = value;
                }
            }
        }

        /// <summary>
        /// Returns the title, so the object shows as its title wherever it is converted to text.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
}
