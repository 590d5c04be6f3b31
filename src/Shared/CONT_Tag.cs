/*
 * Tag id and text; AsTerm builds a new Term from them on each read.
 */
namespace EldaTro.Shared
{
	public class CONT_Tag
	{
		public string Id;
		public string Text;
        public Term AsTerm { get { return new Term { Id = this.Id, Text = this.Text }; } }
    }
}
