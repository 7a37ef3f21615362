using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace ValsaTo.Core
{
	#pragma warning disable S1541 // Methods and properties should not be too complex
	public static class Trial
	{
		private const string PassPhrase = "<TRIAL_PASS_PHRASE>";
		private const int CountDays = 14;
		private const string KeyPath = @"SOFTWARE\\ValsaTo";
		private const string ValueName = "Data";

		public static bool IsTrial { get; private set; }
		public static bool IsExpired { get; private set; }
		/// <summary>
		/// Number of trial days left
		/// </summary>
		public static int AvailableCount { get; private set; }

		public static void SetTrialData()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath, true))
			{
				if (key != null)
				{
					key.SetValue(ValueName, EncryptString(DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture)));
				}
			}
		}

		public static void Check()
		{
			IsTrial = true;
			IsExpired = true;

			RegistryKey key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
				.OpenSubKey("Software").OpenSubKey("ValsaTo");
			RegistryKey key32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
				.OpenSubKey("Software").OpenSubKey("ValsaTo");
			if (key64 == null)
			{
				key64 = key32;
			}

			RegistryKey key = key64;

			using (key)
			{
				RegistryKey registryKey = key;
				if (registryKey != null)
				{
					object valueString = registryKey.GetValue(ValueName);
					if (valueString != null)
					{
						try
						{
							if (valueString.ToString().Equals("ValsaTo"))
							{
								SetTrialData();
								AvailableCount = CountDays;
								AvailableCount = AvailableCount < 0 ? 0 : AvailableCount;
								AvailableCount = AvailableCount > 14 ? 0 : AvailableCount;
								IsExpired = AvailableCount <= 0;
							}
							else
							{
								string value = DecryptString(valueString.ToString());
								DateTime time = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
								AvailableCount = (int)(14d - (DateTime.Now - time).TotalDays) + 1;
								AvailableCount = AvailableCount < 0 ? 0 : AvailableCount;
								AvailableCount = AvailableCount > 14 ? 0 : AvailableCount;
								IsExpired = AvailableCount <= 0;
							}
						}
						catch
						{
						}
					}
				}

				#pragma warning disable ERP025

				bool isTrial = false;
				try
				{
					isTrial = string.IsNullOrWhiteSpace(Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("FC").GetValue("NoTrial").ToString());
				}
				catch { }

				IsTrial = isTrial;

				try
				{
					License.Tag = Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("FC").GetValue("Tag").ToString();
				}
				catch { }

				#pragma warning restore ERP025
			}
		}

		/// <summary>
		/// Encrypt message
		/// </summary>
		/// <param name="message">Message to encrypt</param>
		/// <returns>Encrypted message</returns>
		private static string EncryptString(string message)
		{
			byte[] resultArray;
			var utf8EconcodingService = new UTF8Encoding();
			MD5CryptoServiceProvider cryptoProvider = new MD5CryptoServiceProvider();
			byte[] key = cryptoProvider.ComputeHash(utf8EconcodingService.GetBytes(PassPhrase));

			TripleDESCryptoServiceProvider tdesAlgorithm = new TripleDESCryptoServiceProvider
			{
				Key = key,
				Mode = CipherMode.ECB,
				Padding = PaddingMode.PKCS7
			};

			var dataToEncrypt = utf8EconcodingService.GetBytes(message);
			try
			{
				ICryptoTransform encryptor = tdesAlgorithm.CreateEncryptor();
				resultArray = encryptor.TransformFinalBlock(dataToEncrypt, 0, dataToEncrypt.Length);
			}
			finally
			{
				tdesAlgorithm.Clear();
				cryptoProvider.Clear();
			}
			return Convert.ToBase64String(resultArray);
		}

		/// <summary>
		/// DeCrypt message
		/// </summary>
		/// <param name="message">encrypted message</param>
		/// <returns>Message DeCrypted</returns>
		private static string DecryptString(string message)
		{
			byte[] resultArray;
			var utf8EconcodingService = new UTF8Encoding();
			MD5CryptoServiceProvider cryptoProvider = new MD5CryptoServiceProvider();
			byte[] key = cryptoProvider.ComputeHash(utf8EconcodingService.GetBytes(PassPhrase));

			TripleDESCryptoServiceProvider tdesAlgorithm = new TripleDESCryptoServiceProvider
			{
				Key = key,
				Mode = CipherMode.ECB,
				Padding = PaddingMode.PKCS7
			};

			var dataToDecrypt = Convert.FromBase64String(message);
			try
			{
				ICryptoTransform decryptor = tdesAlgorithm.CreateDecryptor();
				resultArray = decryptor.TransformFinalBlock(dataToDecrypt, 0, dataToDecrypt.Length);
			}
			finally
			{
				tdesAlgorithm.Clear();
				cryptoProvider.Clear();
			}
			return utf8EconcodingService.GetString(resultArray);
		}
	}
	#pragma warning restore S1541 // Methods and properties should not be too complex
}
