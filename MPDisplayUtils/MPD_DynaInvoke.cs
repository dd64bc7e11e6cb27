using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MPDisplayUtils
{
    /// <summary>
    /// Calls a public static method of a library that is loaded by path at run time, so that the
    /// caller needs no compile-time reference to it. Each library is loaded once.
    /// </summary>
    public static class MPD_DynaInvoke
    {
        private static readonly Dictionary<string, Assembly> Assemblies = new Dictionary<string, Assembly>();

        /// <summary>
        /// The method is chosen by the arguments' types; an array argument is passed as it is, so
        /// the method fills it in place.
        /// </summary>
        public static object InvokeMethod(string assemblyPath, string typeName, string methodName, object[] args)
        {
            Assembly assembly;
            lock (Assemblies)
            {
                if (!Assemblies.TryGetValue(assemblyPath, out assembly))
                {
                    assembly = Assembly.LoadFrom(assemblyPath);
                    Assemblies.Add(assemblyPath, assembly);
                }
            }
            Type type = assembly.GetTypes().First(t => t.Name == typeName || t.FullName == typeName);
            Type[] argTypes = args == null ? Type.EmptyTypes : args.Select(a => a.GetType()).ToArray();
            return type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static, null, argTypes, null).Invoke(null, args);
        }
    }
}
