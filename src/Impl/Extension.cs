/*
 * File extension with the targets linked to it and a queue of targets whose shell verbs must be
 * removed. Its Modified flag is derived: it is also true while any linked target is modified or
 * the removal queue is non-empty. This is how changed targets cause SaveExtension to rewrite their
 * commands.
 */
using System.Collections.Generic;
using Valnorex.MSBuildShellExtension.DomainModel.API;

namespace Valnorex.MSBuildShellExtension.DomainModel.Impl
{
    public class Extension:AbstractDomainObject, IExtension
    {
        private readonly string fileExtension;
        private string dotNetVersion;
        private readonly IList<ITarget> targets;
        private IList<ITarget> toDeleteTargets;

        /// <summary>
        /// Only the getter is overridden; setting Modified still writes the base flag, yet the
        /// getter stays true while any linked target is modified or ToDeleteTargets has entries.
        /// </summary>
        public override bool Modified
        {
            get
            {
                if (modified)
                    return true;

                foreach (ITarget target in Targets) {
                    if (target.Modified)
                        return true;
                }

                if (ToDeleteTargets != null && ToDeleteTargets.Count > 0)
                    return true;

                return false;
            }
        }

        public string FileExtension
        {
            get
            
            {
                return fileExtension;
            }
        }

        public string DotNetVersion
        {
            get
            {
                return dotNetVersion;
            }
            set 
            {
                // Only a change in content marks the extension modified.
                if (dotNetVersion != value) 
                {
                    modified = true;
                    dotNetVersion = value;
                }
            }
        }

        public IList<ITarget> Targets
        {
            get
            {
                return targets;
            }
        }

        public IList<ITarget> ToDeleteTargets
        {
            get
            {
                return toDeleteTargets;
            }
        }

        public Extension(string fileExtension, string dotNetVersion, IList<ITarget> targets)
        {
            this.fileExtension = fileExtension;
            this.dotNetVersion = dotNetVersion;
            // Keeps a reference to the caller's list, so edits to that list change this
            // extension's targets.
            this.targets = targets;
            // Starts with an empty removal queue, which SaveExtension empties again after each
            // save.
            toDeleteTargets = new List<ITarget>();
        }

        public override string ToString()
        {
            return fileExtension;
        }
    }
}
