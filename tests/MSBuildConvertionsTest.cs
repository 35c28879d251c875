/*
 * Checks that every verbosity and configuration survives a trip to its MSBuild string and back,
 * that null maps to the defaults Normal and Debug, and that unknown text throws.
 */
using System;
using Valnorex.MSBuildShellExtension.DomainModel.API;
using Xunit;

namespace Valnorex.MSBuildShellExtension.DomainModel.Tests
{
    public class MSBuildConvertionsTest
    {
        [Fact]
        public void ValuesRoundTripDefaultAndUnknownThrows()
        {
            foreach (Verbosity v in MSBuildConvertions.GetAllVerbosities())
            {
                Assert.Equal(v, MSBuildConvertions.VerbosityStringToEnum(MSBuildConvertions.VerbosityEnumToString(v)));
            }
            foreach (Configuration c in MSBuildConvertions.GetAllConfigurations())
            {
                Assert.Equal(c, MSBuildConvertions.ConfigurationStringToEnum(MSBuildConvertions.ConfigurationEnumToString(c)));
            }
            Assert.Equal(Verbosity.Normal, MSBuildConvertions.VerbosityStringToEnum(null));
            Assert.Equal(Configuration.Debug, MSBuildConvertions.ConfigurationStringToEnum(null));
            Assert.Throws<ArgumentException>(() => MSBuildConvertions.VerbosityStringToEnum("x"));
            // Even lowercase debug counts as unknown and throws.
            Assert.Throws<ArgumentException>(() => MSBuildConvertions.ConfigurationStringToEnum("debug"));
        }
    }
}
