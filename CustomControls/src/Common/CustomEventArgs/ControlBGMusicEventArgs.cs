/*
 * Event data that carries one flag telling whether other audio is playing, set by the constructor.
 */
using System;
using System.Windows;

namespace CustomControls.Common.CustomEventArgs
{
    public class ControlBGMusicEventArgs : EventArgs
    {
        public bool OtherAudioPlaying { get; set; }       

        public ControlBGMusicEventArgs(bool otherAudioPlaying)
        {           
            this.OtherAudioPlaying = otherAudioPlaying;
        }

    }
}
