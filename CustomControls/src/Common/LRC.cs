/* 
 * 加载lrc文件，进行对应的lrc对象的提取反序列化工作
 */

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;

namespace CustomControls.Common
{
    /// <summary>
    /// Reads the file at LRC_loc into Info_Click entries. It uses the first usable line as the
    /// image bounds, then one or two timed click areas per line, and finally derives timing, speed
    /// and start position for each entry.
    /// </summary>
    public class LRC
    {
        /// <summary>
        /// Bounds from the first non-blank line. It stays an empty Rect if the file is missing or
        /// that line fails to parse.
        /// </summary>
        public Rect imageRect = new Rect();
        

        private string _LRC_Loc;
        /// <summary>
        /// Must be set before LrcAnalytic runs. A null or missing path makes File.Exists false, so
        /// an empty list is returned.
        /// </summary>
        public string LRC_loc
        {
            get { return _LRC_Loc; }
            set { _LRC_Loc = value; }
        }






        /* 根据标签解析LRC文件，返回一个包含了该LRC文件所有的可点击对象的链表
         *  */
        public List<Info_Click> LrcAnalytic()
        {
            //图片的长宽为第一行标签的四个数字
            bool isfirstline = true;

            // The result, in file order. A two-area line adds its first area and then its
            // following area.
            List<Info_Click> clicks = new List<Info_Click>();

            Info_Click click = new Info_Click();
            Info_Click followingClick = new Info_Click();

            // IDs count up from 0 in insertion order, so both areas of one line get consecutive
            // IDs.
            int nextID = 0;

            // When the file is missing, parsing is skipped, the post-processing loop runs over an
            // empty list, and an empty list comes back.
            if (File.Exists(this.LRC_loc))
            {
                FileStream fs = null;
                StreamReader sr = null;

                try
                {
                    fs = File.Open(this.LRC_loc, FileMode.Open, FileAccess.Read);
                    // The file is decoded as GB2312, so text in another encoding may garble the
                    // bracket and '@' markers.
                    sr = new StreamReader(fs, Encoding.GetEncoding("gb2312"));

                    string thisLine = "";

                    // ReadLine returns null at end of file. The null line fails the blank check
                    // and then ends the loop.
                    while (thisLine != null)
                    {
                        thisLine = sr.ReadLine();
                        if (!string.IsNullOrWhiteSpace(thisLine))
                        {
                            //图片长宽信息
                            if (isfirstline)
                            {
                                // Text after the first '@' is split on '|' as
                                // left|top|right|bottom. For example "@10|20|110|70" gives
                                // Rect(10,20,100,50). There is no else, so this first line is also
                                // parsed below as a timed entry.
                                string[] bounds = thisLine.Substring(thisLine.IndexOf("@") + 1).Split(new char[] { '|' });
                                int left = int.Parse(bounds[0]);
                                int top =  int.Parse(bounds[1]);
                                int width =  int.Parse(bounds[2]) - left;
                                int height =int.Parse(bounds[3]) - top;

                                imageRect=new Rect(left,top,width,height);
                                isfirstline = false;
                            }

                            // The time sits between the first '[' and ']'. Any parse or index
                            // failure on any line jumps to the empty catch, which stops reading
                            // but keeps the entries collected so far, and these still get
                            // post-processed.
                            int indexofleft = thisLine.IndexOf("[");
                            int indexofright = thisLine.IndexOf("]");
                            string timeString = thisLine.Substring(indexofleft + 1, indexofright - indexofleft - 1);

                            //解析出时间 ,显示图片跳过 先按顺序加载lrc 然后轨迹跳转的时候去相应的时间点找最近的聚光
                                  
                            string[] LRCTimes = timeString.Split(new char[] { ':', '.' });
                            //如果有有效的整型数时 
                            if (int.Parse(LRCTimes[0]) != 0 || int.Parse(LRCTimes[1]) != 0 || int.Parse(LRCTimes[2]) != 0)
                            {
                                // The fields are minutes, seconds and milliseconds, so
                                // "[01:02.50]" becomes 1 min 2 s 50 ms, not 500 ms. An all-zero
                                // time such as "00:00.00" adds no entry.
                                TimeSpan ts = new TimeSpan(0, 0, int.Parse(LRCTimes[0]), int.Parse(LRCTimes[1]), int.Parse(LRCTimes[2]));
                                click.ts = ts;


                                //提取可点击区域
                                timeString = thisLine.Substring(thisLine.IndexOf("@") + 1);

                                // A comma after '@' means two areas with the same time. The part
                                // before the comma is the normal area and the part after is the
                                // following area. Both use the same left|top|right|bottom form.
                                if (timeString.Contains(","))//跟读
                                {
                                    followingClick.ts = ts;

                                    int commaIndex = timeString.IndexOf(",");
                                    string firstArea = timeString.Substring(0, commaIndex);
                                    string[] pos1 = firstArea.Split(new char[] { '|' });

                                    int left = int.Parse(pos1[0]);
                                    int top =  int.Parse(pos1[1]);
                                    int width =  int.Parse(pos1[2]) - left;
                                    int height =int.Parse(pos1[3]) - top;

                                    click.rect.X = left;
                                    click.rect.Y = top;
                                    click.rect.Width = width;
                                    click.rect.Height = height;

                                    click.is_following = false;



                                    string secondArea = timeString.Substring(commaIndex + 1);
                                    string[] pos2 = secondArea.Split(new char[] { '|' });

                                    left =  int.Parse(pos2[0]);
                                    top =  int.Parse(pos2[1]);
                                    width = int.Parse(pos2[2]) -left;
                                    height =  int.Parse(pos2[3]) -top;

                                    followingClick.rect.X =left;
                                    followingClick.rect.Y =top;
                                    followingClick.rect.Width = width;
                                    followingClick.rect.Height = height;

                                    followingClick.is_following = true;

                                    click.ID = nextID++;
                                    clicks.Add(click);

                                    followingClick.ID = nextID++;
                                    clicks.Add(followingClick);


                                }
                                else//只有一个点击区域
                                {

                                    // A single area in left|top|right|bottom form. For example
                                    // "5|5|65|25" gives X=5, Y=5, Width=60, Height=20.
                                    string[] pos = timeString.Split(new char[] { '|' });

                                    int left =  int.Parse(pos[0]);
                                    int top =  int.Parse(pos[1]);
                                    int width =  int.Parse(pos[2]) -left;
                                    int height =  int.Parse(pos[3]) -top;

                                    click.rect.X = left;
                                    click.rect.Y =top;
                                    click.rect.Width = width;
                                    click.rect.Height = height;

                                    click.is_following = false;

                                    click.ID = nextID++;
                                    clicks.Add(click);

                                }

                            }

                               
                        }
                    }
                }
                catch (Exception e)
                {

                    
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }


            }




            //计算速度以及start_pos。目前速度为每毫秒走的像素。
            for (int i = 0; i < clicks.Count; i++)
            {
                //不是最后一个点
                if (i < clicks.Count - 1)
                {
                        //如果是第二个点击区域
                        if (clicks[i].is_following)
                        {
                            // Speed is in pixels per millisecond. Each entry is read into region,
                            // updated and written back at index i.
                            Info_Click region = clicks[i];

                            // This is the second area of a pair. Its time window runs to the next
                            // entry, and it takes its speed from the first area at i-1. That area
                            // was computed in the previous iteration, so the loop must run
                            // forward.
                            region.next_ts = clicks[i + 1].ts;
                            region.timer = clicks[i + 1].ts - clicks[i].ts;

                            region.speed = clicks[i - 1].speed;//跟读部分与前面部分速度相同


                            // Each entry starts at its left edge, vertically centred. For example
                            // Y=20 and Height=50 give start Y=45.
                            region.start_pos.X = region.rect.X;
                            region.start_pos.Y = region.rect.Y + region.rect.Height / 2;

                            clicks[i] = region;//不通过这种方式就不能改变了
                        }
                        else if (!clicks[i + 1].is_following) 
                        {


                            // A single area followed by another ordinary entry crosses its width
                            // by the next timestamp. For example width 100 over 2000 ms gives 0.05
                            // px/ms. Equal timestamps divide by 0.0 and give Infinity, or NaN for
                            // zero width.
                            Info_Click region = clicks[i];

                            region.next_ts = clicks[i + 1].ts;
                            region.timer = clicks[i + 1].ts - clicks[i].ts;


                            region.speed = region.rect.Width / region.timer.TotalMilliseconds;

                            region.start_pos.X = region.rect.X;
                            region.start_pos.Y = region.rect.Y + region.rect.Height / 2;

                            clicks[i] = region;
                        }
                        else
                        {
                            //如果是两个点击区域中的第一个
                            try
                            {
                                // This is the first area of a pair. Its window runs to the entry
                                // after the following area (i+2), and the speed spans both widths.
                                // For example widths 100 and 60 over 4000 ms give 0.04 px/ms.
                                Info_Click region = clicks[i];

                                region.next_ts = clicks[i + 2].ts;
                                region.timer = clicks[i + 2].ts - clicks[i].ts;

                                region.speed = (region.rect.Width + clicks[i + 1].rect.Width) / region.timer.TotalMilliseconds;


                                region.start_pos.X = region.rect.X;
                                region.start_pos.Y = region.rect.Y + region.rect.Height / 2;

                                clicks[i] = region;//不通过这种方式就不能改变了
                            }

                            catch//最后跟读的区域会超过链表长度i+2 捕获异常
                            {

                                // Reached when the pair is at the end of the list and i+2 is out
                                // of range. Only start_pos is set here, so speed, timer and
                                // next_ts are not derived.
                                Info_Click region = clicks[i];


                                region.start_pos.X = region.rect.X;
                                region.start_pos.Y = region.rect.Y + region.rect.Height / 2;

                                clicks[i] = region;
                            }
                        }
                    
                   

                    

                    
                }
                else if (i == clicks.Count - 1)//如果是最后一个
                {
                    // The last entry has nothing after it to time against, so only its start
                    // position is set.
                    Info_Click region = clicks[i];

                    region.start_pos.X = region.rect.X;
                    region.start_pos.Y = region.rect.Y + region.rect.Height / 2;

                    clicks[i] = region;
                }
            }




            // Entries come back in file order. The first area of each pair comes before its
            // following area.
            return clicks;
        }
    }
}
