/*
 * Exercises Common's string helpers and the speech review directly, with no fixture. It covers
 * encryption round trips in the index, flag and password/IV forms, wrong keys, the MD5 sign, regex
 * splitting of mixed Chinese and English, and the scoring of a synthesized recording. The Wav
 * helper writes a temporary WAV file and hands its path to ReviewManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QuaroDor;
using QuaroDor.ReviewInfo;
using Xunit;

namespace ValdaTor.Tests
{
    public class CommonTests
    {
        [Fact]
        public void EncryptedTextDecryptsBackInEachForm()
        {
            var text = "单词 word 释义";
            Assert.Equal(text, Common.DecryptString(0, Common.EncryptString(0, text)));
            Assert.Equal("http://127.0.0.1/a.zip", Common.EncryptString(0, "http://127.0.0.1/a.zip", true).DecryptString());
            Assert.Equal("13800138000", Common.DecryptString(0, Common.EncryptString(0, "13800138000"), false));
            Assert.Equal(text, "key".DecryptString("", "key".EncryptString("", text)));
            Assert.Equal(text, "pwd".DecryptString("iv", "pwd".EncryptString("iv", text, false, false), false, false));
            // Null plaintext gives an empty string, not an exception.
            Assert.Equal("", Common.EncryptString(0, null));
        }

        [Fact]
        public void WrongKeyDoesNotYieldText()
        {
            // Changing just the password or just the IV must not give the JSON back; any other
            // result passes.
            var secret = "pwd".EncryptString("iv", "{\"UserId\":1}");
            Assert.NotEqual("{\"UserId\":1}", "other".DecryptString("iv", secret));
            Assert.NotEqual("{\"UserId\":1}", "pwd".DecryptString("iv2", secret));
        }

        /// <summary>
        /// The expected value is the MD5 hex digest of abc, and ToLower makes the check independent
        /// of the helper's letter case.
        /// </summary>
        [Fact]
        public void RequestSignIsMd5HexDigest() =>
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".MD5EncryptString().ToLower());

        [Fact]
        public void SplitsMixedChineseEnglishSentence()
        {
            // The pattern's capturing group keeps each matched English word as its own part
            // between the Chinese pieces; the range à-ǜ also admits accented Latin letters.
            var parts = "我爱apple和banana。".SplitString("((?is)[a-zà-ǜ]+)").ToArray();
            Assert.Equal(new[] { "我爱", "apple", "和", "banana", "。" }, parts);
            Assert.Equal(new[] { false, true, false, true, false }, parts.Select(p => p.IsMatchString("(?is)[a-zà-ǜ]+")));
            Assert.Equal(new[] { false, false, false, false, true }, parts.Select(p => p.IsMarkSign()));
        }

        [Fact]
        public async Task ReviewScoresSpeechAboveSilence()
        {
            var engine = Common.CreateEngine();
            var speech = await ReviewManager.ReviewDataResult(ReviewType.Speaking, engine, "1", "Good morning!", Wav(true));
            var silence = await ReviewManager.ReviewDataResult(ReviewType.Speaking, engine, "1", "Good morning!", Wav(false));
            Assert.True(speech.ResultInfo.TotalScore >= 60);
            Assert.Equal(new[] { "Good", "morning" }, speech.ResultInfo.WordList.Select(w => w.Word));
            Assert.All(speech.ResultInfo.WordList, w => Assert.True(w.ScoreInfo.Overall > 0));
            Assert.Equal(0, silence.ResultInfo.TotalScore);
            // A zero engine handle gives null rather than a score.
            Assert.Null(await ReviewManager.ReviewDataResult(ReviewType.Speaking, IntPtr.Zero, "1", "Good morning!", Wav(true)));
        }

        // 16 kHz mono 16-bit: two 0.3 s voiced bursts with a 0.2 s pause between them, or silence
        static string Wav(bool voiced)
        {
            // 12800 samples is 0.8 s, and samples 4800–7999 (0.3–0.5 s) are zeroed for the pause.
            // The peak is 8000 × 1.5 = 12000, which fits a short. The int 0 in the ternary makes
            // this an int array, hence the cast when writing.
            var samples = Enumerable.Range(0, 12800).Select(i => !voiced || (i >= 4800 && i < 8000) ? 0
                : (short)(8000 * Math.Sin(2 * Math.PI * 180 * i / 16000) * (1 + 0.5 * Math.Sin(2 * Math.PI * 900 * i / 16000)))).ToArray();
            var path = Path.GetTempFileName();
            using var w = new BinaryWriter(File.Create(path));
            // Header sizes: the data is 12800 × 2 = 25600 bytes, so the RIFF size is 36 + 25600 =
            // 25636; the byte rate 32000 is 16000 samples × 2 bytes.
            w.Write("RIFF"u8); w.Write(36 + samples.Length * 2); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
            w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(samples.Length * 2);
            foreach (var s in samples) w.Write((short)s);
            // The using declaration flushes and closes the file as the method returns, before the
            // caller reads it.
            return path;
        }
    }
}
