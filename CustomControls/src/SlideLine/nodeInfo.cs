/*
 * Struct holding Scope, imageNumber and an imageSource list that defaults to null.
 */
using System.Collections.Generic;

namespace CustomControls.SlideLine
{
    public struct nodeInfo
    {
        public double Scope;
        public int imageNumber;
        public List<string> imageSource;
    }
}
