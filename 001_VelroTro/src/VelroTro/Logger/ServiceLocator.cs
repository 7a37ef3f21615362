/*
 * Keeps one log4net ILogger per type in a static dictionary. The first registration for a type
 * wins and later ones are ignored. Resolving a type that was never registered throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using log4net.Core;

namespace VelroTro.Logger
{
    public static class ServiceLocator
    {
        private static readonly Dictionary<Type, ILogger> Services = new Dictionary<Type, ILogger>();

        public static ILogger ResolveLogger<T>()
        {
            return Services[typeof(T)];
        }

        public static void RegisterLogger(Type type, ILogger logger)
        {
            if (!Services.ContainsKey(type))
            {
                Services.Add(type, logger);
            }
        }
    }
}
