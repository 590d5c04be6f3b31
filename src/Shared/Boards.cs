using System.Collections.Generic;

using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
    /// <summary>
    /// This is the root collection of every board, saved as a single file.
    /// </summary>
    public class Boards : PersistableRootCollection<Board>, IPersistableCollection<Board>, System.Collections.Generic.IEnumerable<Board>, System.Collections.IEnumerable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Add(Board board)
        {
            base.Add(board);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(Board board)
        {
            base.Remove(board);
        }

        /// <summary>
        /// This ID marks the collection's records, so it must stay unique among the persistable
        /// collections and stable across releases.
        /// </summary>
        protected override int PersistID
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return PersistID_Boards;
            }
        }

        /// <summary>
        /// The file name includes the format version, so a layout change can move to a new file
        /// instead of misreading an old one.
        /// </summary>
        protected override string NameForFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get
            {
                return "Boards(v1.0)";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boards()
        {
        }

        /// <summary>
        /// Told when an update of the boards' content is complete; the boards grid clears it when it
        /// unloads. Nothing sets it here: the grid follows the collection's change notices.
        /// </summary>
        public System.Action UpdateContentComplete { get; set; }
    }
}
