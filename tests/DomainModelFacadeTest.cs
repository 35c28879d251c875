/*
 * Checks the domain-model facade against the current user's registry and the file-association keys
 * under HKEY_CLASSES_ROOT. xUnit builds a new instance of this class for each test. The
 * constructor removes earlier keys, creates the three base keys and clears the singleton's lists,
 * and Dispose removes everything again afterwards. Tests either write registry values directly and
 * check what the facade loads, or add items through the facade, save them and read them back. The
 * facade is one shared instance, so one test's state reaches the next unless Clear runs first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Valnorex.MSBuildShellExtension.DomainModel.API;
using Xunit;

namespace Valnorex.MSBuildShellExtension.DomainModel.Tests
{
    /// <summary>
    /// Runs the facade on the real registry; the tests share it, so they stay in this one class and
    /// run one after another, each from keys it sets up itself and removes.
    /// </summary>
    public class DomainModelFacadeTest : IDisposable
    {
        private const string Root = @"Software\Valnorex\MSBuildShellExtension";
        private const string Shell = @"HKEY_CLASSES_ROOT\SystemFileAssociations\.testproj\shell\";

        /// <summary>
        /// The singleton is shared by every test, which is why the constructor calls Clear.
        /// </summary>
        private readonly DomainModelFacade facade = DomainModelFacade.Instance;

        public DomainModelFacadeTest()
        {
            // Removes keys left by an earlier run that stopped before Dispose.
            Dispose();
            foreach (string name in new string[] { "Editors", "Targets", "Extensions" })
            {
                Registry.CurrentUser.CreateSubKey(Root + @"\" + name).Close();
            }
            facade.Clear();
        }

        public void Dispose()
        {
            // With false as the second argument, a missing tree is not an error, so this works
            // before any key exists.
            Registry.CurrentUser.DeleteSubKeyTree(Root, false);
            // Removes the shell commands Save writes for the testproj extension.
            Registry.ClassesRoot.DeleteSubKeyTree(@"SystemFileAssociations\.testproj", false);
        }

        private static void Write(string subKey, string name, string value)
        {
            // SetValue creates the key path when it is missing, so tests can write items without
            // creating their keys first.
            Registry.SetValue(@"HKEY_CURRENT_USER\" + Root + @"\" + subKey, name, value);
        }

        private static void WriteEditor(string title, bool defaultEditor)
        {
            // The flag is stored as the text True or False that bool.ToString gives.
            Write(@"Editors\" + title, "DefaultEditor", defaultEditor.ToString());
            Write(@"Editors\" + title, "Filename", title + ".exe");
            Write(@"Editors\" + title, "Arguments", EditorVariableConstants.FileVariable);
        }

        /// <summary>
        /// Adds a default editor, two targets and a testproj extension with no .NET version, then
        /// saves. The extension uses the targets in the order build, then clean. Only Build Debug
        /// shows the error list, so only its command gets the logger.
        /// </summary>
        private void AddAndSave()
        {
            // The Add methods need their lists read first.
            facade.Editors.ToString();
            facade.Targets.ToString();
            facade.Extensions.ToString();
            facade.AddEditor("Vim", "gvim.exe", "+{line} {file}", true);
            ITarget build = facade.AddTarget("Build Debug", "Build", Verbosity.Minimal, Configuration.Debug, true);
            ITarget clean = facade.AddTarget("Clean", "Clean", Verbosity.Quiet, Configuration.Release, false);
            facade.AddExtension("testproj", null, new List<ITarget> { build, clean });
            facade.Save();
        }

        [Fact]
        public void LoadingReadsRegistryAndHidesDeleted()
        {
            WriteEditor("Notepad", false);
            WriteEditor("Vim", true);
            Write(@"Targets\Build", "MSBuildTarget", "Build");
            Write(@"Targets\Build", "Verbosity", "diag");
            Write(@"Targets\Build", "Configuration", "Release");
            Write(@"Targets\Build", "ShowLogger", "True");
            // Target titles are joined by semicolons; Missing has no key under Targets, so the
            // loaded extension holds only Build.
            Write(@"Extensions\testproj", "Targets", "Build;Missing");
            Write(@"Extensions\testproj", "DotNetVersion", "v4.0.30319");

            // The key is named Vim, so this lookup ignores case.
            IEditor vim = facade.FindEditorByTitle("vim");
            Assert.Equal(2, facade.Editors.Count);
            Assert.Equal("Vim.exe", vim.Filename);
            Assert.Equal("{file}", vim.Arguments);
            Assert.True(vim.DefaultEditor);
            ITarget build = Assert.Single(facade.Targets);
            Assert.Equal("Build", build.MSBuildTarget);
            Assert.Equal(Verbosity.Diagnostic, build.Verbosity);
            Assert.Equal(Configuration.Release, build.Configuration);
            // The ShowLogger value is what fills ShowErrorList.
            Assert.True(build.ShowErrorList);
            IExtension extension = Assert.Single(facade.Extensions);
            Assert.Equal("v4.0.30319", extension.DotNetVersion);
            Assert.Same(build, Assert.Single(extension.Targets));

            // Marking an item deleted hides it from the list before any save.
            vim.Deleted = true;
            Assert.Equal("notepad", Assert.Single(facade.Editors).Title, true);
        }

        [Fact]
        public void FindByTitleFoundAndNotFound()
        {
            WriteEditor("vim", false);
            Write(@"Targets\clean", "ShowLogger", "False");

            Assert.Equal("vim", facade.FindEditorByTitle("vim").Title);
            Assert.Null(facade.FindEditorByTitle("emacs"));
            Assert.Equal("clean", facade.FindTargetByTitle("clean").Title);
            Assert.Null(facade.FindTargetByTitle("rebuild"));
        }

        [Fact]
        public void DefaultEditorIsFlaggedOneOrNull()
        {
            Assert.Null(facade.DefaultEditor);

            // The read above loaded empty lists; Clear drops them so that the editors written next
            // are read.
            facade.Clear();
            WriteEditor("a", false);
            WriteEditor("b", true);
            WriteEditor("c", false);
            Assert.Equal("b", facade.DefaultEditor.Title);
        }

        [Fact]
        public void EditMakesDirtySaveCleansClearDropsEdit()
        {
            WriteEditor("vim", false);
            Assert.False(facade.Dirty);

            facade.FindEditorByTitle("vim").Filename = "vi";
            Assert.True(facade.Dirty);
            facade.Save();
            Assert.False(facade.Dirty);

            facade.FindEditorByTitle("vim").Filename = "nvim";
            // Clear throws away the unsaved nvim edit, so the reload shows the saved vi.
            facade.Clear();
            Assert.False(facade.Dirty);
            Assert.Equal("vi", facade.FindEditorByTitle("vim").Filename);

            // Deleting counts as an edit too, so Dirty stays true until the next save.
            facade.FindEditorByTitle("vim").Deleted = true;
            Assert.True(facade.Dirty);
            facade.Save();
            Assert.False(facade.Dirty);
        }

        [Fact]
        public void AddedItemsAreSavedWithTheirValues()
        {
            AddAndSave();
            facade.Clear();

            IEditor vim = Assert.Single(facade.Editors);
            Assert.Equal("Vim", vim.Title, true);
            Assert.Equal("gvim.exe", vim.Filename);
            Assert.Equal("+{line} {file}", vim.Arguments);
            Assert.True(vim.DefaultEditor);
            ITarget build = facade.FindTargetByTitle("build debug");
            Assert.Equal("Build", build.MSBuildTarget);
            Assert.Equal(Verbosity.Minimal, build.Verbosity);
            Assert.Equal(Configuration.Debug, build.Configuration);
            Assert.True(build.ShowErrorList);
            IExtension extension = Assert.Single(facade.Extensions);
            Assert.Equal("testproj", extension.FileExtension);
            // The null version passed to AddExtension was saved as v2.0.50727.
            Assert.Equal("v2.0.50727", extension.DotNetVersion);
            Assert.Equal(new ITarget[] { build, facade.FindTargetByTitle("clean") }, extension.Targets);
        }

        [Fact]
        public void SavedExtensionWritesCommandLines()
        {
            AddAndSave();

            string folder = Path.GetDirectoryName(typeof(DomainModelFacade).Assembly.Location);
            // Shared start of both commands: cmd.exe runs the framework's MSBuild on the clicked
            // file, %1, and ends with exit.
            string msbuild = "cmd.exe /k \"\"%%windir%%\\Microsoft.NET\\Framework\\v2.0.50727\\MSBuild.exe\" \"%1\" ";
            // Verbosity Minimal becomes /v:m. The /l logger, loaded from the facade's folder,
            // appears only for the target whose ShowErrorList is true.
            Assert.Equal(msbuild + "/t:Build /v:m /p:Configuration=Debug /l:MSBuildErrorListLogger,\"" + folder + "\\MSBuildShellExtension.dll\"\" & exit",
                Registry.GetValue(Shell + @"Build Debug\command", "", null));
            Assert.Equal(msbuild + "/t:Clean /v:q /p:Configuration=Release\" & exit",
                Registry.GetValue(Shell + @"Clean\command", "", null));
        }

        [Fact]
        public void EditsAndDeletesAreSaved()
        {
            WriteEditor("Notepad", false);
            AddAndSave();

            facade.FindTargetByTitle("Clean").Verbosity = Verbosity.Detailed;
            facade.FindEditorByTitle("Vim").Deleted = true;
            IExtension extension = facade.Extensions[0];
            ITarget build = extension.Targets[0];
            // The target is both removed from the list and queued in ToDeleteTargets; after the
            // save its shell command is gone while Clean's stays.
            extension.Targets.Remove(build);
            extension.ToDeleteTargets.Add(build);
            facade.Save();
            facade.Clear();

            Assert.Equal(Verbosity.Detailed, facade.FindTargetByTitle("clean").Verbosity);
            Assert.Equal("notepad", Assert.Single(facade.Editors).Title, true);
            // Deleting the editor removed its whole registry key.
            Assert.Null(Registry.CurrentUser.OpenSubKey(Root + @"\Editors\Vim"));
            Assert.Equal("clean", Assert.Single(facade.Extensions[0].Targets).Title, true);
            Assert.Null(Registry.GetValue(Shell + @"Build Debug\command", "", null));
            Assert.NotNull(Registry.GetValue(Shell + @"Clean\command", "", null));
        }
    }
}
