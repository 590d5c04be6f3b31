using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EldaTro.Shared;
using Xunit;

namespace EldaTro.Tests
{
	/// <summary>
	/// Each persisted class reads back exactly what its PersistData writes.
	/// </summary>
	public class PersistenceTests
	{
		const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static byte[] Write(PersistableObject item)
		{
			using (var stream = new MemoryStream())
			using (var writer = new BinaryWriter(stream))
			{
				item.Persist(writer);
				writer.Flush();
				return stream.ToArray();
			}
		}

		static T ReadBack<T>(byte[] bytes, T item, int persistID) where T : PersistableObject
		{
			using (var reader = new BinaryReader(new MemoryStream(bytes)))
			{
				Assert.True(item.Unpersist(reader, persistID), item.GetType().Name + " could not read its record");
				Assert.Equal(bytes.Length, reader.BaseStream.Position);
			}
			// Bytes the reader did not take are kept aside; a symmetric reader leaves none.
			var blackData = (byte[])typeof(PersistableObject).GetField("BlackData", Instance).GetValue(item);
			Assert.True(blackData == null || blackData.Length == 0, item.GetType().Name + " left " + blackData?.Length + " bytes unread");
			return item;
		}

		static int PersistID(PersistableObject item) =>
			item is PersistableRootObject ? (int)item.GetType().GetProperty("PersistID", Instance).GetValue(item) : 0;

		/// <summary>
		/// A value of the given type that differs from its default, or null where none is made.
		/// </summary>
		static object Sample(Type type, int seed)
		{
			Type nullableOf = Nullable.GetUnderlyingType(type);
			if (nullableOf != null) type = nullableOf;
			if (type.IsEnum)
			{
				var values = Enum.GetValues(type);
				return values.GetValue(values.Length - 1);
			}
			if (type == typeof(string)) return "text " + seed;
			if (type == typeof(int)) return 1000 + seed;
			if (type == typeof(long)) return 100000L + seed;
			if (type == typeof(short)) return (short)(10 + seed);
			if (type == typeof(byte)) return (byte)(1 + seed % 200);
			if (type == typeof(bool)) return true;
			if (type == typeof(double)) return 1.5 + seed;
			if (type == typeof(float)) return 2.5f + seed;
			if (type == typeof(decimal)) return 3.25m + seed;
			if (type == typeof(Guid)) return new Guid(seed, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
			if (type == typeof(DateTime)) return new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc).AddDays(seed);
			if (type == typeof(TimeSpan)) return TimeSpan.FromSeconds(90 + seed);
			if (type == typeof(byte[])) return new byte[] { 1, 2, (byte)seed };
			if (type == typeof(List<int>)) return new List<int> { seed, seed + 1 };
			if (type == typeof(List<string>)) return new List<string> { "a" + seed, "b" };
			if (type == typeof(List<Guid>)) return new List<Guid> { new Guid(seed, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1) };
			return null;
		}

		static string Show(object value) =>
			value is System.Collections.IEnumerable e && !(value is string) ? string.Join(",", e.Cast<object>()) : value?.ToString();

		/// <summary>
		/// Fields a writer leaves out by design, as its comments say: a brief keeps only its known
		/// flag bits, and not its English title, regions, old ID or date added.
		/// </summary>
		static readonly HashSet<string> NotWritten = new HashSet<string> { "Brief.Flags", "Brief.ESPOldID", "Brief.TitleInEnglish", "Brief.Regions", "Brief.AddedAt" };

		/// <summary>
		/// Fills the persisted field block (_this) of a record class with values, writes the
		/// record, reads it into a new instance and compares the field block.
		/// </summary>
		[Fact]
		public void RecordFieldsReadBackAsWritten()
		{
			var failures = new List<string>();
			var types = typeof(PersistableObject).Assembly.GetTypes()
				.Where(t => typeof(PersistableObject).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
					&& t.GetField("_this", Instance) != null && t.GetConstructor(Type.EmptyTypes) != null);
			foreach (var type in types)
			{
				var holderField = type.GetField("_this", Instance);
				var item = (PersistableObject)Activator.CreateInstance(type);
				var holder = holderField.GetValue(item);
				// Lists the record keeps beside its field block start empty, as after a read.
				foreach (var list in type.GetFields(Instance).Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(item) == null))
					list.SetValue(item, Activator.CreateInstance(list.FieldType));
				int seed = 0;
				var filled = new List<FieldInfo>();
				foreach (var field in holderField.FieldType.GetFields(Instance))
				{
					var value = Sample(field.FieldType, ++seed);
					if (value == null || field.IsInitOnly || NotWritten.Contains(type.Name + "." + field.Name)) continue;
					field.SetValue(holder, value);
					filled.Add(field);
				}
				byte[] bytes;
				try
				{
					bytes = Write(item);
					var copy = ReadBack(bytes, (PersistableObject)Activator.CreateInstance(type), PersistID(item));
					var copyHolder = holderField.GetValue(copy);
					foreach (var field in filled)
					{
						string expected = Show(field.GetValue(holder)), actual = Show(field.GetValue(copyHolder));
						if (expected != actual)
							failures.Add($"{type.Name}.{field.Name}: wrote {expected}, read {actual}");
					}
					Assert.Equal(bytes, Write(copy));
				}
				catch (Exception e)
				{
					failures.Add($"{type.Name}: {e.Message} {e.StackTrace?.Split((char)10).FirstOrDefault(l => l.Contains("EldaTro.Shared"))}");
				}
			}
			Assert.True(failures.Count == 0, string.Join("\n", failures));
		}

