/*
 * Declares part of a partial class extending DatabaseHelper, adding only an empty constructor.
 */
using aldeVio.Helpers;

namespace ixteZa.Helpers
{
    public partial class DatabaseRelatorios : DatabaseHelper
    {
        /// <summary>
        /// Does nothing itself, though DatabaseHelper's parameterless constructor still runs first.
        /// </summary>
        public DatabaseRelatorios()
        {

        }
    }
}
