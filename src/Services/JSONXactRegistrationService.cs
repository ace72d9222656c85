/*
 * Keeps the program's registration in one JSON file and, on construction, moves a license key
 * found in the registry into that file. Load reads the file, deserializes it into a
 * SarializableXactRegistration, converts it and hands the result to LoadModel. InsertModel and
 * UpdateModel both rewrite that same file in full, while DeleteModel throws. ActiveRegistration
 * exposes the last enabled model, or a shared empty registration when there is none. Read and
 * write failures show an error toast and are not rethrown.
 */
using Xact.Models;
using Xact.Services;
using System;
using System.IO;

namespace Xact.Services
{
	internal class JSONXactRegistrationService : XactService<XactRegistration>, IXactRegistrationService
	{
		private static readonly XactRegistration newRegistration = new();
		private static String LicenseFile = XactFiles.RootFile("xact.license.json");

		public XactRegistration ActiveRegistration
		{
			// The `^1` index picks the last enabled model, so with two loaded registrations the
			// one at index 1 wins; with none, the same static empty instance is returned on every
			// call.
			get => EnabledModels.Count > 0 ? EnabledModels[^1] : newRegistration;
		}

		// Some of the very old registration formats saved the license key in 
		// the registry using the key "Registration.LicenseKey".
		// Any further registration format will be saved in a file on disk.
		// These old values in the registry must be found and used as JSON values and discarded.
		private void CleanObsolete()
		{
			// The subkey is opened writable (true) so the values below can be deleted; a missing
			// subkey yields null and leaves nothing to clean.
			var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\LorviLio\Xact", true);
			if (key == null) return;
			if (key.GetValue("Registration.MachineID") != null) key.DeleteValue("Registration.MachineID");
			if (key.GetValue("Registration.SerialID") != null) key.DeleteValue("Registration.SerialID");
			if (key.GetValue("Registration.LicenseKey") is string licenseKey)
			{
				// The registry key is written to disk only when no license file exists yet, so an
				// existing file is not replaced; the registry value is deleted in both cases.
				if (!File.Exists(LicenseFile))
					InsertModel(new XactRegistration() { LicenseKey = licenseKey });
				key.DeleteValue("Registration.LicenseKey");
			}
		}

		public JSONXactRegistrationService() : base()
		{
			CleanObsolete();
		}

		protected override void DeleteModel(XactRegistration model)
		{
			// Registrations cannot be removed through this service; any delete request ends in
			// this exception.
			throw new Exception("Invalid operation");
		}

		protected override void InsertModel(XactRegistration model)
		{
			try
			{
				String jsonPayload = System.Text.Json.JsonSerializer.Serialize(new SarializableXactRegistration(model));
				using StreamWriter sw = new(LicenseFile);
				sw.Write(jsonPayload);
			}
			catch
			{
				XactToast.NewToast(XactToastType.ERROR, Properties.StaticText.StaticText.XactRegistrationServiceSaveFailure, false);
			}
		}

		protected override void Load()
		{
			// With no file, nothing is passed to LoadModel.
			if (!File.Exists(LicenseFile)) return;
			try
			{
				using StreamReader sr = new(LicenseFile);
				String jsonPayload = sr.ReadToEnd();
				SarializableXactRegistration sarializableXactRegistration = System.Text.Json.JsonSerializer.Deserialize<SarializableXactRegistration>(jsonPayload);
				LoadModel(sarializableXactRegistration.GenerateXactRegistration());
			}
			catch
			{
				XactToast.NewToast(XactToastType.ERROR, Properties.StaticText.StaticText.XactRegistrationServiceLoadFailure, false);
			}
		}

		protected override void UpdateModel(XactRegistration model)
		{
			// An update is the same full rewrite of the license file as an insert.
			InsertModel(model);
		}
	}
}