		/// <summary>
		/// Every persisted class that can be saved as a new instance reads back what it writes and
		/// writes it again the same.
		/// </summary>
		[Fact]
		public void EveryPersistedClassRoundTrips()
		{
			var failures = new List<string>();
			var types = typeof(PersistableObject).Assembly.GetTypes()
				.Where(t => typeof(PersistableObject).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
					&& t.GetConstructor(Type.EmptyTypes) != null);
			foreach (var type in types)
			{
				var item = (PersistableObject)Activator.CreateInstance(type);
				byte[] bytes;
				try
				{
					bytes = Write(item);
				}
				catch (Exception)
				{
					// Some records must be set up before they are saved (a reference, a list that
					// only the full constructor makes); RecordFieldsReadBackAsWritten covers those
					// with a field block.
					continue;
				}
				try
				{
					var copy = ReadBack(bytes, (PersistableObject)Activator.CreateInstance(type), PersistID(item));
					Assert.Equal(bytes, Write(copy));
				}
				catch (Exception e)
				{
					failures.Add($"{type.Name}: {e.Message} {e.StackTrace?.Split((char)10).FirstOrDefault(l => l.Contains("EldaTro.Shared"))}");
				}
			}
			Assert.True(failures.Count == 0, string.Join("\n", failures));
		}

		[Fact]
		public void SettingsAndAdminKeepTheirValues()
		{
			var options = new Options { ActiveAccountDirName = "Account3", UILanguage = "de", WindowMetrics_MainWindow = new WindowMetrics(1, 2, 800, 600) };
			options.ShowAccountSelectAtStartup = true;
			var readOptions = ReadBack(Write(options), new Options(), PersistableRootObject.PersistID_Options);
			Assert.Equal("Account3", readOptions.ActiveAccountDirName);
			Assert.True(readOptions.ShowAccountSelectAtStartup);
			Assert.Equal(options.Id, readOptions.Id);
			Assert.Equal(800, readOptions.WindowMetrics_MainWindow.Width);

			// Credentials tell the running program's Admin of a change.
			ProgramRunner.NewDataFolder();
			// The data folder is known once Env starts, as Main does first; the test does not
			// depend on another test having started the program.
			Env.Init();
			App.Start();
			var admin = new Admin { ReportedUsername = "jo", DmErrorStartup = 3 };
			admin.ESPLoginData.Username = "jo@example";
			admin.ESPLoginData.SetAndReportChange("key", "handle");
			admin.ISTOCKCredentials.SetAndReportChange("ist", "secret");
			admin.GETTYCredentials.SetAndReportChange("gty", "hidden");
			admin.GETTYCredentials.ForgetPassword = true;
			var readAdmin = ReadBack(Write(admin), new Admin(), PersistableRootObject.PersistID_Admin);
			Assert.Equal("jo", readAdmin.ReportedUsername);
			Assert.Equal(3, readAdmin.DmErrorStartup);
			Assert.Equal("jo@example", readAdmin.ESPLoginData.Username);
			Assert.True(readAdmin.ESPLoginData.LoginIsOk);
			Assert.Equal("secret", readAdmin.ISTOCKCredentials.Password);
			// A password the user asked to forget is not written.
			Assert.Equal("gty", readAdmin.GETTYCredentials.Username);
			Assert.Null(readAdmin.GETTYCredentials.Password);
		}

		[Fact]
		public void AFileOfAnotherRootKindIsRefused()
		{
			var options = new Options();
			using (var stream = new MemoryStream())
			{
				var writer = new BinaryWriter(stream);
				options.Persist(writer);
				writer.Flush();
				stream.Position = 0;
				Assert.Throws<PersistIdException>(() => new Admin().Unpersist(new BinaryReader(stream), PersistableRootObject.PersistID_Admin));
			}
		}

		[Fact]
		public void TagRefsAddedBeforeASaveAreWritten()
		{
			var refs = new V36TagRefs();
			refs.Add(new V36TagRef(1, 7, false));
			Assert.Equal(1, ReadBack(Write(refs), new V36TagRefs(), 0).Count);
		}
	}
}
