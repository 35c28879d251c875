/*
 * String constants for brace-wrapped placeholders such as {file} and {line}; this class only
 * declares them and holds no substitution logic.
 */
namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public class EditorVariableConstants
    {
        public const string ProgramFilesVariable = "{programfiles}";
        public const string BuildFileVariable = "{buildfile}";
        public const string ColumnVariable = "{column}";
        public const string FileVariable = "{file}";
        public const string LineVariable = "{line}";
    }
}
