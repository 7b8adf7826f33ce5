/*
 * Draws a line of text onto an existing bitmap and saves the result to a new file, with every
 * input taken from command-line flags. Main reads the flags into local values, then draws and
 * saves only if all six have been set. A separate static helper runs an external executable and
 * returns whatever it wrote to standard output. readCalValue calls that helper with one fixed
 * argument string.
 */
namespace ConsoleApplication1
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Text;

    class Program
    {
        static void Main(string[] args)
            {
                try {

                    // Zero and empty string mean "not given"; the check before drawing treats them
                    // as missing, so an x or y of 0 is rejected.
                    int pos_x = 0;
                    int pos_y = 0;
                    int size = 0;
                    string text = "";
                    string bitmapsrc = "";
                    string bitmapdst = "";

                    if (args.Length != 0)
                    {
                        for (int i = 0; i < args.Length; i++)
                        {

                            // Flag names are matched case-insensitively, so "-text" and "-TEXT"
                            // both match, while the following value is taken as typed.
                            string argUpper = args[i].ToUpper();
                            string value = args[i];
                            if (argUpper == "-TEXT")
                            {
                                value = args[i + 1];
                                text = value;
                            }
                            else if (argUpper == "-BITMAPDST")
                            {
                                value = args[i + 1];
                                bitmapdst = value;
                            }
                            else if (argUpper == "-FSIZE")
                            {
                                value = args[i + 1];
                                // int.Parse throws FormatException on non-numeric input, which the
                                // outer catch rethrows.
                                size = int.Parse(value);


                            }
                            else if (argUpper == "-X")
                            {
                                value = args[i + 1];
                                pos_x = int.Parse(value);


                            }
                            else if (argUpper == "-Y")
                            {
                                value = args[i + 1];
                                pos_y = int.Parse(value);

                            }
                            else if (argUpper == "-BITMAPSRC")
                            {

                                value = args[i + 1];
                                bitmapsrc = value;

                            }


                        }

                    }
                    else
                    {
                        // After the usage line, execution still reaches the check below, which
                        // then prints the missing-parameter message.
                        Console.WriteLine("example kdraw.exe -text \"hello\" -fsize 10 -x 100 -y 100 -bitmapsrc \"c:\\image.bmp\" -bitmapdst \"c:\\imagedst.bmp\"");
                    }
                    // x and y must be strictly positive, but size only has to be nonzero, so a
                    // negative size passes this check.
                    if ((pos_x > 0) && (pos_y > 0) && (size != 0) && (text != "") && (bitmapsrc != "") && (bitmapdst != ""))
                    {


                        using (Bitmap YourPicture = new Bitmap(bitmapsrc))
                        {
                           
                            using (Graphics YourGraphc = Graphics.FromImage(YourPicture))
                            {
                                // The int size converts to the float em-size, measured in points
                                // by default.
                                using (Font YourFont = new Font("Arial", size, FontStyle.Regular))
                                {
                                    YourGraphc.DrawString(text, YourFont, Brushes.Black, new Point(pos_x, pos_y));
                                }
                                // The copy is made after the font block has drawn on YourPicture,
                                // so the saved image includes the text.
                                using (Bitmap ImageSave = new Bitmap(YourPicture))
                                {
                                    ImageSave.Save(bitmapdst);
                                 
                                     }
                            }
                        }
                    }
                    else
                    {
                        Console.WriteLine("check the input command is missing paramters");
                    }
                }
                catch(Exception) {
                    // A bare throw rethrows with the original stack trace, so this catch changes
                    // nothing about the failure.
                    throw;
                    }
            }
        /// <summary>
        /// Runs the external tool with the given arguments and returns its standard output; any
        /// exception is swallowed and yields an empty string.
        /// </summary>
        public static string LvregCommandd(string arguments)
        {
            string output="";
            try
            {
               
            System.Text.StringBuilder outputBuilder = new System.Text.StringBuilder();
                ProcessStartInfo Prostart = new System.Diagnostics.ProcessStartInfo();
                Prostart.CreateNoWindow = true;
                Prostart.RedirectStandardOutput = true;
                Prostart.RedirectStandardInput = true;

                // Standard output can only be redirected when UseShellExecute is false.
                Prostart.UseShellExecute = false;

              
                Prostart.Arguments = arguments;
                // The environment variable overrides the default path only when it is set; ??
                // replaces null, not an empty value.
                Prostart.FileName = Environment.GetEnvironmentVariable("LVREG_PATH") ?? "C:\\Program Files\\Contoso\\Contoso\\Lvreg.exe";

                using (Process pro = new Process())
                {
                    pro.StartInfo = Prostart;

               
                    pro.EnableRaisingEvents = true;
                    pro.OutputDataReceived += new DataReceivedEventHandler
                                    (
                                   (sender, e) => { outputBuilder.Append(e.Data); }
                      );


                    pro.Start();
                    pro.BeginOutputReadLine();
                    // With asynchronous output reading, the parameterless WaitForExit also waits
                    // for the output stream to finish, so outputBuilder is complete before
                    // ToString.
                    pro.WaitForExit();
                    pro.CancelOutputRead();
                    output = outputBuilder.ToString();
                }

            }
            catch(Exception) { }
            return output;}
        /// <summary>
        /// An instance method wrapping the static helper, so it returns an empty string if the tool
        /// cannot be run.
        /// </summary>
        public  string readCalValue()
        { 
        return LvregCommandd("eeprom read 66");
        }
    }
    }
