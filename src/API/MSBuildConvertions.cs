/*
 * Converts verbosity and configuration enums to and from the short strings stored in the registry
 * and passed to MSBuild. The lookups are case-sensitive. A null input maps to a default value, and
 * an unknown input throws ArgumentException.
 */
using System;

namespace Valnorex.MSBuildShellExtension.DomainModel.API
{
    public class MSBuildConvertions
    {
        public static object[] GetAllVerbosities()
        {
            // A new array on each call, in enum order from quietest to most verbose.
            return new object[] { Verbosity.Quiet, Verbosity.Minimal, Verbosity.Normal, Verbosity.Detailed, Verbosity.Diagnostic };
        }

        public static object[] GetAllConfigurations()
        {
            return new object[] { Configuration.Debug, Configuration.Release };
        }

        public static Verbosity VerbosityStringToEnum(string verbosity)
        {
            switch (verbosity)
            {
                case "q":
                    return Verbosity.Quiet;
                case "m":
                    return Verbosity.Minimal;
                case "n":
                    return Verbosity.Normal;
                case "d":
                    return Verbosity.Detailed;
                case "diag":
                    return Verbosity.Diagnostic;
                // A missing registry value arrives as null and falls back to Normal; a string such
                // as "detailed" throws.
                case null:
                    return Verbosity.Normal;
            }
            throw new ArgumentException("Unknown verbosity", "verbosity");
        }

        public static string VerbosityEnumToString(Verbosity verbosity)
        {
            // Inverse of VerbosityStringToEnum, so Diagnostic becomes "diag" and maps back to
            // Diagnostic. Only a cast value outside the enum reaches the throw.
            switch (verbosity)
            {
                case Verbosity.Quiet:
                    return "q";
                case Verbosity.Minimal:
                    return "m";
                case Verbosity.Normal:
                    return "n";
                case Verbosity.Detailed:
                    return "d";
                case Verbosity.Diagnostic:
                    return "diag";
            }
            throw new ArgumentException("Unknown verbosity", "verbosity");
        }

        public static Configuration ConfigurationStringToEnum(string configuration)
        {
            switch (configuration)
            {
                // Null, meaning a missing value, falls back to Debug; "debug" in lower case does
                // not match and throws.
                case null:
                    return Configuration.Debug;
                case "Debug":
                    return Configuration.Debug;
                case "Release":
                    return Configuration.Release;
            }
            throw new ArgumentException("Unknown configuration", "configuration");
        }

        public static string ConfigurationEnumToString(Configuration configuration)
        {
            switch (configuration)
            {
                case Configuration.Debug:
                    return "Debug";
                case Configuration.Release:
                    return "Release";
            }
            throw new ArgumentException("Unknown configuration", "configuration");
        }
    }
}
