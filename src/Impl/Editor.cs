/*
 * Editor entry held in fields. Each setter marks modified only when the value actually changes, so
 * assigning the same value gives Save nothing to write. Title is fixed at construction because it
 * names the registry subkey.
 */
using NLog;
using Valnorex.MSBuildShellExtension.DomainModel.API;

namespace Valnorex.MSBuildShellExtension.DomainModel.Impl
{
    public class Editor : AbstractDomainObject, IEditor
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly string title;
        private string filename;
        private string arguments;
        private bool defaultEditor;

        public Editor(string title, string filename, string arguments, bool defaultEditor)
        {
            // Logs the constructor arguments at Debug level.
            logger.Debug("Creating a new editor with arguments title={0}, filename={1}, arguments={2}, defaultEditor={3}", title, filename, arguments, defaultEditor);
            this.title = title;
            this.filename = filename;
            this.arguments = arguments;
            this.defaultEditor = defaultEditor;
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                // String != compares content, so assigning equal text does not count as a change.
                if (filename!=value)
                {
                    logger.Debug("Setting editor filename to {0}", value);
                    // Sets the inherited field directly rather than through the Modified property.
                    modified = true;
                    filename = value;
                }
            }
        }

        public string Arguments
        {
            get
            {
                return arguments;
            }
            set
            {
                if (arguments!=value)
                {
                    logger.Debug("Setting editor arguments to {0}", value);
                    modified = true;
                    arguments = value;
                }
            }
        }

        public bool DefaultEditor
        {
            get
            {
                return defaultEditor;
            }
            set
            {
                // Only a real flip of the flag marks the editor modified.
                if (defaultEditor!=value)
                {
                    modified = true;
                    defaultEditor = value;
                }
            }
        }

        /// <summary>
        /// Returns the title, so anything that shows the object as text shows its title.
        /// </summary>
        public override string ToString()
        {
            return title;
        }
    }
}
