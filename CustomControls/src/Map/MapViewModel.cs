/*
 * Writes a standalone HTML page that shows an online map centred on the model's coordinates, and
 * exposes bindable window and visibility properties for the hosting view. The model constructor
 * creates a MAP folder under the viewer temp root and keeps the model. WriteHtmlFile reads
 * Bound_Box, Region_Size_In_KM, the centre, Annotation_Text and Annotation_Image. It converts the
 * box to points in BboxinPixel, picks a zoom level and emits a script that places two markers and
 * optional bubbles. Model must be set before WriteHtmlFile runs, and so must JournalDataPath when
 * an annotation image is used.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CustomControls.Common;
using System.IO;
using CustomControls.Core;

namespace CustomControls.Map
{
    /// <summary>
    /// ViewModel of Map control.
    /// </summary>
    public class MapViewModel : CommonBaseViewModel
    {
        /// <summary>
        /// Set by the model constructor to the MAP folder under the viewer temp root; WriteHtmlFile
        /// builds the two marker image paths from it.
        /// </summary>
        public string mapTempPath;
        MapModel mapModel = null;

        /// <summary>
        /// Leaves Model and mapTempPath null, so Model must be assigned before WriteHtmlFile, which
        /// reads Model.Bound_Box first.
        /// </summary>
        public MapViewModel()
        {
        }

        public MapModel Model
        {
            get { return mapModel; }
            set { mapModel = value; }
        }

        /// <summary>
        /// Prefixed directly to Annotation_Image with no separator added, after which forward
        /// slashes become backslashes: "C:\data\" plus "img/a.png" gives "C:\data\img\a.png".
        /// </summary>
        public String JournalDataPath { get; set; }
        
        private string _DefaultMapImage;
        public string DefaultMapImage
        {
            get
            {
                return _DefaultMapImage;
            }
            set
            {
                _DefaultMapImage = value;
                this.RaisePropertyChanged("DefaultMapImage");
            }
        }
        /// <summary>
        /// Updated only by WriteHtmlFile and raises no change notification; it holds the bound box
        /// in points, converted from millimetres by 72/25.4.
        /// </summary>
        public System.Windows.Rect BboxinPixel = new System.Windows.Rect();

        private Visibility _MapImgVisible;
        public Visibility MapImgVisible
        {
            get
            {
                return _MapImgVisible;
            }
            set
            {
                _MapImgVisible = value;
                this.RaisePropertyChanged("MapImgVisible");
            }
        }

        private Visibility _PanelVisibility;
        public Visibility PanelVisibility
        {
            get
            {
                return _PanelVisibility;
            }
            set
            {
                _PanelVisibility = value;
                this.RaisePropertyChanged("PanelVisibility");
            }
        }

        
        /// <summary>
        /// These window and visibility properties only store a value and raise PropertyChanged
        /// under their own name; nothing in this class reads them.
        /// </summary>
        private int _WindowLeft;
        public int WindowLeft
        {
            get
            {
                return _WindowLeft;
            }
            set
            {
                _WindowLeft = value;
                this.RaisePropertyChanged("WindowLeft");
            }
        }
        private int _WindowTop;
        public int WindowTop
        {
            get
            {
                return _WindowTop;
            }
            set
            {
                _WindowTop = value;
                this.RaisePropertyChanged("WindowTop");
            }
        }
        private int _WindowWidth;
        public int WindowWidth
        {
            get
            {
                return _WindowWidth;
            }
            set
            {
                _WindowWidth = value;
                this.RaisePropertyChanged("WindowWidth");
            }
        }
        private int _WindowHeight;
        public int WindowHeight
        {
            get
            {
                return _WindowHeight;
            }
            set
            {
                _WindowHeight = value;
                this.RaisePropertyChanged("WindowHeight");
            }
        }

        /// <summary>
        /// 构造函数 初始化一些变量
        /// </summary>
        /// <param name="model"></param> 
        public MapViewModel(MapModel model)
            : base(model)
        {
            //建立地图文件临时存放目录
            string path = System.IO.Path.GetTempPath() + "DRAVOLIXViewerTemp\\";
            // GetTempPath ends in a separator, so the concatenation yields a folder inside the
            // temp directory; CreateDirectory also creates the parent folder when it is missing.
            mapTempPath = path + "MAP";
            if (!Directory.Exists(mapTempPath))
            {
                Directory.CreateDirectory(mapTempPath);
            }
            // The same instance was passed to the base constructor, so the base and Model share
            // it.
            mapModel = model;
        }


        /// <summary>
        /// write html which is the file of a webpage, including relative script
        /// </summary>
        /// <param name="filepath">the path of a html file which must be writed</param>
        /// <param name="width">the width of a browser</param>
        /// <param name="height">the height of a browser</param>
        public void WriteHtmlFile(string filepath, int width, int height)
        {
            string[] box = Model.Bound_Box.Split(new char[] { ',', ' ' });
            // Reads left, top, width and height in millimetres and converts each to points:
            // "25.4,0,50.8,25.4" becomes Rect(72, 0, 144, 72). A negative width or height makes
            // the Rect constructor throw.
            BboxinPixel = new System.Windows.Rect(Convert.ToDouble(box[0]) * 72 / 25.4, Convert.ToDouble(box[1]) * 72 / 25.4, Convert.ToDouble(box[2]) * 72 / 25.4, Convert.ToDouble(box[3]) * 72 / 25.4);
            double regionSize = Model.Region_Size_In_KM;
            // Every branch below overwrites this 10. Sizes of 5000 km and up give 4, 1000 to 5000
            // give 6, 100 to 1000 give 8 and 1 to 100 give 14. Anything smaller, including 0,
            // negatives and NaN, falls to 17; for example, 250 km gives 8.
            int zoom = 10;
            if (regionSize >= 5000)
            {
                zoom = 4;
            }
            else if (regionSize < 5000 && regionSize >= 1000)
            {
                zoom = 6;
            }
            else if (regionSize < 1000 && regionSize >= 100)
            {
                zoom = 8;
            }
            else if (regionSize < 100 && regionSize >= 1)
            {
                zoom = 14;
            }
            else
            {
                zoom = 17;
            }
            
            //参数定义
            string latitude,longitude,annotationText, imagePath,goimgpath,dtzimgpath;
            int imageHeight, imageWidth;
            StringBuilder content;

            // Invariant formatting keeps '.' as the decimal mark, so a comma locale cannot write
            // 39.5 as "39,5" and split it into two TLngLat arguments.
            latitude = Model.Center_Latitude.ToString(CultureInfo.InvariantCulture);
            longitude = Model.Center_Longitude.ToString(CultureInfo.InvariantCulture);
            annotationText = Model.Annotation_Text;
            imagePath = null;
            imageHeight = 0;
            imageWidth = 0;
            
            // Backslashes are doubled because these paths are embedded in JavaScript string
            // literals; nothing in this class writes go.png or dtz.png into the folder.
            goimgpath = mapTempPath +"\\"+ "go.png";
            goimgpath = goimgpath.Replace("\\", "\\\\");
            dtzimgpath = mapTempPath + "\\"+ "dtz.png";
            dtzimgpath = dtzimgpath.Replace("\\", "\\\\");

            // A non-null but empty Annotation_Image still enters, leaving imagePath as
            // JournalDataPath alone, so the click handlers below still get attached.
            if (Model.Annotation_Image != null)
            {
                imagePath = JournalDataPath + Model.Annotation_Image;
                imagePath = imagePath.Replace("/", "\\");
                GetImageMsg.GetImageWidthHeight(imagePath, out imageWidth, out imageHeight);
                if (imageWidth > width)
                {
                    imageHeight = (imageHeight * width) / imageWidth;
                    imageWidth = width;
                }
            }

            content = new StringBuilder();
            content.Append("<!DOCTYPE html>\n");
            content.Append("<html>\n");
            content.Append("<head>\n");
            content.Append("    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\" />\n");
            content.Append("    <title>&#22825;&#22320;&#22270;</title>\n");
            // The map library is fetched over the network when the page loads; the onerror handler
            // below returns true, which stops the browser from reporting script errors, so a
            // failed load shows no message.
            content.Append("    <script type=\"text/javascript\" language=\"javascript\" src=\"http://api.tianditu.com/js/maps.js\"></script>\n");//#js库文件

            content.Append("    <script type=\"text/javascript\" language=\"javascript\">\n");//#script地图操作命令
            content.Append("       window.onerror=function(){return true;};\n");

            content.AppendFormat("        var positonMarkerImage = \"{0}\";\n", dtzimgpath);
            content.AppendFormat("        var directMarkerImage = \"{0}\";\n", goimgpath);
            content.AppendFormat("        var showViewImage = \"{0}\";\n", EncodeJsString(WebUtility.HtmlEncode(imagePath)));
            // TLngLat takes longitude first, then latitude.
            content.AppendFormat("        var tLngLat = new TLngLat({0}, {1});\n", longitude, latitude);
            content.AppendFormat("        var map, zoom = {0}, marker;\n", zoom);
            content.Append("        var customerWinInfo = null;\n");
            content.Append("        var customerWinInfoAddedToView = false;\n");
            content.Append("        function onLoad() {\n");
            content.Append("            map = new TMap(\"mapDiv\");\n");
            content.Append("            map.centerAndZoom(tLngLat, zoom);\n");
            content.Append("            map.enableHandleMouseScroll();\n");
            // The annotation bubble is added only for non-empty text and sits 55 pixels above the
            // point. These three appends end without newlines, but each statement ends in ';'.
            if (!string.IsNullOrEmpty(annotationText))
            {
                content.Append("            var infoWin=new TInfoWindow(tLngLat,new TPixel([0,-55]));");
                content.AppendFormat("            infoWin.setLabel(\"{0}\");", EncodeJsString(WebUtility.HtmlEncode(annotationText)));
                content.Append("            map.addOverLay(infoWin);");
            }
            // Both markers share the point. This 20x50 icon is anchored at its bottom centre
            // (10,50), so it stands above the point, while the 20x20 icon below is anchored at its
            // top centre (10,0) and hangs beneath it.
            content.Append("            marker = new TMarker(tLngLat, { icon: new TIcon(positonMarkerImage, { width: 20, height: 50 }, { anchor: new TPixel(10, 50) }) });\n");
            content.Append("            map.addOverLay(marker);\n");//#标注
            content.Append("            var markerDirect = new TMarker(tLngLat, { icon: new TIcon(directMarkerImage, { width: 20, height: 20 }, { anchor: new TPixel(10, 0) }) });\n");
            content.Append("            map.addOverLay(markerDirect);\n");//#标注
            // Without an annotation image no click listener is registered, so onClick and
            // createWinInfo never run.
            if (!string.IsNullOrEmpty(imagePath))
            {
                content.Append("            TEvent.addListener(marker, \"click\", onClick);\n");
                content.Append("            TEvent.addListener(markerDirect, \"click\", onClick);\n");
            }
            content.Append("        }\n");//function onLoad() {  
            content.Append("\n");
            content.Append("        function onClose() {\n");
            content.Append("            map.removeOverLay(customerWinInfo);\n");
            content.Append("            customerWinInfoAddedToView = false;\n");
            content.Append("        }\n");
            // Toggles the image bubble: the first click creates it lazily and adds it, the next
            // removes it through onClose, and customerWinInfoAddedToView records which state is
            // current.
            content.Append("        function onClick() {\n");
            content.Append("            if (customerWinInfo == null)\n");
            content.Append("                createWinInfo();\n");
            content.Append("            if (!customerWinInfoAddedToView) {\n");
            content.Append("                map.addOverLay(customerWinInfo);\n");
            content.Append("                customerWinInfoAddedToView = true;\n");
            content.Append("            } else {\n");
            content.Append("                onClose();\n");
            content.Append("            }\n");
            content.Append("        }\n");
            content.Append("        function createWinInfo() {\n");
            content.Append("           customerWinInfo=new TInfoWindow(tLngLat,new TPixel([0,-34]));\n");
            content.Append("           customerWinInfo.setLabel('<div><image src=\"' + showViewImage + '\"/></div>');\n");
            content.Append("        }\n");
            content.Append("    </script>\n");
            content.Append("</head>\n");
            content.Append("<body onload=\"onLoad()\">\n");
            // The format takes width as {0} and height as {1}, matching the argument order; the
            // div is pinned to the page's top-left corner.
            content.AppendFormat("    <div id=\"mapDiv\" style=\"height:{1}px; width:{0}px;position:absolute;top:0px;left:0px;\"/>\n",width,height);
            content.Append("</body>\n");
            content.Append("</html>\n");
            content.Append("\n");

            // Overwrites any existing file and writes UTF-8 without a byte order mark, consistent
            // with the meta charset; the target folder must already exist.
            File.WriteAllText(filepath, content.ToString());
        }

        private static string EncodeJsString(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '<': sb.Append("\\u003c"); break;
                    case '>': sb.Append("\\u003e"); break;
                    case '&': sb.Append("\\u0026"); break;
                    case '\u2028': sb.Append("\\u2028"); break;
                    case '\u2029': sb.Append("\\u2029"); break;
                    default:
                        if (c < 0x20)
                        {
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Close()
        {
            base.Close();
        }
        
    }
}
