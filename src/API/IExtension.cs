/*
 * File extension with its targets; ToDeleteTargets lists targets whose shell verbs SaveExtension
 * removes for this extension.
 */
using System.Collections.Generic;

namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public interface IExtension:IAbstractDomainObject
    {
        string FileExtension { get; }
        string DotNetVersion{ get; set; }
        IList<ITarget> Targets { get; }
        IList<ITarget> ToDeleteTargets { get; }
    }
}
