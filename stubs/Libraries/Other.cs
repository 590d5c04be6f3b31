// Stand-ins for small third-party libraries that no package registry serves (UtilityPack,
// AzureRequests, CSharp2Json, ksescapi, Material). The program imports their namespaces; only the types
// it uses are here.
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

namespace ksescapi
{
	public static class KsescapiInfo
	{
	}
}

namespace Material
{
	public static class MaterialInfo
	{
	}
}
