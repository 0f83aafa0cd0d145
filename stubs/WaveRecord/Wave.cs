// Stands for the WaveRecord library (microphone recording to a WAV file) that ClickPlay uses.
// Written from its callers; the recording itself is handed on to NAudio (WaveInEvent, WaveFileWriter).
using System;
using System.IO;
using NAudio.Wave;

namespace WaveRecord
{
    /// <summary>e.Message carries the error code: "2" = the input device, "1" = another recording is running.</summary>
    public delegate void ErrorEventHandle(Exception e, string error);

    public enum Quality { Normal }

    public interface IWaveControl
    {
        event ErrorEventHandle ErrorEvent;
        void Start();
        void Stop();
    }

    public interface IWaveRecordInfo
    {
        Quality RecordQuality { get; set; }
        /// <summary>The file written while recording.</summary>
        string RecordTmpFile { get; set; }
        /// <summary>The finished WAV, copied from RecordTmpFile when the recording stops.</summary>
        string SavedFile { get; set; }
    }

    /// <summary>Records the default input device. One recording at a time in the process.</summary>
    public class Wave : IWaveControl, IWaveRecordInfo
    {
        private static Wave running;

        private WaveInEvent waveIn;
        private WaveFileWriter writer;

        public event ErrorEventHandle ErrorEvent;

        public Quality RecordQuality { get; set; }
        public string RecordTmpFile { get; set; }
        public string SavedFile { get; set; }

        public void Start()
        {
            if (running != null)
            {
                RaiseError("1", "another recording is running");
                return;
            }
            if (WaveInEvent.DeviceCount == 0)
            {
                RaiseError("2", "no audio input device");
                return;
            }
            try
            {
                waveIn = new WaveInEvent { WaveFormat = new WaveFormat(22050, 16, 1) };
                writer = new WaveFileWriter(RecordTmpFile, waveIn.WaveFormat);
                waveIn.DataAvailable += OnDataAvailable;
                waveIn.RecordingStopped += OnRecordingStopped;
                waveIn.StartRecording();
                running = this;
            }
            catch (NAudio.MmException ex)
            {
                Close();
                RaiseError("2", ex.Message);
            }
        }

        /// <summary>Stops the device; the file is finished when NAudio reports the stop.</summary>
        public void Stop()
        {
            if (waveIn != null)
            {
                waveIn.StopRecording();
            }
        }

        private void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            lock (this)
            {
                if (writer != null)
                {
                    writer.Write(e.Buffer, 0, e.BytesRecorded);
                }
            }
        }

        private void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            Close();
            if (e.Exception != null)
            {
                RaiseError("2", e.Exception.Message);
                return;
            }
            if (!string.IsNullOrEmpty(SavedFile) && SavedFile != RecordTmpFile)
            {
                File.Copy(RecordTmpFile, SavedFile, true);
            }
        }

        private void Close()
        {
            lock (this)
            {
                if (writer != null)
                {
                    writer.Dispose();
                    writer = null;
                }
            }
            if (waveIn != null)
            {
                waveIn.Dispose();
                waveIn = null;
            }
            if (running == this)
            {
                running = null;
            }
        }

        private void RaiseError(string code, string error)
        {
            ErrorEventHandle handler = ErrorEvent;
            if (handler != null)
            {
                handler(new Exception(code), error);
            }
        }
    }
}
