using Xunit;

namespace Interop.Tests
{
    public class NviewTests
    {
        public NviewTests()
        {
            HostState.Write(HostState.Base);
        }

        [Fact]
        public void SwitchesTheManagerOnAndOff()
        {
            Assert.True(Nview.GetNviewEnabled());
            Nview.SetNviewEnabled(false);
            Assert.False(Nview.GetNviewEnabled());
            Assert.Contains("set|enabled|0", HostState.Read());
            Nview.SetNviewEnabled(true);
            Assert.True(Nview.GetNviewEnabled());
        }
    }
}
