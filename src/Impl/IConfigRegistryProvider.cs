/*
 * Storage contract the facade loads from and saves to. GetExtensions receives the targets so that
 * extensions link to existing target objects.
 */
using System.Collections.Generic;
using Valnorex.MSBuildShellExtension.DomainModel.API;

namespace Valnorex.MSBuildShellExtension.DomainModel.Impl
{
    public interface IConfigRegistryProvider
    {
        IList<IEditor> GetEditors();
        void SaveEditor(IEditor editor);
        void SaveTarget(ITarget target);
        void SaveExtension(IExtension extension);
        IList<ITarget> GetTargets();
        IList<IExtension> GetExtensions(IList<ITarget> targets);
    }
}
