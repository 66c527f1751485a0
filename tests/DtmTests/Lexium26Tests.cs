/*
 * Opens the frame on the Lexium26 ProgId without options, then checks the started DTM's app and
 * domain ids, its archive list, and that the frame hosts exactly one Lexium26 ActiveX control.
 */
using System.Collections.Generic;
using System.Linq;
using Frame;
using Xunit;

namespace DtmTests
{
    public class Lexium26Tests
    {
        [Fact]
        public void FrameStartsLexium26WithItsUserInterface()
        {
            using (FrameWindow frame = new FrameWindow("Lexium26", new Dictionary<string, string>()))
            {
                Assert.Equal("Lexium26", frame.Dtm.AppId);
                Assert.Equal(new object[] { false, "data.zip" }, frame.Dtm.ArchiveList);
                Assert.Equal("Lexium26", frame.Dtm.Kernel.DomainId);
                Assert.IsType<Lexium26DTM.Kernel.Lexium26ActiveX>(frame.Controls.Cast<object>().Single());
            }
        }
    }
}
