/*
 * Build configurations a target can pass to MSBuild.
 */
namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public enum Configuration
    {
        Debug,
        Release
    }
}
