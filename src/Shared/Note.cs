namespace EldaTro.Shared
{
	/// <summary>
	/// What kind of thing VM.Note records.
	/// </summary>
	public enum NoteType
	{
		EVENT,
	}

	/// <summary>
	/// How much a note made by VM.Note matters.
	/// </summary>
	public enum NoteLevel
	{
		INFO,
	}
}
