using System.Globalization;

namespace EldaTro.Shared
{
    /// <summary>
    /// A UI language. Index matches the position set in Refs, and Locale is a culture name such as
    /// "en-US".
    /// </summary>
    public class Language
    {
        public int Index;
        public string Locale;
        public string Name;

        public CultureInfo CultureInfo => Localisation.CultureInfo(this.Locale);
        /// <summary>
        /// This compares against the literal "English". Name is set from localised strings, so this
        /// is true only when a name equals exactly that text.
        /// </summary>
        public bool AllowsCandidates => this.Name == "English";

        /// <summary>
        /// The text with the given resource number in this language; the resource tables are not
        /// part of the program, so this is the default text the caller passes, else "".
        /// </summary>
        public string GetString(int index, string defaultText = null) => defaultText ?? "";

        public Language(int index, string locale, string name)
        {
            this.Index = index;
            this.Locale = locale;
            this.Name = name;
        }
    }
}
