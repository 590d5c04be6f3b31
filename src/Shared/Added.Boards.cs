namespace EldaTro.Shared
{
	/// <summary>
	/// The board list the Boards section shows: the account's own boards or those shared with it.
	/// </summary>
	public enum BoardListTag { Owned, Shared }

	public static partial class AppSettings
	{
		/// <summary>
		/// The boards of the open account.
		/// </summary>
		public static Boards BoardStore => App.CUR?.Boards;

		/// <summary>
		/// The board list the Boards section shows, kept in Options' board list type flags.
		/// </summary>
		public static BoardListTag ActiveBoardList
		{
			get => (App.CUR.Options.BoardListTypeFlags & Options.BoardListTypeFlag_Owned) != 0 ? BoardListTag.Owned : BoardListTag.Shared;
			set => App.CUR.Options.BoardListTypeFlags = value == BoardListTag.Owned ? Options.BoardListTypeFlag_Owned : Options.BoardListTypeFlag_Shared;
		}
	}
}
