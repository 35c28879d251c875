/*
 * Keeps one shared, lazily loaded in-memory copy of the editors, targets and extensions, and
 * writes changes back through an IConfigRegistryProvider. Each cache loads on its first read and
 * keeps deleted items. The public list properties return new lists with deleted items filtered
 * out, so an item is removed by setting Deleted and then saving. Extensions are loaded against the
 * target list, so they share the same Target objects. Save writes editors, then targets, then
 * extensions, and only after that clears every Modified flag; Clear drops the caches so the next
 * read reloads them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Valnorex.MSBuildShellExtension.DomainModel.Impl;

namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public class DomainModelFacade
    {
        private IConfigRegistryProvider configRegistryProvider;
        /// <summary>
        /// Single instance behind Instance, created on first access.
        /// </summary>
        private static DomainModelFacade inst;

        /// <summary>
        /// Each cache also holds deleted items; null means it has not yet been loaded from the
        /// provider.
        /// </summary>
        private IList<IEditor> editors;
        private IList<ITarget> targets;
        private IList<IExtension> extensions;

        public IConfigRegistryProvider ConfigRegistryProvider
        {
            get
            {
                // The fallback provider is built on every read and never stored, so assigning the
                // property is the only way to keep one provider instance.
                if (configRegistryProvider == null)
                    return new ConfigRegistryProvider();

                return configRegistryProvider;
            }
            set
            {
                configRegistryProvider = value;
            }
        }

        public static DomainModelFacade Instance
        {
            get
            {
                if (inst == null)
                    inst = new DomainModelFacade();

                return inst;
            }
        }

        private DomainModelFacade() { }

        public IList<IEditor> Editors
        {
            get
            {
                if (editors == null)
                    editors = ConfigRegistryProvider.GetEditors();

                // A fresh list is built on every call, so adding to or removing from it leaves the
                // cache unchanged.
                IList<IEditor> list = new List<IEditor>();
                foreach (IEditor e in editors)
                {
                    if (!e.Deleted)
                        list.Add(e);
                }
                return list;
            }
        }

        public IEditor DefaultEditor
        {
            get
            {
                if (Editors.Count == 0)
                    return null;
                
                List<IEditor> list = new List<IEditor>(Editors);
                // The comparer ranks an editor with DefaultEditor set before one without it, and
                // the first element after sorting is returned.
                list.Sort(new SortByDefaultEditorComparer());
                return list[0];
            }
        }

        public IList<ITarget> Targets
        {
            get
            {
                if (targets == null)
                    targets = ConfigRegistryProvider.GetTargets();

                IList<ITarget> list = new List<ITarget>();
                foreach (ITarget t in targets)
                {
                    if (!t.Deleted)
                        list.Add(t);
                }
                return list;
            }
        }

        public IList<IExtension> Extensions
        {
            get
            {
                // Loaded against the live target list, so each extension references the same
                // Target objects that Targets returns and is never linked to a deleted target.
                if (extensions == null)
                    extensions = ConfigRegistryProvider.GetExtensions(Targets);

                IList<IExtension> list = new List<IExtension>();
                foreach (IExtension e in extensions)
                {
                    if (!e.Deleted)
                        list.Add(e);
                }
                return list;
            }
        }

        public void Save()
        {
            IConfigRegistryProvider registryProvider= ConfigRegistryProvider;
            
            if (editors != null)
            {
                foreach (IEditor e in editors) 
                {
                    registryProvider.SaveEditor(e);
                }
            }

            if (targets != null)
            {
                foreach (ITarget t in targets) 
                {
                    registryProvider.SaveTarget(t);
                }
            }

            // Extensions are saved even when only targets were loaded. An extension reports
            // Modified when one of its targets does, so a changed target gets its shell command
            // rewritten.
            if (extensions != null|| targets != null)
            {
                if (extensions==null)
                    extensions = ConfigRegistryProvider.GetExtensions(targets);

                foreach (IExtension e in extensions) 
                {
                    registryProvider.SaveExtension(e);
                }
            }

            // Runs last because clearing target flags before SaveExtension would hide target
            // changes from Extension.Modified.
            UnModifyAll();
        }    

        /// <summary>
        /// Case-sensitive match against live targets only; returns the first match, or null if none
        /// matches.
        /// </summary>
        public ITarget FindTargetByTitle(string title)
        {
            foreach (ITarget t in Targets)
            {
                if (t.Title.Equals(title))
                    return t;
            }
            return null;
        }

        public IEditor AddEditor(string title, string filename, string arguments, bool defaultEditor)
        {
            IEditor editor = new Editor(title, filename, arguments, defaultEditor);
            editor.Modified = true;
            // Appends to the cache field itself, so Editors must have been read first to load it;
            // Modified makes Save write the new editor.
            editors.Add(editor);
            return editor;
        }

        public ITarget AddTarget(string title, string target, Verbosity verbosity, Configuration configuration, bool showErrorList)
        {
            ITarget newTarget= new Target(title, target, verbosity, configuration, showErrorList);
            newTarget.Modified = true;
            // Needs the targets cache loaded by reading Targets first.
            targets.Add(newTarget);
            return newTarget;
        }

        public IExtension AddExtension(string fileExtension, string dotNetVersion, IList<ITarget> includedTargets)
        {
            IExtension newExtension = new Extension(fileExtension, dotNetVersion, includedTargets);
            newExtension.Modified = true;
            // Needs the extensions cache loaded by reading Extensions first.
            extensions.Add(newExtension);
            return newExtension;
        }

        /// <summary>
        /// Runs over the cached lists, deleted items included, so nothing saved stays modified.
        /// </summary>
        private void UnModifyAll()
        {
            // A null cache is loaded through the matching property before the loop runs.
            foreach (IEditor editor in editors ?? Editors) 
            {
                editor.Modified = false;
            }
            foreach (ITarget target in targets ?? Targets) 
            {
                target.Modified = false;
            }
            foreach (IExtension extension in extensions ?? Extensions) 
            {
                extension.Modified = false;
            }
        }

        /// <summary>
        /// True if any editor, target or extension has unsaved changes, deleted ones included.
        /// </summary>
        public bool Dirty
        {
            get
            {
                // Reading Dirty can load uncached lists from the provider.
                foreach (IEditor editor in editors ?? Editors)
                {
                    if (editor.Modified)
                        return true;
                }
                foreach (ITarget target in targets ?? Targets)
                {
                    if (target.Modified)
                        return true;
                }
                foreach (IExtension extension in extensions ?? Extensions)
                {
                    if (extension.Modified)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Clears memory caches.
        /// </summary>
        public void Clear()
        {
            // Unsaved changes are discarded, and the next read reloads from the provider.
            editors = null;
            targets = null;
            extensions = null;
        }

        public IEditor FindEditorByTitle(string title)
        {
            foreach (IEditor e in Editors)
            {
                if (e.Title.Equals(title))
                    return e;
            }
            return null;
        }
    }
 
}
