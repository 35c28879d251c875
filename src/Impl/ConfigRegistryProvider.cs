/*
 * Persists editors, targets and extensions as subkeys under HKEY_CURRENT_USER
 * Software\Valnorex\MSBuildShellExtension, one subkey per item named by its title or file
 * extension. For each saved extension it also writes shell verbs under HKEY_CLASSES_ROOT
 * SystemFileAssociations that run MSBuild on the chosen file. Load methods turn every subkey into
 * a new domain object. GetExtensions resolves stored target titles against the target list it is
 * given, so extensions share those objects. Each Save method acts only on a Modified item: it
 * deletes the item's old subkey and recreates it unless the item is Deleted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using Valnorex.MSBuildShellExtension.DomainModel.API;
using System.Reflection;

namespace Valnorex.MSBuildShellExtension.DomainModel.Impl
{
    /// <summary>
    /// Reads and writes settings under the current user's Software\Valnorex\MSBuildShellExtension
    /// keys, one subkey per item.
    /// </summary>
    class ConfigRegistryProvider : IConfigRegistryProvider
    {
        public IList<IEditor> GetEditors()
        {
            IList<IEditor> list = new List<IEditor>();

            // The Editors key must already exist; OpenSubKey returns null when it is missing.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Valnorex\MSBuildShellExtension\Editors"))
            {
                foreach (String editorSubKey in key.GetSubKeyNames())
                {
                    // RegistryKey.ToString gives the full path including the hive name, which is
                    // the form Registry.GetValue expects.
                    string keyName = key + @"\" + editorSubKey;

                    {
                        // The flag is stored as the text "True" or "False"; a missing value
                        // reaches Boolean.Parse as null and throws.
                        bool defaultEditor = Boolean.Parse((String)Registry.GetValue(keyName, "DefaultEditor", null));
                        String fileName = (String)Registry.GetValue(keyName, "Filename", null);
                        String arguments = (String)Registry.GetValue(keyName, "Arguments", null);

                        IEditor editor = new Editor(editorSubKey, fileName, arguments, defaultEditor);
                        list.Add(editor);
                    }
                }
            }

            return list;
        }

        public void SaveEditor(IEditor editor)
        {
            if (editor.Modified)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Valnorex\MSBuildShellExtension\Editors", true))
                {

                    // The old subkey is removed first, so a deleted editor disappears and a
                    // rewritten one keeps no stale values.
                    DeleteSubKeyIfExists(key, editor.Title);

                    if (!editor.Deleted)
                    {
                        RegistryKey newKey = key.CreateSubKey(editor.Title);

                        // Registry.SetValue stores a bool as the string "True" or "False", which
                        // GetEditors parses back.
                        Registry.SetValue(newKey.ToString(), "DefaultEditor", editor.DefaultEditor);
                        Registry.SetValue(newKey.ToString(), "Filename", editor.Filename);
                        Registry.SetValue(newKey.ToString(), "Arguments", editor.Arguments);
                        // The values were written by key name through Registry.SetValue, so the
                        // handle is only closed here.
                        newKey.Close();
                    }
                }
            }
        }

        public void SaveTarget(ITarget target)
        {
            if (target.Modified)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Valnorex\MSBuildShellExtension\Targets", true))
                {
                    DeleteSubKeyIfExists(key, target.Title);

                    if (!target.Deleted)
                    {
                        RegistryKey newKey = key.CreateSubKey(target.Title);

                        Registry.SetValue(newKey.ToString(), "MSBuildTarget", target.MSBuildTarget);
                        Registry.SetValue(newKey.ToString(), "Verbosity", MSBuildConvertions.VerbosityEnumToString(target.Verbosity));
                        Registry.SetValue(newKey.ToString(), "Configuration", MSBuildConvertions.ConfigurationEnumToString(target.Configuration));
                        // The flag is stored under the name ShowLogger, which GetTargets reads
                        // back.
                        Registry.SetValue(newKey.ToString(), "ShowLogger", target.ShowErrorList);
                        newKey.Close();
                    }
                }
            }
        }

        public void SaveExtension(IExtension extension)
        {
            // Extension.Modified is also true when a linked target changed or targets are queued
            // for removal, so target edits rewrite the shell commands built here.
            if (extension.Modified)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Valnorex\MSBuildShellExtension\Extensions", true))
                {
                    DeleteSubKeyIfExists(key, extension.FileExtension);

                    if (!extension.Deleted)
                    {
                        RegistryKey newKey = key.CreateSubKey(extension.FileExtension);

                        StringBuilder targets = new StringBuilder();
                        foreach (ITarget target in extension.Targets)
                        {
                            targets.Append(target.Title + ";");
                        }
                        // Titles are joined with ';' and the trailing separator is trimmed: Build
                        // and Rebuild give "Build;Rebuild;", stored as "Build;Rebuild". No targets
                        // gives "".
                        Registry.SetValue(newKey.ToString(), "Targets", targets.ToString().TrimEnd(';'));
                        if (String.IsNullOrEmpty(extension.DotNetVersion))
                        {
                            // Default to v2.0.50727 if it's not set
                            extension.DotNetVersion = "v2.0.50727";
                        }
                        Registry.SetValue(newKey.ToString(), "DotNetVersion", extension.DotNetVersion);
                        newKey.Close();
                        // Update registry key in windows so it knows of this extension
                        RegistryKey shellKey = Registry.ClassesRoot.OpenSubKey(@"SystemFileAssociations\." + extension.FileExtension + @"\shell", true);
                        if (shellKey == null)
                        {
                            shellKey = Registry.ClassesRoot.CreateSubKey(@"SystemFileAssociations\." + extension.FileExtension + @"\shell");
                        }

                        foreach (ITarget target in extension.Targets)
                        {
                            DeleteSubKeyIfExists(shellKey, target.Title);

                            // Deleted targets and targets queued for removal only lose their old
                            // verb and get no new one.
                            if (!target.Deleted && !extension.ToDeleteTargets.Contains(target))
                            {
                                // The verb key is named by the target title; the command line goes
                                // into the default value of its command subkey.
                                RegistryKey targetRegKey = shellKey.CreateSubKey(target.Title + @"\command");
                                StringBuilder cmdLine = new StringBuilder();
                                // For MSBuildTarget Rebuild, Verbosity Minimal, Release,
                                // DotNetVersion v2.0.50727 and no logger, the result is: cmd.exe
                                // /k ""%%windir%%\Microsoft.NET\Framework\v2.0.50727\MSBuild.exe"
                                // "%1" /t:Rebuild /v:m /p:Configuration=Release" & exit. Here %1
                                // is the path of the file the verb is invoked on.
                                cmdLine.Append("cmd.exe /k \"\"%%windir%%\\Microsoft.NET\\Framework\\" + extension.DotNetVersion + "\\MSBuild.exe\" \"%1\" ");
                                cmdLine.Append("/t:" + target.MSBuildTarget + " ");
                                cmdLine.Append("/v:" + MSBuildConvertions.VerbosityEnumToString(target.Verbosity) + " ");
                                cmdLine.Append("/p:Configuration=" + MSBuildConvertions.ConfigurationEnumToString(target.Configuration));
                                if (target.ShowErrorList)
                                {
                                    String locationOfMSBuildCommandExtensionDll = Assembly.GetExecutingAssembly().Location;
                                    // Cutting at the last directory separator keeps only the
                                    // folder of the running assembly, for example C:\Tools\X.dll
                                    // gives C:\Tools; the logger DLL is looked up in that folder.
                                    String loggerLocation = locationOfMSBuildCommandExtensionDll.Substring(0, locationOfMSBuildCommandExtensionDll.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                                    cmdLine.Append(" /l:MSBuildErrorListLogger,\"" + loggerLocation + @"\MSBuildShellExtension.dll""");
                                }
                                cmdLine.Append("\" & exit");

                                // An empty value name sets the key's default value, which holds
                                // the verb's command.
                                Registry.SetValue(targetRegKey.ToString(), "", cmdLine.ToString());
                                targetRegKey.Close();
                            }
                        }
                        // Removes verbs for targets detached from this extension even when they
                        // are no longer in Targets.
                        foreach (ITarget target in extension.ToDeleteTargets)
                        {
                            DeleteSubKeyIfExists(shellKey, target.Title);
                        }
                        shellKey.Close();
                        // Emptying the queue after saving stops Extension.Modified from counting
                        // these targets again.
                        extension.ToDeleteTargets.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the subkey named subKeyName, with all children, only if present, avoiding the
        /// exception for a missing key.
        /// </summary>
        private static void DeleteSubKeyIfExists(RegistryKey parentKey, string subKeyName)
        {
            foreach (string subKey in parentKey.GetSubKeyNames())
            {
                // Registry key names are case-insensitive, so the match ignores case before the
                // tree is deleted by name.
                if (subKey.Equals(subKeyName, StringComparison.OrdinalIgnoreCase))
                {
                    parentKey.DeleteSubKeyTree(subKeyName);
                }
            }
        }

        public IList<ITarget> GetTargets()
        {
            IList<ITarget> list = new List<ITarget>();

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Valnorex\MSBuildShellExtension\Targets"))
            {
                foreach (String targetSubKey in key.GetSubKeyNames())
                {
                    string keyName = key + @"\" + targetSubKey;
                    {
                        String msbuildTarget = (String)Registry.GetValue(keyName, "MSBuildTarget", null);
                        // A missing Verbosity falls back to Normal and a missing Configuration to
                        // Debug, but a missing ShowLogger value makes Boolean.Parse throw.
                        Verbosity verbosity = MSBuildConvertions.VerbosityStringToEnum((String)Registry.GetValue(keyName, "Verbosity", null));
                        Configuration configuration = MSBuildConvertions.ConfigurationStringToEnum((String)Registry.GetValue(keyName, "Configuration", null));
                        bool showLogger = Boolean.Parse((String)Registry.GetValue(keyName, "ShowLogger", null));

                        ITarget target = new Target(targetSubKey, msbuildTarget, verbosity, configuration, showLogger);
                        list.Add(target);
                    }
                }
            }

            return list;
        }

        public IList<IExtension> GetExtensions(IList<ITarget> targets)
        {
            // Titles match without regard to case; two targets whose titles differ only in case
            // make Add throw.
            IDictionary<string, ITarget> availableTargets = new Dictionary<string, ITarget>(StringComparer.OrdinalIgnoreCase);
            foreach (ITarget t in targets)
            {
                availableTargets.Add(t.Title, t);
            }

            IList<IExtension> list = new List<IExtension>();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Valnorex\MSBuildShellExtension\Extensions"))
            {
                foreach (String extensionSubKey in key.GetSubKeyNames())
                {
                    string keyName = key + @"\" + extensionSubKey;
                    {
                        // Each extension subkey needs a Targets value; a null here fails at Split.
                        String included_targets = (String)Registry.GetValue(keyName, "Targets", null);

                        IList<ITarget> includedTargets = new List<ITarget>();
                        string[] targetTitles = included_targets.Split(';');
                        // Splitting "" yields a single empty string, which this test treats as no
                        // targets.
                        if (targetTitles.Length != 1 || !targetTitles[0].Equals(""))
                        {
                            foreach (String includedTarget in targetTitles)
                            {
                                // Stored titles with no matching target in the supplied list are
                                // skipped.
                                if (availableTargets.ContainsKey(includedTarget))
                                {
                                    includedTargets.Add(availableTargets[includedTarget]);
                                }
                            }
                        }
                        // May be null; SaveExtension fills in a default the next time the
                        // extension is saved.
                        String dotnetVersion = (String)Registry.GetValue(keyName, "DotNetVersion", null);

                        IExtension extension = new Extension(extensionSubKey, dotnetVersion, includedTargets);
                        list.Add(extension);
                    }
                }
            }
            return list;
        }
    }
}
