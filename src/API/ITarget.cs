/*
 * MSBuild target and its build options; Title names both its registry subkey and its shell verb.
 */
namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public interface ITarget:IAbstractDomainObject
    {
        string Title { get; }
        string MSBuildTarget { get; set; }
        Verbosity Verbosity { get; set; }
        Configuration Configuration { get; set; }
        bool ShowErrorList { get; set; }
    }
}
