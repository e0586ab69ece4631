// Stand-in for the online speech-scoring service (POST /eval/mp3): scores the uploaded MP3/WAV against the
// reference text from the audio itself (voiced time per word against the time the text needs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLayer;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    internal static class Scoring
    {
        public static JObject Score(byte[] audio, string text, bool chinese)
        {
            // Chinese is scored per character, punctuation included (the client colours the list by position).
            var words = chinese ? text.Where(c => !char.IsWhiteSpace(c)).Select(c => c.ToString()).ToArray()
                : text.Split(new[] { ' ', ',', '.', '!', '?', ';', ':', '"' }, StringSplitOptions.RemoveEmptyEntries);
            var (samples, rate) = Decode(audio ?? Array.Empty<byte>());
            // 20 ms frames; a frame is voiced when its RMS is over a fixed floor.
            var frame = Math.Max(1, rate / 50);
            var voiced = Enumerable.Range(0, samples.Length / frame)
                .Select(i => Math.Sqrt(samples.Skip(i * frame).Take(frame).Average(s => s * s)) > 0.02).ToArray();
            var first = Array.IndexOf(voiced, true);
            var last = Array.LastIndexOf(voiced, true);
            var wordScores = new double[words.Length];
            if (first >= 0 && words.Length > 0)
            {
                // Each word gets an even share of the spoken span; its score is the voiced part of that share.
                var span = (last - first + 1) / (double)words.Length;
                for (var w = 0; w < words.Length; w++)
                {
                    var part = voiced.Skip(first + (int)(w * span)).Take(Math.Max(1, (int)span)).ToArray();
                    wordScores[w] = Math.Round(100.0 * part.Count(x => x) / part.Length);
                }
            }
            var spoken = voiced.Count(x => x) * 0.02;
            var needed = words.Length * (chinese ? 0.25 : 0.35);
            var fluency = spoken <= 0 || needed <= 0 ? 0 : Math.Round(100 * Math.Min(spoken, needed) / Math.Max(spoken, needed));
            var integrity = words.Length == 0 ? 0 : Math.Round(100.0 * wordScores.Count(s => s >= 30) / words.Length);
            var pronunciation = words.Length == 0 ? 0 : Math.Round(wordScores.Average());
            var total = Math.Round(0.5 * pronunciation + 0.25 * fluency + 0.25 * integrity, 1);
            var sentence = new JObject
            {
                ["Pronunciation"] = pronunciation, ["Fluency"] = fluency, ["Integrity"] = integrity,
                ["WordList"] = new JArray(words.Select((w, i) => new JObject { ["Text"] = w, ["Score"] = wordScores[i] })),
            };
            return new JObject { ["ResultInfo"] = new JObject { ["Score"] = total, ["SentenceList"] = new JArray(sentence) } };
        }

        // Mono samples in -1..1 from a 16-bit PCM WAV or an MP3.
        private static (float[] Samples, int Rate) Decode(byte[] audio)
        {
            if (audio.Length > 44 && audio[0] == 'R' && audio[1] == 'I' && audio[2] == 'F' && audio[3] == 'F')
            {
                int channels = BitConverter.ToInt16(audio, 22), rate = BitConverter.ToInt32(audio, 24);
                var pos = 12;
                while (pos + 8 <= audio.Length && !(audio[pos] == 'd' && audio[pos + 1] == 'a' && audio[pos + 2] == 't' && audio[pos + 3] == 'a'))
                    pos += 8 + BitConverter.ToInt32(audio, pos + 4);
                var count = (Math.Min(audio.Length, pos + 8 + BitConverter.ToInt32(audio, pos + 4)) - pos - 8) / 2 / channels;
                return (Enumerable.Range(0, Math.Max(0, count)).Select(i => BitConverter.ToInt16(audio, pos + 8 + i * 2 * channels) / 32768f).ToArray(), rate);
            }
            if (audio.Length == 0)
                return (Array.Empty<float>(), 16000);
            var mp3 = new MpegFile(new MemoryStream(audio));
            var all = new List<float>();
            var buffer = new float[4096];
            int read;
            while ((read = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0)
                all.AddRange(buffer.Take(read));
            return (all.Where((s, i) => i % mp3.Channels == 0).ToArray(), mp3.SampleRate);
        }
    }
}
