/*
 * MSBuild verbosity levels, ordered from quietest to most verbose.
 */
namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public enum Verbosity
    {
        Quiet,
        Minimal,
        Normal,
        Detailed,
        Diagnostic
    }
}
