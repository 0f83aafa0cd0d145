/*
 * Checks the plist parsers for the popup widget and for PPT time lists. Each test writes its
 * plists into a fresh temporary folder, created in the constructor and deleted by Dispose. The
 * tests cover popup icons and multi-status object arrays, time list entries, and a root dict read
 * through reflection under a comma-decimal culture. They also check that a parse failing on
 * malformed XML leaves no handle open on the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using CustomControls.Common;
using CustomControls.Popup;
using CustomControls.PPT;
using Xunit;

namespace CalteDor.Tests.Widgets
{
    public class PopupAndPptPlistTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "caltedor-tests", "widgets", Guid.NewGuid().ToString("N"));

        public PopupAndPptPlistTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The body is wrapped in a plist document, and the path is returned with backslashes.
        /// </summary>
        private string WritePlist(string name, string body)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\">" + body + "</plist>");
            // XMLParser splits the folder off at the last backslash.
            return path.Replace('/', '\\');
        }

        [Fact]
        public void PopupPlistGivesIconsAndStatusesOfImagePageAndWidgetObjects()
        {
            // The second icon has no Action_Pos_Index, and Show_First_Status is written but not
            // asserted.
            string path = WritePlist("popup.exfc",
                "<dict><key>Function_Type</key><string>POPUP</string><key>ID</key><integer>7</integer>" +
                "<key>Bound_Box</key><string>0 0 10 10</string><key>ICO_Flash</key><string>TRUE</string>" +
                "<key>ICO_Array</key><array>" +
                "<dict><key>ICO_Box</key><string>1 2 3 4</string><key>ICO_Path</key><string>a.png</string>" +
                "<key>ICO_Action</key><string>ACTION_POS</string><key>Action_Pos_Index</key><integer>1</integer></dict>" +
                "<dict><key>ICO_Box</key><string>5 2 3 4</string><key>ICO_Path</key><string>b.png</string>" +
                "<key>ICO_Action</key><string>ACTION_NEXT</string></dict></array>" +
                "<key>Multi_Status_Info</key><dict><key>Is_Mutex</key><string>TRUE</string>" +
                "<key>Show_First_Status</key><string>FALSE</string><key>Close_By_Button</key><string>TRUE</string>" +
                "<key>Status_Num</key><integer>2</integer><key>Status_Array</key><array>" +
                "<dict><key>Object_Num</key><integer>2</integer><key>Object_Array</key><array>" +
                "<dict><key>Object_Type</key><string>IMAGE</string><key>Object_Path</key><string>pic.png</string><key>Object_Box</key><string>1 1 20 20</string></dict>" +
                "<dict><key>Object_Type</key><string>INTERACT</string><key>Object_Path</key><string>Plugins/video.exfc</string></dict></array></dict>" +
                "<dict><key>Object_Num</key><integer>1</integer><key>Object_Array</key><array>" +
                "<dict><key>Object_Type</key><string>PAGE</string><key>Object_Path</key><string>5</string></dict></array></dict>" +
                "</array></dict></dict>");

            var model = (PopupModel)XMLParser.GenerateModelObjForPopup(path);

            Assert.True(model.ICO_Flash);
            Assert.Equal(enumICOAction.ACTION_NEXT, model.ICO_Array[1].ICO_Action);
            Assert.Equal(1, model.ICO_Array[0].Action_Pos_Index);
            MultiStatusModel statuses = model.Multi_Status_Info;
            // Is_Mutex stays a string but lower-cased ("TRUE" becomes "true"), while
            // Close_By_Button becomes a bool.
            Assert.Equal("true", statuses.Is_Mutex);
            Assert.True(statuses.Close_By_Button);
            Assert.Equal(2, statuses.Status_Num);
            Assert.Equal(2, statuses.Status_Array[0].Object_Num);
            Assert.Equal(enumObjectType.IMAGE, statuses.Status_Array[0].Object_Array[0].Object_Type);
            // Object_Box is kept as the raw space-separated string.
            Assert.Equal("1 1 20 20", statuses.Status_Array[0].Object_Array[0].Object_Box);
            Assert.Equal(enumObjectType.INTERACT, statuses.Status_Array[0].Object_Array[1].Object_Type);
            Assert.Equal(enumObjectType.PAGE, statuses.Status_Array[1].Object_Array[0].Object_Type);
            // A PAGE object keeps its target page as the string "5".
            Assert.Equal("5", statuses.Status_Array[1].Object_Array[0].Object_Path);
        }

        [Fact]
        public void TimeListPlistGivesOneTimeEntryPerSlide()
        {
            // startTime and endTime are written as strings and read back unchanged.
            string path = WritePlist("TimeList.plist", "<array>" +
                "<dict><key>Num</key><integer>0</integer><key>startTime</key><string>0</string><key>endTime</key><string>12.5</string></dict>" +
                "<dict><key>Num</key><integer>1</integer><key>startTime</key><string>12.5</string><key>endTime</key><string>30</string></dict>" +
                "</array>");

            var timeList = (PPTTimeList)TimeListPlistParser.GenerateTimeListModelObj(path);

            Assert.Equal(2, timeList.TimeList.Count);
            Assert.Equal(1, timeList.TimeList[1].Num);
            Assert.Equal("12.5", timeList.TimeList[1].startTime);
            Assert.Equal("30", timeList.TimeList[1].endTime);
        }

        [Fact]
        public void TimePlistReadsTheRootDictWithDotDecimalsUnderACommaCulture()
        {
            string plist = WritePlist("Times.plist", "<dict><key>Name</key><string>intro</string><key>Length</key><real>1.5</real></dict>");
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so the <real> 1.5 must still read as
            // 1.5f, which shows the parse does not depend on the current culture. The finally
            // block restores the culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // TimePlist is looked up by name in the parser's assembly and built from the plist
                // path; the instance is a Dictionary<string, object>.
                Type plistType = typeof(TimeListPlistParser).Assembly.GetType("CustomControls.PPT.TimePlist");
                var values = (Dictionary<string, object>)Activator.CreateInstance(plistType, plist);
                Assert.Equal("intro", values["Name"]);
                Assert.Equal(1.5f, values["Length"]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TimeListParserClosesAMalformedPlist()
        {
            // The dict is never closed, so the XML is malformed.
            string path = WritePlist("Broken.plist", "<array><dict></array>");

            Assert.ThrowsAny<XmlException>(() => TimeListPlistParser.GenerateTimeListModelObj(path));
            // Opening with FileShare.None throws IOException if a handle is still open, so this
            // only passes when the parser has released the file.
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
        }
    }
}
