// Stand-in for the native speech-scoring engine (engine handle + WAV review returning the result JSON)
// that QuaroDor.Common.CreateEngine/StartReview call. It scores from the audio itself: voiced
// segments and voiced time of the recording against the words of the reference text.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace SpeechEngine
{
    public static class Engine
    {
        const int FrameMs = 20;
        const double VoicedRms = 0.02;      // frame RMS (full scale 1) counted as voice
        const double SecondsPerUnit = 0.3;  // expected voiced time per word / Han character
        static int created;

        public static IntPtr Create() => new IntPtr(Interlocked.Increment(ref created));

        /// <summary>Scores the WAV at wavPath against RequestInfo.RefText of the parameter JSON; writes the session id into buf.</summary>
        public static string Review(IntPtr engine, string parameterJson, byte[] buf, string wavPath)
        {
            if (engine == IntPtr.Zero || (long)engine > created)
                throw new ArgumentException("Unknown engine handle", nameof(engine));
            using var parameter = JsonDocument.Parse(parameterJson);
            var refText = parameter.RootElement.GetProperty("RequestInfo").GetProperty("RefText").GetString() ?? "";
            var session = Guid.NewGuid().ToString("N");
            Encoding.ASCII.GetBytes(session, 0, Math.Min(session.Length, buf.Length), buf, 0);

            var voiced = VoicedFrames(wavPath);
            var words = Regex.Matches(refText, @"\p{IsCJKUnifiedIdeographs}|[^\s\p{P}\p{S}\p{IsCJKUnifiedIdeographs}]+('[^\s\p{P}\p{S}\p{IsCJKUnifiedIdeographs}]+)?")
                .Select(m => m.Value).ToList();
            int first = Array.IndexOf(voiced, true), last = Array.LastIndexOf(voiced, true);
            double total = 0;
            var wordList = words.Select(w => new { Word = w, ScoreInfo = new { Overall = 0d } }).ToList();
            if (first >= 0)
            {
                // segments: voiced runs, joining gaps under 80 ms
                int segments = 0, gap = int.MaxValue;
                for (int i = first; i <= last; i++)
                {
                    if (voiced[i]) { if (gap >= 4) segments++; gap = 0; }
                    else gap++;
                }
                int units = Math.Max(words.Count, 1);
                double voicedSec = voiced.Count(v => v) * FrameMs / 1000d, expected = units * SecondsPerUnit;
                double countScore = (double)Math.Min(segments, units) / Math.Max(segments, units);
                double timeScore = Math.Min(voicedSec, expected) / Math.Max(voicedSec, expected);
                total = Math.Round(100 * (countScore + timeScore) / 2, 1);
                // each word takes an equal share of the spoken span; its score is the voiced share of it
                double span = last - first + 1d;
                wordList = words.Select((w, i) =>
                {
                    int from = first + (int)(span * i / words.Count), to = first + (int)(span * (i + 1) / words.Count);
                    double share = to > from ? voiced.Skip(from).Take(to - from).Count(v => v) / (double)(to - from) : 0;
                    return new { Word = w, ScoreInfo = new { Overall = Math.Round(100 * share * timeScore, 1) } };
                }).ToList();
            }
            return JsonSerializer.Serialize(new { ResultInfo = new { TotalScore = total, WordList = wordList } });
        }

        /// <summary>Reads a 16-bit PCM WAV and marks each 20 ms frame voiced when its RMS reaches VoicedRms.</summary>
        static bool[] VoicedFrames(string wavPath)
        {
            using var reader = new BinaryReader(File.OpenRead(wavPath));
            if (new string(reader.ReadChars(4)) != "RIFF") throw new InvalidDataException("Not a WAV file");
            reader.ReadBytes(8);
            int channels = 1, rate = 16000, bits = 16;
            while (true)
            {
                var id = new string(reader.ReadChars(4));
                int size = reader.ReadInt32();
                if (id == "fmt ")
                {
                    reader.ReadInt16();
                    channels = reader.ReadInt16();
                    rate = reader.ReadInt32();
                    reader.ReadBytes(6);
                    bits = reader.ReadInt16();
                    reader.ReadBytes(size - 16);
                }
                else if (id == "data")
                {
                    if (bits != 16) throw new NotSupportedException("Only 16-bit PCM is scored");
                    var data = reader.ReadBytes(size);
                    int frameSamples = rate * FrameMs / 1000 * channels, count = data.Length / 2;
                    return Enumerable.Range(0, count / frameSamples).Select(f =>
                    {
                        double sum = 0;
                        for (int i = f * frameSamples; i < (f + 1) * frameSamples; i++)
                        {
                            double s = BitConverter.ToInt16(data, i * 2) / 32768d;
                            sum += s * s;
                        }
                        return Math.Sqrt(sum / frameSamples) >= VoicedRms;
                    }).ToArray();
                }
                else reader.ReadBytes(size + (size & 1));
            }
        }
    }
}
