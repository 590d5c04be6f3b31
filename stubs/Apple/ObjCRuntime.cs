// Stand-in for ObjCRuntime (selectors, class registration, message dispatch), for running the program headless on Linux.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Foundation;

namespace ObjCRuntime
{
    public class Selector
    {
        public Selector(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
        public override bool Equals(object obj) => obj is Selector s && s.Name == Name;
        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
    }

    /// <summary>What the Objective-C runtime does for the program: find classes by their
    /// registered name and send a message (a selector) to an object.</summary>
    public static class Runtime
    {
        static readonly object gate = new object();
        static readonly Dictionary<Assembly, Dictionary<string, Type>> byAssembly = new Dictionary<Assembly, Dictionary<string, Type>>();
        static readonly List<Assembly> extra = new List<Assembly>();

        /// <summary>Adds an assembly to search even if it is not (yet) loaded in the AppDomain.</summary>
        public static void RegisterAssembly(Assembly assembly)
        {
            if (assembly == null) return;
            lock (gate) if (!extra.Contains(assembly)) extra.Add(assembly);
        }

        /// <summary>The name a class is registered under: its [Register] name, else its class name.</summary>
        public static string GetRegisteredName(Type type)
        {
            var attr = type.GetCustomAttribute<RegisterAttribute>(false);
            return string.IsNullOrEmpty(attr?.Name) ? type.Name : attr.Name;
        }

        /// <summary>The class carrying [Register] under that name, searched in the entry assembly,
        /// the registered assemblies and every loaded assembly; null if none.</summary>
        public static Type GetRegisteredType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var assemblies = new List<Assembly>();
            var entry = Assembly.GetEntryAssembly();
            if (entry != null) assemblies.Add(entry);
            lock (gate) assemblies.AddRange(extra);
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (var asm in assemblies.Distinct())
            {
                if (asm.IsDynamic) continue;
                if (Index(asm).TryGetValue(name, out var type)) return type;
            }
            return null;
        }

        static Dictionary<string, Type> Index(Assembly asm)
        {
            lock (gate)
            {
                if (byAssembly.TryGetValue(asm, out var index)) return index;
                index = new Dictionary<string, Type>();
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                {
                    if (!t.IsClass || !t.IsDefined(typeof(RegisterAttribute), false)) continue;
                    index.TryAdd(GetRegisteredName(t), t);
                }
                byAssembly[asm] = index;
                return index;
            }
        }

        /// <summary>The method of target's class (or a base class) exported under the selector
        /// with [Export] or [Action], taking at most one argument; null if none.</summary>
        public static MethodInfo FindMethod(object target, string selector)
        {
            if (target == null || selector == null) return null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.IsGenericMethodDefinition) continue;
                    if (m.GetCustomAttributes<ExportAttribute>(true).Any(a => a.Selector == selector)) return m;
                }
            return null;
        }

        /// <summary>Sends selector to target with the given arguments, as objc_msgSend would.
        /// Returns false when target does not respond to the selector.</summary>
        public static bool TrySend(object target, string selector, object[] args, out object result)
        {
            result = null;
            var m = FindMethod(target, selector);
            if (m == null) return false;
            var ps = m.GetParameters();
            var call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                object a = args != null && i < args.Length ? args[i] : null;
                if (a != null && !ps[i].ParameterType.IsInstanceOfType(a))
                {
                    try { a = Convert.ChangeType(a, ps[i].ParameterType); } catch { a = null; }
                }
                if (a == null && ps[i].ParameterType.IsValueType) a = Activator.CreateInstance(ps[i].ParameterType);
                call[i] = a;
            }
            try { result = m.Invoke(target, call); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
    }
}
