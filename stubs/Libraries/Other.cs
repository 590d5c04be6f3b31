// Stand-ins for small third-party libraries that no package registry serves (UtilityPack,
// AzureRequests, CSharp2Json, Material). The program imports their namespaces and uses no
// type of theirs; a namespace exists for another assembly only through a type, so each holds one empty
// placeholder.
namespace UtilityPack
{
	public static class UtilityPackInfo
	{
	}
}

namespace AzureRequests
{
	public static class AzureRequestsInfo
	{
	}
}

namespace CSharp2Json
{
	public static class CSharp2JsonInfo
	{
	}
}

namespace Material
{
	public static class MaterialInfo
	{
	}
}
