/*
 * Change-tracking flags shared by editors, targets and extensions and read by the facade's Save.
 */
namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public interface IAbstractDomainObject
    {
        bool Deleted { get; set; }

        bool Modified { get; set; }
    }
}
