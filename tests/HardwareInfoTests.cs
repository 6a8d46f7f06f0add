using ObsaTra.Models;
using Xunit;

namespace ObsaTra.Tests
{
    public class HardwareInfoTests
    {
        /// <summary>
        /// The licence server knows a machine by this id, so it must not change between
        /// requests, and it differs from one app to another.
        /// </summary>
        [Fact]
        public void MachineIdIsStableAndPerApp()
        {
            string id = HardwareInfo.GenerateUID(AppsVariables.App_Code);

            Assert.False(string.IsNullOrEmpty(id));
            Assert.Equal(id, HardwareInfo.GenerateUID(AppsVariables.App_Code));
            Assert.NotEqual(id, HardwareInfo.GenerateUID("OTHER-APP"));
        }
    }
}
