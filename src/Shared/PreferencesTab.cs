/*
 * The preferences window's tabs; the main window's Preferences command opens General.
 */
namespace EldaTro.Shared {
    public enum PreferencesTab {
        General, Advanced, Keywords, Updates, Accounts
    }
}
