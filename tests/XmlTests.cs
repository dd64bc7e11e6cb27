/*
 * Checks how MPD_Xml reads and writes values. With no file, every getter returns the default it is
 * given. Set values are kept in memory until Dispose writes the file, and a second instance reads
 * them back. A value that does not parse as int or bool gives the default, and setting null
 * removes the key.
 */
using System.IO;
using MPDisplayUtils;
using Xunit;

namespace MPDisplay.Tests
{
    public class XmlTests
    {
        [Fact]
        public void AbsentOrUnparsableValuesGiveTheDefaultAndWrittenValuesSurvive()
        {
            // The folder is deleted so that neither the file nor its folder exists. The second
            // read shows that Dispose creates both.
            string file = Path.Combine(Path.GetTempPath(), "MPD_XmlTest", "settings.xml");
            if (Directory.Exists(Path.GetDirectoryName(file)))
                Directory.Delete(Path.GetDirectoryName(file), true);
            using (var xml = new MPD_Xml(file))
            {
                Assert.Equal("d", xml.GetValueAsString("S", "K", "d"));
                Assert.Equal(7, xml.GetValueAsInt("S", "K", 7));
                Assert.True(xml.GetValueAsBool("S", "K", true));
                xml.SetValue("S", "Text", "a b");
                xml.SetValue("S", "Flag", true);
                // A decimal is stored and reads back as the int 65535.
                xml.SetValue("S", "Number", 65535m);
                xml.SetValue("S", "Bad", "x1");
                xml.SetValue("T", "Gone", "1");
                // Setting null removes the key, which is why the value reads back as the default
                // "d".
                xml.SetValue("T", "Gone", null);
                Assert.False(File.Exists(file));
            }
            using (var xml = new MPD_Xml(file))
            {
                Assert.Equal("a b", xml.GetValueAsString("S", "Text", null));
                Assert.True(xml.GetValueAsBool("S", "Flag", false));
                Assert.Equal(65535, xml.GetValueAsInt("S", "Number", 0));
                // "x1" parses as neither int nor bool, so both getters return their defaults, 3
                // and true.
                Assert.Equal(3, xml.GetValueAsInt("S", "Bad", 3));
                Assert.True(xml.GetValueAsBool("S", "Bad", true));
                Assert.Equal("d", xml.GetValueAsString("S", "Missing", "d"));
                Assert.Equal("d", xml.GetValueAsString("Missing", "Text", "d"));
                Assert.Equal("d", xml.GetValueAsString("T", "Gone", "d"));
            }
        }
    }
}
