/*
 * Stands in for an installer and a user interface. It makes sure the three base registry keys
 * exist, then adds two editors, two targets and one extension that uses both targets through the
 * singleton facade, and saves. It then reloads the settings and prints the editors, the targets,
 * the extensions and each shell command value the save wrote.
 */
using System;
using Microsoft.Win32;
using Valnorex.MSBuildShellExtension.DomainModel.API;

namespace Valnorex.MSBuildShellExtension.Example
{
    /// <summary>
    /// Does the caller's part: creates the base keys in the installer's place, edits the settings
    /// through the facade, saves them and prints what the registry holds.
    /// </summary>
    class Program
    {
        static void Main()
        {
            foreach (string name in new string[] { "Editors", "Targets", "Extensions" })
            {
                // CreateSubKey opens the key when it already exists, so a rerun does not fail;
                // Close releases the returned handle at once.
                Registry.CurrentUser.CreateSubKey(@"Software\Valnorex\MSBuildShellExtension\" + name).Close();
            }

            DomainModelFacade facade = DomainModelFacade.Instance;
            // Reading the three counts loads all three lists before any Add call below.
            Console.WriteLine("Before: {0} editors, {1} targets, {2} extensions", facade.Editors.Count, facade.Targets.Count, facade.Extensions.Count);

            facade.AddEditor("Notepad", "notepad.exe", EditorVariableConstants.FileVariable, false);
            facade.AddEditor("Vim", "gvim.exe", "+" + EditorVariableConstants.LineVariable + " " + EditorVariableConstants.FileVariable, true);
            ITarget build = facade.AddTarget("Build Debug", "Build", Verbosity.Minimal, Configuration.Debug, true);
            ITarget clean = facade.AddTarget("Clean Release", "Clean", Verbosity.Quiet, Configuration.Release, false);
            // Save writes a null .NET version back as v2.0.50727, as the tests check.
            facade.AddExtension("csproj", null, new ITarget[] { build, clean });
            facade.Save();
            // Clear drops the in-memory lists, so the loops below show what was read back from the
            // registry.
            facade.Clear();

            foreach (IEditor e in facade.Editors)
            {
                Console.WriteLine("Editor {0}: {1} {2}, default={3}", e.Title, e.Filename, e.Arguments, e.DefaultEditor);
            }
            Console.WriteLine("Default editor: {0}", facade.DefaultEditor);
            foreach (ITarget t in facade.Targets)
            {
                Console.WriteLine("Target {0}: /t:{1} /v:{2} {3}, error list={4}", t.Title, t.MSBuildTarget, MSBuildConvertions.VerbosityEnumToString(t.Verbosity), t.Configuration, t.ShowErrorList);
            }
            foreach (IExtension x in facade.Extensions)
            {
                Console.WriteLine("Extension {0}: .NET {1}, targets {2}", x.FileExtension, x.DotNetVersion, string.Join(", ", x.Targets));
                foreach (ITarget t in x.Targets)
                {
                    // Save stores each target's command as the default value of this key; GetValue
                    // returns null when the key is absent.
                    string command = @"HKEY_CLASSES_ROOT\SystemFileAssociations\." + x.FileExtension + @"\shell\" + t.Title + @"\command";
                    Console.WriteLine("  {0}\n    = {1}", command, Registry.GetValue(command, "", null));
                }
            }
        }
    }
}
