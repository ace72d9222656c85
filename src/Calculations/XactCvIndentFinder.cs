/*
 * Finds an indent in an image by running an external tool and reporting its coordinates.
 * FindIndent reads a configuration from a JSON file chosen by IndentType, writes the image to a
 * temp JPEG and starts the tool with the image path, a processor argument and the configuration's
 * parameters. Standard output lines are collected into XactcvOutput on the UI thread, while
 * standard error lines are only logged. When the process ends, Proc_Exited parses the first
 * collected line into eleven numbers and raises IndentFound. Each run clears the shared
 * XactcvOutput, so a new run must wait until IsIdle is true again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Xact.Calculations
{
	public class XactCvIndentFinder : DependencyObject
	{
		/// <summary>
		/// One named set of tool arguments; each string in Parameters becomes one argument, in list
		/// order.
		/// </summary>
		internal class Configuration
		{
			public string Name { get; set; }
			public List<string> Parameters { get; set; }
		}

		/// <summary>
		/// Root of the JSON file; property names must match its keys exactly, because the default
		/// JsonSerializer options are case-sensitive.
		/// </summary>
		internal class ConfigurationFile
		{
			public string DefaultConfiguration { get; set; }
			public List<Configuration> Configurations { get; set; }
		}

		private XactCvIndentType IndentType { get; set; }
		private XactDiag.Logger Logger { get; set; }


		public class IndentFoundArgs : EventArgs
		{
			public double CenterX { get; private set; }
			public double CenterY { get; private set; }
			public double X1 { get; private set; }
			public double Y1 { get; private set; }
			public double X2 { get; private set; }
			public double Y2 { get; private set; }
			public double X3 { get; private set; }
			public double Y3 { get; private set; }
			public double X4 { get; private set; }
			public double Y4 { get; private set; }
			public double SlopeRad { get; private set; }

			internal IndentFoundArgs(
				double CenterX,
				double CenterY,
				double X1,
				double Y1,
				double X2,
				double Y2,
				double X3,
				double Y3,
				double X4,
				double Y4,
				double SlopeRad)
			{
				this.CenterX = CenterX;
				this.CenterY = CenterY;
				this.X1 = X1;
				this.Y1 = Y1;
				this.X2 = X2;
				this.Y2 = Y2;
				this.X3 = X3;
				this.Y3 = Y3;
				this.X4 = X4;
				this.Y4 = Y4;
				this.SlopeRad = SlopeRad;
			}
		}

		/// <summary>
		/// Raised on the dispatcher thread, and only when the tool exits with code 0 and its first
		/// line has exactly eleven fields.
		/// </summary>
		public event EventHandler<IndentFoundArgs> IndentFound;


		/// <summary>
		/// This indicates whether calaculation is running or not.
		/// </summary>
		public static readonly DependencyProperty IsIdleProperty =
			DependencyProperty.Register("IsIdle", typeof(bool), typeof(XactCvIndentFinder), new PropertyMetadata(true));

		public bool IsIdle
		{
			get { return (bool)GetValue(IsIdleProperty); }
			set { SetValue(IsIdleProperty, value); }
		}

		/// <summary>
		/// Writes the image to a new temp file as JPEG, because the tool reads its input from a
		/// file path. FindIndent deletes it once the tool has exited.
		/// </summary>
		private string PrepareVisualFile(BitmapSource visual)
		{
			JpegBitmapEncoder encoder = new JpegBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(visual));
			// GetTempFileName already creates an empty file, so OpenOrCreate opens that file
			// rather than making another.
			var tempFilePath = System.IO.Path.GetTempFileName();
			using (FileStream fileStream = new FileStream(tempFilePath, FileMode.OpenOrCreate))
			{
				encoder.Save(fileStream);
				fileStream.Close();
				return tempFilePath;
			}
		}

		private Configuration GetConfig(XactCvIndentType indentType, string name)
		{
			// Only VICKERS and KNOOP have a file; any other type throws before anything is written
			// or started.
			var configurationFileName = indentType switch
			{
				XactCvIndentType.VICKERS => "xactcv-vickers.config.json",
				XactCvIndentType.KNOOP => "xactcv-knoop.config.json",
				_ => throw new NotImplementedException(),
			};

			var configurationPath = XactFiles.ConfigFile(configurationFileName);
			// The copy under ExternalDependencies is used only when no file exists yet, so an
			// existing configuration file is never overwritten.
			if (!File.Exists(configurationPath))
				File.Copy("ExternalDependencies\\" + configurationFileName, configurationPath);

			using var sr = new StreamReader(configurationPath);
			var configurationJson = sr.ReadToEnd();
			var configurationFile = JsonSerializer.Deserialize<ConfigurationFile>(configurationJson);

			// An empty name skips the lookup and takes the default; FindIndent always passes an
			// empty name.
			if (name.Length > 0)
			{
				// Names are compared exactly and case-sensitively; with duplicate names the first
				// entry wins.
				foreach (var c in configurationFile.Configurations)
					if (c.Name == name)
						return c;
				Logger.W(
					$"Configuration not found: ({name}). Falling back to the default: ({configurationFile.DefaultConfiguration})");
			}

			foreach (var c in configurationFile.Configurations)
				if (c.Name == configurationFile.DefaultConfiguration)
					return c;
			// Returning null makes FindIndent stop before any temp file is written or the tool is
			// started.
			Logger.E("Default configuration not found. (" + configurationFile.DefaultConfiguration + ")");
			return null;
		}

		/// <summary>
		/// Starts the tool and returns without waiting; the result is parsed on the UI thread once
		/// the process has exited and its output has been read to the end.
		/// </summary>
		public void FindIndent(BitmapSource visual)
		{
			// A null image does nothing: nothing is logged and IsIdle is left unchanged.
			if (visual == null)
				return;

			var configuration = GetConfig(IndentType, "");
			if (configuration == null) return;

			ProcessStartInfo start = new ProcessStartInfo();
			start.FileName = "ExternalDependencies\\xactcv.exe";
			start.CreateNoWindow = true;
			start.RedirectStandardError = true;
			start.RedirectStandardOutput = true;
			start.WindowStyle = ProcessWindowStyle.Hidden;
			var visualFile = PrepareVisualFile(visual);
			// ArgumentList quotes each entry as needed, so a temp path containing spaces stays a
			// single argument.
			start.ArgumentList.Add("--input-image=" + visualFile);
			start.ArgumentList.Add(
				IndentType switch
				{
					XactCvIndentType.VICKERS => "--processor=prl",
					XactCvIndentType.KNOOP => "--processor=prl",
					_ => throw new NotImplementedException(),
				});
			foreach (var s in configuration.Parameters)
				start.ArgumentList.Add(s);

			Process proc = new Process();
			// The handlers are attached before BeginOutputReadLine and BeginErrorReadLine, which
			// start delivering lines to them.
			proc.OutputDataReceived += Proc_OutputDataReceived;
			proc.ErrorDataReceived += Proc_ErrorDataReceived;
			proc.StartInfo = start;

			Logger.I("Starting detection...");
			// Set before the process starts, so listeners see the busy state before any output
			// arrives. Proc_Exited sets it back.
			IsIdle = false;
			// Collected output is cleared for each run; Proc_Exited parses it once the process and
			// its redirected output have finished.
			XactcvOutput = "";
			proc.Start();
			// Both streams are read asynchronously, so neither pipe can fill up and block the
			// tool.
			proc.BeginOutputReadLine();
			proc.BeginErrorReadLine();
			// The continuation runs on a pool thread. Dispose and the temp file deletion happen
			// only after Proc_Exited returns, and its Dispatcher.Invoke is synchronous, so
			// ExitCode can still be read while it runs.
			proc.WaitForExitAsync().ContinueWith(_ =>
			{
				Proc_Exited(proc, EventArgs.Empty);
				proc.Dispose();
				File.Delete(visualFile);
			});
		}

		private void Proc_Exited(object sender, EventArgs e)
		{
			// Without a running Application there is no dispatcher, so the result is dropped and
			// IsIdle stays false.
			if (Application.Current == null)
				return;

			// IsIdle, XactcvOutput and the IndentFound listeners are all handled on the dispatcher
			// thread, as the properties of a DependencyObject require.
			Application.Current.Dispatcher.Invoke(() =>
			{
				// Set first, so IsIdle returns to true on every path below, failures included.
				IsIdle = true;
				if ((sender as Process).ExitCode != 0)
				{
					Logger.E($"Detection failed. (ExitCode: {(sender as Process).ExitCode})");
					return;
				}
				else if (XactcvOutput.Length == 0)
				{
					Logger.I("Finished with no results.");
					return;
				}

				// Only the first line is used; because each collected line ends with a newline,
				// the last element of the split is empty.
				var lines = XactcvOutput.Split("\n");

				if (lines.Length < 1)
				{
					Logger.E("Unrecognised output: " + XactcvOutput);
					return;
				}
				// Fields are separated by single spaces and there must be exactly eleven.
				// double.Parse with InvariantCulture expects '.' as the decimal separator on any
				// locale and throws FormatException for a field that is not a number.
				var output = lines[0].Split(" ");
				if (output.Length != 11)
				{
					Logger.E("Unrecognised output: " + lines[0]);
					return;
				}

				Logger.I("Finished detection.");

				IndentFound?.Invoke(this, new IndentFoundArgs(
						CenterX: double.Parse(output[0], CultureInfo.InvariantCulture),
						CenterY: double.Parse(output[1], CultureInfo.InvariantCulture),
						X1: double.Parse(output[2], CultureInfo.InvariantCulture),
						Y1: double.Parse(output[3], CultureInfo.InvariantCulture),
						X2: double.Parse(output[4], CultureInfo.InvariantCulture),
						Y2: double.Parse(output[5], CultureInfo.InvariantCulture),
						X3: double.Parse(output[6], CultureInfo.InvariantCulture),
						Y3: double.Parse(output[7], CultureInfo.InvariantCulture),
						X4: double.Parse(output[8], CultureInfo.InvariantCulture),
						Y4: double.Parse(output[9], CultureInfo.InvariantCulture),
						SlopeRad: double.Parse(output[10], CultureInfo.InvariantCulture)
						));
			});
		}

		private void Proc_ErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			// Error output only goes to the trace log and never affects the result.
			if (e.Data != null && e.Data.Length > 0)
				if (Application.Current != null)
					Application.Current.Dispatcher.Invoke(() => Logger.T(e.Data));
		}

		public XactCvIndentFinder(XactCvIndentType IndentType)
		{
			this.IndentType = IndentType;
			Logger = XactDiag.CreateLogger($"XactCvIndentFinder({IndentType})");
		}

		/// <summary>
		/// Standard output of the current run, with one newline-terminated entry per non-empty
		/// line; it is read and written only on the dispatcher thread.
		/// </summary>
		private string XactcvOutput;

		private void Proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			// Empty lines are skipped, and so is the null that marks the end of the stream.
			if (e.Data != null && e.Data.Length > 0)
				if (Application.Current != null)
				{
					Application.Current.Dispatcher.Invoke(() =>
					{
						Logger.D(e.Data);
						XactcvOutput += e.Data + "\n";
					});
				}
		}

	}
}
