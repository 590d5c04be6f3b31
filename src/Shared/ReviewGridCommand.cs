/*
 * Six review grid commands, numbered by position from Delete at 0.
 */
namespace EldaTro.Shared {
    public enum ReviewGridCommand {
        Delete, GoToBatch,
		ViewOnESPSite, Copy,
		CopyCellValue, CopyColumnValues,
    }
}
