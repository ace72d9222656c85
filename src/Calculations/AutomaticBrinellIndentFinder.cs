/*
 * Runs an external Python script to find a Brinell indent in a camera image and reports the circle
 * it finds as an event. FindIndent writes the image to a temporary JPEG and makes sure a writable
 * config copy exists. It then starts the script with the indentor diameter and load as
 * culture-neutral arguments. Each non-empty stdout line is appended on the UI thread to a shared
 * buffer. When the process exits, the buffer is parsed and IndentFound is raised with the first
 * three numbers. IsIdle is false from the start of a run until its exit has been handled.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Diagnostics;

using Xact.Models;

namespace Xact.Calculations
{
    public class AutomaticBrinellIndentFinder : DependencyObject
    {
        /// <summary>
        /// Name of both the shipped default under ExternalDependencies and the per-user copy that
        /// PrepareConfigFile creates from it.
        /// </summary>
        const string CONFIG_FILE_NAME = "brinellcalc.config.json";

        public bool IsIdle
        {
            get { return (bool)GetValue(IsIdleProperty); }
            set { SetValue(IsIdleProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so a finder that has never run reports itself idle.
        /// </summary>
        public static readonly DependencyProperty IsIdleProperty = DependencyProperty.Register("IsIdle", typeof(bool), typeof(AutomaticBrinellIndentFinder), new PropertyMetadata(true));

        public event EventHandler<IndentFoundArgs>? IndentFound;

        /// <summary>
        /// Carries the first three numbers of the script's output, parsed with the invariant
        /// culture; the constructor is internal, so only this assembly builds them.
        /// </summary>
        public class IndentFoundArgs : EventArgs
        {
            public double X { get; private set; }
            public double Y { get; private set; }
            public double R { get; private set; }

            internal IndentFoundArgs(double x, double y, double r)
            {
                X = x;
                Y = y;
                R = r;
            }
        }

        /// <summary>
        /// Holds all non-empty stdout lines of the current run, joined with no separator between
        /// lines. It is reset to empty just before each process starts and is written only on the
        /// UI thread.
        /// </summary>
        string BrinellcalcOutput;

        /// <summary>
        /// Encodes the image as JPEG into a fresh temporary file and returns its path.
        /// GetTempFileName has already created the empty file, which is why the stream opens with
        /// OpenOrCreate.
        /// </summary>
        private string PrepareVisualFile(BitmapSource visual)
        {
            JpegBitmapEncoder image = new JpegBitmapEncoder();
            image.Frames.Add(BitmapFrame.Create(visual));

            // FindIndent deletes the temporary file once the script has exited.
            string tempFile = System.IO.Path.GetTempFileName();
            using (FileStream writer = new FileStream(tempFile, FileMode.OpenOrCreate))
            {
                image.Save(writer);
                writer.Close();
                return tempFile;
            }
        }

        /// <summary>
        /// Returns the writable config path. The shipped default is copied there only when no copy
        /// exists yet, so an existing copy is never overwritten.
        /// </summary>
        private string PrepareConfigFile()
        {
            string writable = XactFiles.ConfigFile(CONFIG_FILE_NAME);
            // Hmm... Currently this just throws an exception if it fails.

            if (!File.Exists(writable))
                File.Copy($"ExternalDependencies\\{CONFIG_FILE_NAME}", writable);   // paths are relative to the binary folder... Seems like they always are. Odd.

            return writable;
        }

        private static XactDiag.Logger Logger = XactDiag.CreateLogger("AutomaticBrinellIndentFinder");

        /// <summary>
        /// Starts one detection run and returns without waiting; results arrive later through
        /// IndentFound. With a null image or test method nothing starts, and IsIdle keeps its
        /// value.
        /// </summary>
        public void FindIndent(BitmapSource? visual, BrinellTestMethod? testMethod)
        {
            if (visual == null || testMethod == null)
            {
                // keep value if it failed
                return;
            }

            // FormattableString defers formatting until ToString is given a culture below, so the
            // decimal mark is always a dot: a 2.5 diameter becomes "2.5", never "2,5". The #
            // pattern also renders zero as an empty string.
            FormattableString indentorStr = $"{testMethod.Indentor.Diameter:#.##}";
            FormattableString loadStr = $"{testMethod.Load.Load:#.###}";  // force no group symbol

            ProcessStartInfo procInfo = new ProcessStartInfo();
            procInfo.FileName = "python";
            procInfo.CreateNoWindow = true;
            procInfo.RedirectStandardError = true;
            procInfo.RedirectStandardOutput = true;
            procInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // The script path is relative, so it resolves against the process working directory.
            procInfo.ArgumentList.Add($"ExternalDependencies\\brinellcalc.py");
            procInfo.ArgumentList.Add($"--config-file");
            procInfo.ArgumentList.Add(PrepareConfigFile());
            procInfo.ArgumentList.Add($"--input-file");
            string visualFile = PrepareVisualFile(visual);
            procInfo.ArgumentList.Add(visualFile);   //  Need to save it as a temporary jpeg file first
            procInfo.ArgumentList.Add($"--indentor");
            procInfo.ArgumentList.Add(indentorStr.ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US")));
            procInfo.ArgumentList.Add($"--load");
            procInfo.ArgumentList.Add(loadStr.ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US")));      // if listed options overlap with those in the config file, these take precedence

            Process bcproc = new Process();
            bcproc.OutputDataReceived += Bcproc_OutputDataReceived;
            bcproc.ErrorDataReceived += Bcproc_ErrorDataReceived;
            bcproc.StartInfo = procInfo;

            Logger.I("Starting detection...");

            // IsIdle is cleared before Start, so a binding sees the run as busy from the moment
            // the process exists.
            IsIdle = false;
            // Cleared before Start so that output from an earlier run cannot mix into this one.
            BrinellcalcOutput = "";
            bcproc.Start();

            // Asynchronous reading can only begin after Start; without these calls the data
            // handlers never fire.
            bcproc.BeginOutputReadLine();
            bcproc.BeginErrorReadLine();

            // This wait is not awaited. It ends once the process has exited and its output has been
            // read to the end, so Bcproc_Exited parses the whole output.
            bcproc.WaitForExitAsync().ContinueWith(_ =>
            {
                // Runs on a thread-pool thread, and Bcproc_Exited marshals to the UI thread
                // itself. Dispatcher.Invoke blocks until that handler has read the exit code, so
                // the process is disposed only afterwards.
                Bcproc_Exited(bcproc, EventArgs.Empty);
                bcproc.Dispose();
                File.Delete(visualFile);
            });
        }

        /// <summary>
        /// Handles the end of a run on the UI thread. A non-zero exit code only logs an error, so
        /// the last reported indent stays in place. Empty output means nothing was found. Otherwise
        /// the output must split into exactly five space-separated tokens. If no Application
        /// exists, nothing here runs, including the IsIdle reset.
        /// </summary>
        private void Bcproc_Exited(object? sender, EventArgs e)
        {
            // Sometimes exits can occur on non-UI threads: https://learn.microsoft.com/en-us/dotnet/api/system.diagnostics.process.exited
            if (null == Application.Current) return;
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsIdle = true;
                if ((sender as Process).ExitCode != 0)
                {
                    // Should we remove the result? I don't think so.
                    Logger.E($"Detection failed. (ExitCode: {(sender as Process).ExitCode})");
                }
                else
                {
                    if (BrinellcalcOutput.Length == 0)
                    {
                        Logger.I("Finished with no results."); // This actually means that nothing was found, so it's practically OK.
                    }
                    else
                    {
                        // Only the first three tokens are parsed; the last two are counted but not
                        // used. Lines were joined without a space, so two output lines merge at
                        // the seam: "1 2" and "3 4 5" become the four tokens 1, 23, 4 and 5.
                        string[] result = BrinellcalcOutput.Split(" ");

                        if (result.Length != 5)
                        {
                            Logger.E("Unrecognised output: " + BrinellcalcOutput);
                        }
                        else
                        {
                            Logger.I("Finished detection.");
                            IndentFound?.Invoke(this, new IndentFoundArgs(
                                double.Parse(result[0], System.Globalization.CultureInfo.InvariantCulture),
                                double.Parse(result[1], System.Globalization.CultureInfo.InvariantCulture),
                                double.Parse(result[2], System.Globalization.CultureInfo.InvariantCulture)));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Forwards each non-empty stderr line to the trace log on the UI thread; a null Data marks
        /// the end of the stream.
        /// </summary>
        private void Bcproc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data == null) return;
            if (e.Data.Length > 0)
            {
                if (null == Application.Current) return;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Logger.T(e.Data);
                });
            }
        }

        /// <summary>
        /// Appends each non-empty stdout line to BrinellcalcOutput on the UI thread. Invoke blocks
        /// until the append is done, so lines are added in the order they arrive.
        /// </summary>
        private void Bcproc_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data == null) return;
            if (e.Data.Length > 0)
            {
                if (null == Application.Current) return;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Logger.D(e.Data);
                    BrinellcalcOutput += e.Data;
                });
            }
        }

    }
}
