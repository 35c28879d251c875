/*
 * Orders editors so that those with DefaultEditor set come first; the facade's DefaultEditor takes
 * the first entry after sorting.
 */
using System.Collections.Generic;

namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public class SortByDefaultEditorComparer:IComparer<IEditor>
    {
        public int Compare(IEditor x, IEditor y)
        {
            if (x.Equals(y))
                return 0;

            if (x.DefaultEditor)
                return -1;

            return 1;
        }
    }
}
