using System;

namespace EldaTro.Shared
{
	/// <summary>
	/// Holds the one shared instance of T, created on first use. Callers reach it as
	/// Singleton&lt;T&gt;.Singleton or, from inside T, as Default.
	/// </summary>
	public abstract class SingletonInstance<T> where T : class, new()
	{
		static readonly Lazy<T> instance = new Lazy<T>(() => new T(), true);

		public static T Singleton => instance.Value;
	}

	public abstract class Singleton<T> : SingletonInstance<T> where T : class, new()
	{
		public static T Default => Singleton;
	}
}

namespace EldaTro.Shared
{
	/// <summary>
	/// Shared values that are not tied to one instance type: LanguageCode is the two-letter code
	/// (such as "en") of the language the user interface shows text in, or null before App.Start.
	/// </summary>
	public static class Singleton
	{
		public static string LanguageCode => App.Language?.CultureInfo.TwoLetterISOLanguageName;
	}
}
