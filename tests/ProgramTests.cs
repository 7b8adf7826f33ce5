/*
 * Tests kdraw.exe end to end by running it inside the test AppDomain with console output captured,
 * and tests Program's Lvreg helpers against the Lvreg.exe beside the tests. Each test makes its
 * own white bitmap in a fresh temp folder, so outputs never collide. Tests that set LVREG_PATH
 * clear it in finally, because the process environment is shared by every test.
 */
namespace ConsoleApplication1
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using Xunit;

    public class ProgramTests
    {
        static string Run(params string[] args)
        {
            // Console.Out is process-wide, so the original writer is kept and put back even if the
            // program throws.
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "kdraw.exe"), args);
            }
            finally
            {
                Console.SetOut(original);
            }
            // Trim drops the trailing newline, so single-message output can be compared exactly.
            return output.ToString().Trim();
        }

        static string WhiteBitmap()
        {
            // A new GUID folder per call keeps in.bmp and out.png from clashing between tests.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string src = Path.Combine(dir, "in.bmp");
            using (Bitmap white = new Bitmap(300, 150))
            {
                using (Graphics g = Graphics.FromImage(white))
                {
                    g.Clear(Color.White);
                }
                white.Save(src, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            return src;
        }

        [Fact]
        public void DrawsTheTextAtXYOntoACopy()
        {
            string src = WhiteBitmap();
            string dst = Path.Combine(Path.GetDirectoryName(src), "out.png");
            byte[] before = File.ReadAllBytes(src);

            // The text flag is upper case here and lower case in the other tests, so both
            // spellings are used.
            Run("-TEXT", "Hello", "-fsize", "20", "-x", "50", "-y", "60", "-bitmapsrc", src, "-bitmapdst", dst);

            // The source must be unchanged byte for byte, so drawing has to go to a copy.
            Assert.Equal(before, File.ReadAllBytes(src));
            using (Bitmap drawn = new Bitmap(dst))
            {
                int nearText = 0, farFromText = 0;
                for (int x = 0; x < drawn.Width; x++)
                {
                    for (int y = 0; y < drawn.Height; y++)
                    {
                        // Pixels with brightness of 0.5 or more count as background.
                        if (drawn.GetPixel(x, y).GetBrightness() >= 0.5f)
                        {
                            continue;
                        }
                        // Dark pixels are expected only in the 150 by 50 box whose top-left corner
                        // is at x 50, y 60.
                        if (x >= 50 && x < 200 && y >= 60 && y < 110)
                        {
                            nearText++;
                        }
                        else
                        {
                            farFromText++;
                        }
                    }
                }
                Assert.True(nearText > 20);
                Assert.Equal(0, farFromText);
            }
        }

        /// <summary>
        /// An x of 0 is expected to count as missing, just as a removed -fsize and its value do.
        /// </summary>
        [Theory]
        [InlineData("-x", "0")]
        [InlineData("-fsize", null)]
        public void WritesNothingWithoutAllValues(string flag, string value)
        {
            string src = WhiteBitmap();
            string dst = Path.Combine(Path.GetDirectoryName(src), "out.png");
            List<string> args = new List<string> { "-text", "Hello", "-fsize", "20", "-x", "50", "-y", "60", "-bitmapsrc", src, "-bitmapdst", dst };
            if (value == null)
            {
                // RemoveRange(index, 2) drops the flag together with the value after it.
                args.RemoveRange(args.IndexOf(flag), 2);
            }
            else
            {
                args[args.IndexOf(flag) + 1] = value;
            }

            string output = Run(args.ToArray());

            Assert.Equal("check the input command is missing paramters", output);
            Assert.False(File.Exists(dst));
        }

        [Fact]
        public void PrintsTheExampleWithoutArguments()
        {
            string[] lines = Run().Split('\n');

            Assert.StartsWith("example kdraw.exe -text \"hello\"", lines[0]);
            // Trim strips a '\r' left by splitting Windows line endings on '\n'.
            Assert.Equal("check the input command is missing paramters", lines[1].Trim());
        }

        [Fact]
        public void ReadCalValueReturnsByte66OfTheEeprom()
        {
            byte[] eeprom = new byte[128];
            for (int i = 0; i < eeprom.Length; i++)
            {
                // Byte i holds i*3, so byte 66 holds 198, which still fits in a byte.
                eeprom[i] = (byte)(i * 3);
            }
            // Lvreg.exe reads eeprom.bin from its own base directory, which is this same folder.
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eeprom.bin"), eeprom);
            Environment.SetEnvironmentVariable("LVREG_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lvreg.exe"));
            try
            {
                Assert.Equal("198", new Program().readCalValue());
            }
            finally
            {
                // Setting the variable to null removes it from the process.
                Environment.SetEnvironmentVariable("LVREG_PATH", null);
            }
        }

        [Fact]
        public void LvregCommanddReturnsEmptyWhenTheToolIsMissing()
        {
            // The path sits in a folder that does not exist, and an empty string is expected
            // rather than an exception.
            Environment.SetEnvironmentVariable("LVREG_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "missing", "Lvreg.exe"));
            try
            {
                Assert.Equal("", Program.LvregCommandd("eeprom read 66"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LVREG_PATH", null);
            }
        }
    }
}
