// Stands in for the ShaneControl library's MediaOperate (microphone recording, WAV to MP3), handed on to NAudio.
using System.IO;
using NAudio.MediaFoundation;
using NAudio.Wave;

namespace ShaneControl.Common
{
    public class MediaOperate
    {
        public static MediaOperate OperateInstance { get; } = new MediaOperate();

        private WaveInEvent waveIn;
        private WaveFileWriter writer;
        private string recordPath;
        private bool isToMp3;
        private volatile bool isStartRecord;
        private volatile bool isFinishRecord = true;

        public bool IsStartRecord => isStartRecord;

        public bool IsFinishRecord => isFinishRecord;

        public bool CheckIsExistsMicrophone() => WaveInEvent.DeviceCount > 0;

        /// <summary>Prepares a recording to path + ".wav"; with isToMp3 the stop also writes path + ".mp3".</summary>
        public void InitializeRecordAudio(string path, bool isToMp3)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            recordPath = path;
            this.isToMp3 = isToMp3;
            waveIn = new WaveInEvent { WaveFormat = new WaveFormat(16000, 16, 1) };
            writer = new WaveFileWriter(path + ".wav", waveIn.WaveFormat);
            waveIn.DataAvailable += (s, e) => writer.Write(e.Buffer, 0, e.BytesRecorded);
            waveIn.RecordingStopped += RecordingStopped;
        }

        public void StartRecordAudio()
        {
            isFinishRecord = false;
            isStartRecord = true;
            waveIn.StartRecording();
        }

        public void StopRecordAudio() => waveIn?.StopRecording();

        private void RecordingStopped(object sender, StoppedEventArgs e)
        {
            writer.Dispose();
            waveIn.Dispose();
            writer = null;
            waveIn = null;
            try
            {
                if (isToMp3)
                {
                    using (var mp3 = File.Create(recordPath + ".mp3"))
                        WavToMp3Stream(recordPath + ".wav", mp3);
                }
            }
            finally
            {
                isStartRecord = false;
                isFinishRecord = true;
            }
        }

        public void WavToMp3Stream(string wavPath, Stream output)
        {
            MediaFoundationApi.Startup();
            using (var reader = new WaveFileReader(wavPath))
                MediaFoundationEncoder.EncodeToMp3(reader, output);
        }
    }
}
