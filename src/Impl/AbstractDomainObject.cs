/*
 * Base class holding the deleted and modified flags. The flags are protected fields, so subclass
 * setters can mark a change directly.
 */
using Valnorex.MSBuildShellExtension.DomainModel.API;

namespace Valnorex.MSBuildShellExtension.DomainModel.Impl
{
    public abstract class AbstractDomainObject : IAbstractDomainObject
    {
        protected bool deleted;
        protected bool modified;

        public bool Deleted
        {
            get
            {
                return deleted;
            }
            set
            {
                // Marking an item deleted also marks it modified, so Save removes its key.
                // Clearing Deleted leaves modified as it was.
                deleted = value;
                if (deleted)
                {
                    modified = true;
                }
            }
        }

        /// <summary>
        /// Virtual because Extension overrides the getter to include the state of its targets.
        /// </summary>
        public virtual bool Modified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
            }
        }
    }
}
