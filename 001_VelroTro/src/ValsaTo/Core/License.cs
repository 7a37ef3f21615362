/*
 * Activates the application against a web server, keeps the result on disk and re-verifies it at
 * startup. Each activation record carries an activation key, which is an HMAC of license key,
 * installation ID and expiry date. It also carries a signature, which is an HMAC of expiry date
 * and that activation key, each made with its own secret. A record is accepted only when both
 * values can be recomputed on this machine, and either the expiry is still ahead or the running
 * executable was signed before it. CheckLicenseKeyFromUsersInput and
 * CheckActivationInformationFromHDD set the shared static IsActivated and
 * CurrentActivationInformation, which Deactivate later reads to release the license on the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Permissions;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using ValsaTo.Core.Properties;
using Microsoft.Win32;

namespace ValsaTo.Core
{
  public static class License
  {
    /// <summary>
    /// Serializable record of what the server returned, plus the license key and email the user
    /// entered. Serializer persists it as the license file.
    /// </summary>
    [Serializable]
    public class ActivationInformation
    {
      public string ActivationKey { get; set; }
      public string Signature { get; set; }
      /// <summary>
      /// The expiry stays as text because it is hashed into both HMACs exactly as written. ExpDate
      /// parses it only for date comparisons.
      /// </summary>
      public string ExperationDate { get; set; }
      public string LicenseKey { get; set; }
      public string Email { get; set; }

      /// <summary>
      /// Version of the executing assembly, captured once per instance for IsId2.
      /// </summary>
      private readonly System.Version _version = Assembly.GetExecutingAssembly().GetName().Version;

      public bool IsId2
      {
        get { return _version != null && _version.Major >= 4 && _version.Minor >= 5 && _version.Build >= 0 && _version.Revision >= 5; }
      }

      public DateTime ExpDate
      {
        get
        {
          DateTime expDate;
          // A failed parse leaves DateTime.MinValue, so a missing or unreadable date behaves as an
          // expiry already in the past.
          DateTime.TryParse(ExperationDate, out expDate);
          return expDate;
        }
      }
    }

    /// <summary>
    /// Both paths are read, the common-folder copy first. SaveActivationInformation writes only
    /// LicensePath2.
    /// </summary>
    private static readonly string LicensePath1 = Helper.ApplicationFolderPath + @"\license.txt";
    private static readonly string LicensePath2 = Helper.CommonApplicationFolderPath + @"\license.txt";

    /// <summary>
    /// Secrets for the three HMACs. SignKey signs outgoing requests, ActivateKey produces the
    /// activation key and CheckKey produces the signature.
    /// </summary>
    private const string SignKey = "SIGN_KEY_PLACEHOLDER";
    private const string CheckKey = "CHECK_KEY_PLACEHOLDER";
    private const string ActivateKey = "ACTIVATE_KEY_PLACEHOLDER";

    public static string UrlToRegister
    {
      get
      {
        // Tag is appended without URL encoding.
        string url = @"http://product-site.example/register";
        if (!string.IsNullOrEmpty(Tag))
          url += "?tag=" + Tag;

        return url;
      }
    }

    public const string UrlToValsaToSite = "http://product-site.example";
    public const string UrlToBuyLicense = "http://product-site.example/upgrade.php";

    /// <summary>
    /// Set by both activation checks and cleared by a successful Deactivate, which refuses to run
    /// while it is false.
    /// </summary>
    public static bool IsActivated { get; set; }

    public static ActivationInformation CurrentActivationInformation = new ActivationInformation();

    /// <summary>
    /// Registry subkey name and settings name used by the ProductID read and write helpers.
    /// </summary>
    private static string nameApp_ = "ValsaTo";
    private static string key_ = "ProductID";

    public static string Tag { get; set; }

    /// <summary>
    /// Returns whether activation succeeded, together with a message for the user that is empty on
    /// full success.
    /// </summary>
    public static Tuple<bool, string> CheckLicenseKeyFromUsersInput(string licenseKey, string email)
    {
      bool isActivated = false;

      string installationID = GetInstallatiodId2();
      // When both endpoints fail the response is null. The parsed record is then empty, its null
      // ActivationKey cannot equal the computed HMAC, and the result is (false, "").
      string responseString = MakePostRequest(licenseKey, installationID, email);
      
      string error = ParseActivationError(responseString);
      ActivationInformation activationInformation = ParseActivationInformation(responseString);

      // Recomputing with this machine's installation ID means a reply issued for another
      // installation, or one altered on the way, fails the comparison below.
      string activationCodeCheck = GetActivationCode(licenseKey, installationID, activationInformation.ExperationDate);
      string signCheck = GetActivationSignature(activationInformation.ExperationDate, activationCodeCheck);
      
      // If either value differs, error keeps whatever the server sent after ERR=.
      if (activationCodeCheck == activationInformation.ActivationKey && signCheck == activationInformation.Signature)
      {
        if (DateTime.Now < activationInformation.ExpDate)//current date-time if before the expiration date
        {
          isActivated = true;
          error = String.Empty;
          activationInformation.Email = email;
          activationInformation.LicenseKey = licenseKey;
          SaveActivationInformation(activationInformation);
        }
        else if (GetSignDate() < activationInformation.ExpDate)//if sign is before the expiration date - this is old version
        {
          isActivated = true;
          error = "This license key has expired and is only valid for activating the current version.";
          activationInformation.Email = email;
          activationInformation.LicenseKey = licenseKey;
          SaveActivationInformation(activationInformation);
        }
        else//current date-time and the sign is after the expiration date
        {
          // This path is not activated, yet CurrentActivationInformation below is still replaced
          // by the parsed reply.
          error = "This license key has expired and is only valid for activating the current version.";
        }
      }

      // Both shared statics are overwritten on every path, including failures.
      CurrentActivationInformation = activationInformation;
      IsActivated = isActivated;
      return new Tuple<bool, string>(isActivated, error);
    }

    /// <summary>
    /// Tries the stored license files first, then .txt files beside the executable, then the
    /// clipboard. The first source that verifies wins.
    /// </summary>
    public static void CheckActivationInformationFromHDD()
    {
      bool activationInformationIsVerified = false;

      ActivationInformation activationInformation = null;
      foreach (var file in new [] {LicensePath2, LicensePath1})
      {
        // A null result simply fails the check and the loop moves on to the next file.
        activationInformation = Serializer.DeSerializeObject(file);
        activationInformationIsVerified = CheckActivationInformation(activationInformation);
        if (activationInformationIsVerified)
          break;
      }

      if (!activationInformationIsVerified)
      {
        // A text file that verifies is saved to LicensePath2, so the next startup finds it in the
        // first place looked.
        var result = CheckActivationInformationFromFile();
        if (result.Item2)
        {
          activationInformation = result.Item1;
          activationInformationIsVerified = true;
          SaveActivationInformation(activationInformation);
        }
      }

      if (!activationInformationIsVerified)
      {
        // The clipboard reader never returns null; with nothing usable it returns an empty record,
        // which fails the check.
        activationInformation = CheckActivationInformationFromClipboard();
        activationInformationIsVerified = CheckActivationInformation(activationInformation);
        if (activationInformationIsVerified)
          SaveActivationInformation(activationInformation);
      }
      
      // When every source fails, this is the clipboard attempt's record.
      CurrentActivationInformation = activationInformation;
      IsActivated = activationInformationIsVerified;

      // Trial.Check runs only after IsActivated has been settled.
      Trial.Check();
    }

    /// <summary>
    /// The registry value wins; the settings store is consulted only when it is null or empty.
    /// </summary>
    private static string ReadProductID()
    {
      string productID = ReadProductIDFromRegestry();
      if (!String.IsNullOrEmpty(productID))
        return productID;
      return ReadProductIDFromSettings();
    }

    private static string ReadProductIDFromRegestry()
    {
      RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\" + nameApp_);
      if (rk != null) return rk.GetValue(key_).ToString();
      return null;
    }

    private static string ReadProductIDFromSettings()
    {
      // Reload drops the in-memory values so the last saved one is read. A setting that does not
      // exist raises SettingsPropertyNotFoundException, which is mapped to null.
      Properties.Settings.Default.Reload();
      try
      {
        var value = Properties.Settings.Default[key_];
        if (value != null)
          return value.ToString();
      }
      catch (SettingsPropertyNotFoundException)
      {
        return null;
      }

      return null;
    }

    /// <summary>
    /// Writes the same ID to both stores, so either one alone can supply it to ReadProductID.
    /// </summary>
    private static void WriteProductID(string productID)
    {
      WriteProductID2Regester(productID);
      WriteProductID2Settings(productID);
    }

    private static void WriteProductID2Regester(string productID)
    {
      // CreateSubKey opens the subkey, creating it when absent.
      RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\" + nameApp_);
      if (rk != null) rk.SetValue(key_, productID);
    }

    private static void WriteProductID2Settings(string productID)
    {
      Properties.Settings.Default[key_] = productID;
      Properties.Settings.Default.Save();
    }

    /// <summary>
    /// Ties a stored record to this machine: a record copied from another installation yields a
    /// different activation code.
    /// </summary>
    private static bool CheckActivationInformation(ActivationInformation activationInformation)
    {
      if (activationInformation == null)
        return false;

      string installationID = GetInstallatiodId2();

      string activationCodeCheck = GetActivationCode(activationInformation.LicenseKey, installationID, activationInformation.ExperationDate);
      string signCheck = GetActivationSignature(activationInformation.ExperationDate, activationCodeCheck);
      // The activation key must match first. The date rule must then hold, and the signature is
      // compared last.
      if (activationCodeCheck == activationInformation.ActivationKey)
      {
        // Accepted when the expiry is still ahead, or when the executable's signing time precedes
        // the expiry.
        if (DateTime.Now < activationInformation.ExpDate || GetSignDate() < activationInformation.ExpDate)//current date-time if before the experation date
        {
          return (signCheck == activationInformation.Signature);
        }
      }
      return false;
    }

    private static Tuple<ActivationInformation, bool> CheckActivationInformationFromFile()
    {
      try
      {
        // Any exception during the scan, such as an unreadable file, is logged and ends the whole
        // scan with (empty record, false).
        foreach (var filePath in Directory.GetFiles(Path.GetDirectoryName(Application.ExecutablePath)))
        {
          if (!filePath.EndsWith(".txt")) continue;
          var lines = File.ReadAllLines(filePath);
          // Expected format is exactly two lines, "[XXX-XXX-XXX]" and "YYYY-MM-DD=" followed by 40
          // lowercase hex chars.
          if (lines.Length != 2) continue;

          var regex1 = new Regex(@"\[[A-Z0-9]{3}\-[A-Z0-9]{3}\-[A-Z0-9]{3}\]");
          if(!regex1.IsMatch(lines[0]))
            continue;

          // Drops the first and last char, so "[AB1-CD2-EF3]" becomes "AB1-CD2-EF3".
          string licenseKey = lines[0].Substring(1, lines[0].Length - 2);

          var regexp2 = new Regex("[0-9]{4}\\-[0-9]{2}\\-[0-9]{2}\\=[0-9a-z]{40}");
          if (!regexp2.IsMatch(lines[1]))
            continue;

          // Splits at the first '=', which separates the date from the activation key.
          int index = lines[1].IndexOf("=", StringComparison.CurrentCulture);
          string experationDate = lines[1].Substring(0, index);
          string activationKey = lines[1].Substring(index + 1, lines[1].Length - index - 1);

          // The signature is computed here rather than read from the file, so its later comparison
          // always matches. Acceptance rests on the activation key and the date.
          var activationInformation = new ActivationInformation
          {
            ActivationKey = activationKey,
            ExperationDate = experationDate,
            LicenseKey = licenseKey,
            Signature = GetActivationSignature(experationDate, activationKey)
          };

          if (CheckActivationInformation(activationInformation))
            return new Tuple<ActivationInformation, bool>(activationInformation, true);
        }
      }
      catch (Exception ex)
      {
        Helper.Log.Error(ex);
      }

      return new Tuple<ActivationInformation, bool>(new ActivationInformation(), false);
    }

    private static ActivationInformation CheckActivationInformationFromClipboard()
    {
      try
      {
        string clipboardText = Clipboard.GetText();
        if(!String.IsNullOrEmpty(clipboardText))
        {
          // Newlines are removed so that fields copied onto separate lines still form one matching
          // string.
          clipboardText = clipboardText.Replace(Environment.NewLine, String.Empty);
          // Expects L=, E=, A= and S= in this order with no separators. The pattern is unanchored,
          // so surrounding text is tolerated.
          var regex1 = new Regex(@"[L]\=[A-Z0-9]{3}\-[A-Z0-9]{3}\-[A-Z0-9]{3}[E]\=[0-9]{4}\-[0-9]{2}\-[0-9]{2}[A]\=[0-9a-z]{40}[S]\=[0-9a-z]{40}");
          if (regex1.IsMatch(clipboardText))
          {
            ActivationInformation activationInformation = new ActivationInformation();
            // The fixed lengths 11, 10, 40 and 40 equal the field widths the pattern enforces.
            int startIndex = clipboardText.IndexOf("L=") + 2;
            activationInformation.LicenseKey = clipboardText.Substring(startIndex, 11);
            startIndex = clipboardText.IndexOf("E=") + 2;
            activationInformation.ExperationDate = clipboardText.Substring(startIndex, 10);
            startIndex = clipboardText.IndexOf("A=") + 2;
            activationInformation.ActivationKey = clipboardText.Substring(startIndex, 40);
            startIndex = clipboardText.IndexOf("S=") + 2;
            activationInformation.Signature = clipboardText.Substring(startIndex, 40);
            return activationInformation;
          }
        }
      }
      catch (Exception ex)
      {
        Helper.Log.Error(ex);
      }

      return new ActivationInformation();
    }

    /// <summary>
    /// Builds the form body L, I, S and optionally M with the URL-encoded email, then posts it to
    /// the primary host with one fallback host.
    /// </summary>
    private static string MakePostRequest(string licenseKey, string installationId, string email = "")
    {
      string responseString = null;

      // S lets the server check that the key and installation ID came from this code.
      string hmac = CalculateRFC2104HMAC(licenseKey + installationId, SignKey);
      string param;
      if (string.IsNullOrEmpty(email))
        param = string.Format("L={0}&I={1}&S={2}", licenseKey, installationId, hmac);
      else
        param = string.Format("L={0}&I={1}&S={2}&M={3}", licenseKey, installationId, hmac, HttpUtility.UrlEncode(email));

      var byteArray = Encoding.UTF8.GetBytes(param);
      try
      {
        // A WebException from the first host is logged and the same body is sent to the fallback
        // host.
        responseString = MakePostRequest("http://www.product-site.example/activate.php", byteArray);
      }
      catch (WebException ex)
      {
        Helper.Log.Info(string.Format("Cannot send post request to activate application.Url={0}", "http://www.product-site.example/activate.php"),ex);
        try
        {
          responseString = MakePostRequest("http://203.0.113.10/activate.php", byteArray);
        }
        catch (WebException ex2)
        {
          Helper.Log.Info(string.Format("Cannot send post request to activate application.IP={0}", "http://203.0.113.10/activate.php"),ex2);
        }
      }

      // Null when both hosts failed, which the caller treats as an empty reply.
      return responseString;
    }

    private static string MakePostRequest(string url, byte[] byteArray)
    {
      WebRequest request = WebRequest.Create(url);
      request.Method = "POST";
      // ContentLength must be set before GetRequestStream opens the body.
      request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
      request.ContentLength = byteArray.Length;

      string responseFromServer = null;

      // WebException from here or from GetResponse is not caught in this method. It reaches the
      // caller, which then tries the fallback host.
      using (Stream dataStream = request.GetRequestStream())
      {
        dataStream.Write(byteArray, 0, byteArray.Length);
      }

      try
      {
        using (WebResponse response = request.GetResponse())
        {
          using (Stream dataStreamReceive = response.GetResponseStream())
          {
            if (dataStreamReceive != null)
              using (StreamReader reader = new StreamReader(dataStreamReceive))
              {
                responseFromServer = reader.ReadToEnd();
              }
          }
        }
      }
      catch (ProtocolViolationException ex)
      {
        Helper.Log.Error(ex);
        return null;
      }

      return responseFromServer;
    }

    /// <summary>
    /// HMAC-SHA1 yields 20 bytes, written as 40 lowercase hex chars. That matches the 40-char
    /// fields expected in license files and the clipboard.
    /// </summary>
    private static string CalculateRFC2104HMAC(string parameters, string secretKey)
    {
      HMACSHA1 hmacSha1 = new HMACSHA1();
      // ASCII encoding turns any non-ASCII char in the key into '?'.
      hmacSha1.Key = UTF8Encoding.ASCII.GetBytes(secretKey);

      byte[] data = UTF8Encoding.UTF8.GetBytes(parameters);

      byte[] rawHmac = hmacSha1.ComputeHash(data);
      // BitConverter writes bytes as "AB-CD-…"; removing the dashes and lowercasing gives plain
      // hex despite the variable name.
      string base64 = BitConverter.ToString(rawHmac);
      return base64.Replace("-", "").ToLower();
    }

    /// <summary>
    /// Returns the MD5 digest of the UTF-8 input as 32 lowercase hex chars.
    /// </summary>
    private static string GetMD5Hash(string input)
    {
      var md5 = new MD5CryptoServiceProvider();
      byte[] originalBytes = Encoding.UTF8.GetBytes(input);

      byte[] hash = md5.ComputeHash(originalBytes);

      // Convert encoded bytes back to a 'readable' string
      StringBuilder sb = new StringBuilder();
      foreach (byte b in hash)
      {
        sb.Append(b.ToString("x2").ToLower());
      }

      return sb.ToString();
    }

    /// <summary>
    /// Only LicensePath2 is written. LicensePath1 is read at startup but never written here.
    /// </summary>
    private static void SaveActivationInformation(ActivationInformation activationInformation)
    {
      Serializer.SerializeObject(LicensePath2, activationInformation);
    }

    public static string GetInstallatiodId()
    {
      return GetMD5Hash(UUID.GetDiskInfo().GetUUID());
    }

    /// <summary>
    /// Every activation, verification and deactivation path in this class uses this ID. It is the
    /// MD5 of the UUID string from UUID.GetDiskInfo2.
    /// </summary>
    public static string GetInstallatiodId2()
    {
      return GetMD5Hash(UUID.GetDiskInfo2().GetUUID());
    }

    private static string GetActivationCode(string licenseNumber, string installationID, string expiriationDate)
    {
      // The three parts are concatenated with no separators before hashing.
      return CalculateRFC2104HMAC(licenseNumber + installationID + expiriationDate, ActivateKey);
    }

    private static string GetActivationSignature(string expiriationDate, string activationCode)
    {
      // The signature is chained on the activation key, so it changes whenever that key changes.
      return CalculateRFC2104HMAC(expiriationDate + activationCode, CheckKey);
    }

    /// <summary>
    /// Returns the text between "ERR=" and the following newline. With no newline the length goes
    /// negative, and the exception is logged and turned into an empty string.
    /// </summary>
    private static string ParseActivationError(string info)
    {
      if (info != null)
      {
        if (info.Contains("ERR="))
        {
          try
          {
            int indexStart = info.IndexOf("ERR=") + 4;
            int indexEnd = info.IndexOf(Environment.NewLine, indexStart) - indexStart;
            return info.Substring(indexStart, indexEnd);
          }
          catch (Exception ex)
          {
            Helper.Log.Error(ex);
          }
        }

      }

      return String.Empty;
    }

    /// <summary>
    /// Expects "E=" and "A=" values each ended by a newline, and an "S=" value running to the end
    /// of the reply.
    /// </summary>
    private static ActivationInformation ParseActivationInformation(string info)
    {
      ActivationInformation activationInformation = new ActivationInformation();

      if (info != null)
      {
        //ExperationDate
        int indexStart = info.IndexOf("E=") + 2;
        int indexEnd = info.IndexOf(Environment.NewLine, indexStart) - indexStart;
        string experationDate = info.Substring(indexStart, indexEnd);
        activationInformation.ExperationDate = experationDate;

        //ActivationKey
        indexStart = info.IndexOf("A=") + 2;
        indexEnd = info.IndexOf(Environment.NewLine, indexStart) - indexStart;
        string activationKey = info.Substring(indexStart, indexEnd);
        activationInformation.ActivationKey = activationKey;

        //Signature
        indexStart = info.IndexOf("S=") + 2;
        // The signature takes everything after "S=", including any trailing characters.
        int length = info.Length - indexStart;
        string signature = info.Substring(indexStart, length);
        activationInformation.Signature = signature;
      }

      return activationInformation;
    }

    public static bool IsValidEmail(string strIn)
    {
      if (String.IsNullOrEmpty(strIn))
        return false;

      // \A and \Z anchor the whole string, and IgnoreCase also admits upper-case letters.
      return Regex.IsMatch(strIn,
          @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z"
          , RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Returns the time stamped into the countersignature of the running executable's Authenticode
    /// signature. It returns DateTime.MinValue when there is none or on any error.
    /// </summary>
    public static DateTime GetSignDate()
    {
      try
      {
        int encodingType, contentType, formatType;
        var sInfo = IntPtr.Zero;
        var sContext = IntPtr.Zero;
        var pContext = IntPtr.Zero;
        // Any failed native call is turned into a Win32Exception, which the catch below logs.
        if (!WinCrypt.CryptQueryObject(1, Marshal.StringToHGlobalUni(Process.GetCurrentProcess().MainModule.FileName), 0x00003FFE, 2 | 4 | 8, 0, out encodingType, out contentType, out formatType, ref sInfo, ref sContext, ref pContext))
        {
          throw new Win32Exception(Marshal.GetLastWin32Error());
        }
        int size = 0;
        // First call asks only for the size, second fills a buffer of that size.
        if (!WinCrypt.CryptMsgGetParam(sContext, 29, 0, IntPtr.Zero, ref size))
        {
          throw new Win32Exception(Marshal.GetLastWin32Error());
        }
        var buffer = new byte[size];
        if (!WinCrypt.CryptMsgGetParam(sContext, 29, 0, buffer, ref size))
        {
          throw new Win32Exception(Marshal.GetLastWin32Error());
        }
        SignedCms cms = new SignedCms();
        // The retrieved bytes are decoded as a PKCS #7 signed message.
        cms.Decode(buffer);
        var infoEnumerator = cms.SignerInfos.GetEnumerator();
        while (infoEnumerator.MoveNext())
        {
          var signerInfo = infoEnumerator.Current;
          foreach(CryptographicAttributeObject attr in signerInfo.UnsignedAttributes)
          {
            // A countersignature attribute marks a timestamp. The first signing-time attribute
            // found on any countersigner is returned.
            if (attr.Oid.Value == WinCrypt.szOID_RSA_counterSign)
            {
              foreach(SignerInfo counterSignerInfo in signerInfo.CounterSignerInfos)
              {
                foreach (CryptographicAttributeObject at in counterSignerInfo.SignedAttributes)
                {
                  if (at.Oid.Value == WinCrypt.szOID_RSA_signingTime)
                  {
                    var encodedData = at.Values[0];
                    var time = (Pkcs9SigningTime)encodedData;
                    return time.SigningTime;
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Helper.Log.Error("License exception", ex);
      }
      return DateTime.MinValue;
    }

    /// <summary>
    /// WCF web contract that posts a raw form body to activate.php or deactivate.php and returns
    /// the raw response stream.
    /// </summary>
    [ServiceContract]
    private interface IFilecCeaner
    {
      [OperationContract]
      [WebInvoke(Method = "POST", UriTemplate = "activate.php")]
      Stream Activate(Stream body);

      [OperationContract]
      [WebInvoke(Method = "POST", UriTemplate = "deactivate.php")]
      Stream Deactivate(Stream body);
    }

    /// <summary>
    /// The DataMember names give the short form keys L, I, S and M that WriteQueryString emits.
    /// </summary>
    [DataContract]
    private sealed class RequestContract
    {
      [DataMember(Name = "L")]
      public string LicenseKey { get; set; }

      [DataMember(Name = "I")]
      public string InstallationId { get; set; }

      [DataMember(Name = "S")]
      public string SignatureHmac { get; set; }

      [DataMember(Name = "M")]
      public string Email { get; set; }
    }

    /// <summary>
    /// Writes each non-null property as name=URL-encoded value, using the DataMember name when set.
    /// With Email null, no M pair is written.
    /// </summary>
    private static void WriteQueryString(TextWriter sw, object contract)
    {
      if (contract == null)
      {
        return;
      }

      // Set to true after the first pair, so '&' precedes every later pair only.
      bool first = false;
      foreach (var pi in contract.GetType().GetProperties())
      {
        if (pi.GetValue(contract, null) != null)
        {
          string name = pi.Name;
          DataMemberAttribute attr = pi.GetCustomAttributes(true).OfType<DataMemberAttribute>().FirstOrDefault();
          if (attr != null && !string.IsNullOrEmpty(attr.Name))
          {
            name = attr.Name;
          }

          if (first)
          {
            sw.Write("&");
          }

          first = true;
          sw.Write("{0}={1}", name, HttpUtility.UrlEncode(pi.GetValue(contract, null).ToString()));
        }
      }
    }

    /// <summary>
    /// Splits on both '=' and '\n' and pairs the pieces in order. "ERR=bad" gives {ERR: bad}, while
    /// an odd piece count throws. Pairs with an empty key or value are dropped, and a repeated key
    /// keeps its last value.
    /// </summary>
    private static IDictionary<string, string> ParseServerResponse(string response)
    {
      var lines = response.Split(new[] {'=', '\n'});
      if (lines.Length%2 != 0) throw new Exception("Server response parse error.");
      var dictionary = new Dictionary<string, string>();
      for (var i = 0; i < lines.Length; i += 2)
      {
        string key = lines[i].Trim();
        string value = lines[i + 1].Trim();

        if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(value))
          dictionary[key] = value;
      }
      return dictionary;
    }

    private static void Deactivate(Uri uri)
    {
      using (WebChannelFactory<IFilecCeaner> channelFactory = new WebChannelFactory<IFilecCeaner>(uri))
      {
        var service = channelFactory.CreateChannel();
        // The scope makes WebOperationContext.Current refer to this channel's outgoing request, so
        // the content type applies to this call.
        using (new OperationContextScope((IContextChannel) service))
        {
          WebOperationContext.Current.OutgoingRequest.ContentType = "application/x-www-form-urlencoded";
          string installationId = GetInstallatiodId2();
          string signatureHmac = CalculateRFC2104HMAC(CurrentActivationInformation.LicenseKey + installationId, SignKey);
          using (MemoryStream ms = new MemoryStream())
          {
            using (StreamWriter tw = new StreamWriter(ms, Encoding.ASCII))
            {
              WriteQueryString(tw, new RequestContract
                                      {
                                        SignatureHmac = signatureHmac,
                                        Email = CurrentActivationInformation.Email,
                                        LicenseKey = CurrentActivationInformation.LicenseKey,
                                        InstallationId = GetInstallatiodId2()
                                      });
              // Flushing and rewinding are needed before the stream is sent; otherwise the body
              // would be empty.
              tw.Flush();
              ms.Position = 0;
              using (StreamReader sr = new StreamReader(service.Deactivate(ms)))
              {
                var dictionary = ParseServerResponse(sr.ReadToEnd());
                string info;

                // An ERR entry wins. Otherwise "A" must be exactly DEACTIVATED, and a reply
                // without A is also an error.
                if (dictionary.TryGetValue("ERR", out info))
                  throw new Exception(info);

                if (dictionary.TryGetValue("A", out info))
                {
                  if (info != "DEACTIVATED")
                    throw new Exception(info);
                }
                else
                  throw new Exception("Response from the server could not be parsed.");
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns true only after the server confirmed the deactivation and the local license files
    /// were deleted.
    /// </summary>
    public static bool Deactivate()
    {
      if (!IsActivated) return false;

      try
      {
        var uris = new List<Uri> {new Uri("http://www.product-site.example/"), new Uri("http://203.0.113.10/")};
        foreach (var uri in uris)
        {
          try
          {
            // EndpointNotFoundException moves on to the next URI. Any other exception, such as a
            // server ERR reply, ends the loop in the outer catch with false.
            Deactivate(uri);
            DeleteLicenseLocal();
            IsActivated = false;
            return true;
          }
          catch (EndpointNotFoundException ex)
          {
            Helper.Log.Error(string.Format("Cannot send post request to deactivate application. Uri={0}", uri), (ex.InnerException ?? ex));
          }
        }
      }
      catch (Exception ex)
      {
        Helper.Log.Error("Deactivate failed.", ex);
      }
      return false;
    }

    /// <summary>
    /// Deletes whichever of the two license files exist; the stored ProductID is left in place.
    /// </summary>
    private static void DeleteLicenseLocal()
    {
      foreach (var file in new[] { LicensePath2, LicensePath1 }.Where(File.Exists))
      {
        File.Delete(file);
      }
    }
  }
}
