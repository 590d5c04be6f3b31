/*
 * Seven upload regions numbered 0 to 6 explicitly; Tokyo, at 0, is the default.
 */
namespace EldaTro.Shared {
    public enum UploadRegion {
		Tokyo					= 0,
		Singapore				= 1,
		Germany					= 2,
		Ireland					= 3,
		Virginia				= 4,
		Oregon					= 5,
		Sao_Paulo				= 6,
    }
}
