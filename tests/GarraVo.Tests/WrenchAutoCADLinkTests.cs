using GarraVo;
using Xunit;

namespace GarraVo.Tests
{
    public class WrenchAutoCADLinkTests
    {
        [Fact]
        public void ConnectWithoutRunningAutoCADFailsWithMessage()
        {
            string sErr = string.Empty;
            WrenchAutoCADLink oLink = new WrenchAutoCADLink();
            Assert.Equal(WrenchAutoCADLink.ReturnCodes.Failure, oLink.ConnectToAutoCAD(WrenchAutoCADLink.ShowMode.Invisible, ref sErr));
            Assert.NotEqual(string.Empty, sErr);
        }
    }
}
