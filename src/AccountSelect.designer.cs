using Foundation;

namespace EldaTro
{
	[Register ("AccountSelect")]
	partial class AccountSelect
	{
	}
}
