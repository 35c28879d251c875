/*
 * Editor entry; Title is read-only because it names the editor's registry subkey.
 */
namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public interface IEditor:IAbstractDomainObject
    {
        string Title { get; }
        string Filename { get; set; }
        string Arguments { get; set; }
        bool DefaultEditor { get; set; }
    }
}
