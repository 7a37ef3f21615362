/*
 * Stores, reads and lists generic secrets in the Windows Credential Manager through P/Invoke calls
 * into Advapi32. Callers work with a managed Credential struct, and NativeCredential is its
 * pointer-based mirror that gets marshaled to and from native memory. Writing converts managed to
 * native before CredWrite. Reading goes the other way: CredRead or CredEnumerate returns
 * system-owned buffers that are copied into managed strings and then released with CredFree. For a
 * single read, that release happens through CriticalCredentialHandle. Failures from the native
 * calls surface as Win32Exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace ValsaTo.Core {
  /* Credential Manager - see http://msdn.microsoft.com/en-us/library/windows/desktop/aa374788(v=vs.85).aspx */

  /// <summary>
  /// Provides Windows CredMan API calls.
  /// </summary>
  sealed class CredMan {
    /// <summary>
    /// On success the out pointer refers to a buffer the system allocates, and it must be released
    /// with CredFree. ReadCred hands it to CriticalCredentialHandle for that.
    /// </summary>
    [DllImport("Advapi32.dll", SetLastError = true, EntryPoint = "CredReadW", CharSet = CharSet.Auto)]
    extern static bool CredRead(string target, CRED_TYPE type, int reservedFlag, out IntPtr credentialPtr);

    /// <summary>
    /// The native struct is passed by reference. WriteCred always passes 0 for the flags.
    /// </summary>
    [DllImport("Advapi32.dll", SetLastError = true, EntryPoint = "CredWriteW", CharSet = CharSet.Auto)]
    extern static bool CredWrite([In] ref NativeCredential userCredential, [In] UInt32 flags);
    [DllImport("Advapi32.dll", SetLastError = true)]
    extern static bool CredFree([In] IntPtr cred);

    /// <summary>
    /// On success, count holds the number of entries and pCredentials points to an array of that
    /// many credential pointers. Enumerate walks this array and frees it.
    /// </summary>
    [DllImport("advapi32", SetLastError = true, CharSet = CharSet.Auto)]
    extern static bool CredEnumerate(string filter, int flag, out int count, out IntPtr pCredentials);

    // Writes to the Windows Credential Manager
    public static int WriteCred(string key, string secret) {
      // Encoding.Unicode is UTF-16, so each char takes 2 bytes. The 512-byte limit therefore
      // allows 256 code units; a 300-char secret becomes 600 bytes and throws before any native
      // call.
      var byteArray = Encoding.Unicode.GetBytes(secret);

      if (byteArray.Length > 512)
        throw new ArgumentOutOfRangeException("secret", "The secret message has exceeded 512 bytes.");

      // Only TargetName, CredentialBlob and CredentialBlobSize of this Credential reach the native
      // struct. GetNativeCredential sets the type to GENERIC, the persistence to SESSION and the
      // user name to the current Windows user itself.
      var nativeCredential = NativeCredential.GetNativeCredential(
        new Credential {
          Comment = null,
          TargetName = key,
          TargetAlias = null,
          AttributeCount = 0,
          CredentialBlob = secret,
          Attributes = IntPtr.Zero,
          Type = CredMan.CRED_TYPE.GENERIC,
          Persist = CredMan.CRED_PERSIST.LOCAL_MACHINE,
          CredentialBlobSize = (uint)Encoding.Unicode.GetBytes(secret).Length
        });

      // CredWrite returns false on failure. The parameterless Win32Exception picks up the last
      // Win32 error, which SetLastError = true preserves.
      bool written = CredMan.CredWrite(ref nativeCredential, 0);

      if (written)
        return 0;

      throw new Win32Exception();
    }

    // Reads a credential from the Windows Credential Manager.
    public static string ReadCred(string key) {
      IntPtr nCredPtr;
      string secret;
      // Only a credential of the generic type stored under exactly this key is looked up.
      bool read = CredMan.CredRead(key, CredMan.CRED_TYPE.GENERIC, 0, out nCredPtr);

      if (read) {

        // Disposing the handle calls CredFree on the native buffer. The blob has already been
        // copied into a managed string, so secret stays usable after the using block.
        using(var criticalCredHandle = new CriticalCredentialHandle(nCredPtr)) {
          var cred = criticalCredHandle.GetCredential();
          secret = cred.CredentialBlob;
        }
      } else {
        // Thrown whenever CredRead reports failure, for example when no credential exists for the
        // key.
        throw new Win32Exception();
      }

      return secret;
    }

    // Enumerates the credentials matching the filter as user name and secret pairs.
    public static IEnumerable<Tuple<string, string>> Enumerate(string filter) {
      int count;
      IntPtr pCredentials;
      // Any failure of the call is turned into a Win32Exception before the array is touched.
      bool read = CredMan.CredEnumerate(filter, 1, out count, out pCredentials);

      if (!read)
        throw new Win32Exception();

      var credentials = new List<Tuple<string, string>>(count);
      // The array holds one pointer per entry, 4 or 8 bytes depending on process bitness. In a
      // 64-bit process the third entry (i = 2) is read at offset 16.
      int pointerSize = Marshal.SizeOf(typeof(IntPtr));
      for (int i = 0; i < count; i++) {
        IntPtr credentialPtr = Marshal.ReadIntPtr(pCredentials, pointerSize * i);
        // Each record is first copied into a NativeCredential, then its string pointers are copied
        // into managed strings.
        var cred = Credential.GetCredential((NativeCredential)Marshal.PtrToStructure(credentialPtr, typeof(NativeCredential)));
        credentials.Add(Tuple.Create(cred.UserName, cred.CredentialBlob));
      }

      // Every string read in the loop was copied by PtrToStringUni, so the returned list refers to
      // no native memory once the array is freed.
      CredFree(pCredentials);
      return credentials;
    }

    // Native Credential Structure - see http://msdn.microsoft.com/en-us/library/windows/desktop/aa374788(v=vs.85).aspx 

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct NativeCredential {
      /// <summary>
      /// With sequential layout the fields are marshaled in declared order, so this order and these
      /// widths must follow the native credential structure. Strings are kept as IntPtr so their
      /// memory is handled explicitly.
      /// </summary>
      public UInt32 Flags;
      public CRED_TYPE Type;
      public IntPtr TargetName;
      public IntPtr Comment;
      public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
      public UInt32 CredentialBlobSize;
      public IntPtr CredentialBlob;
      public UInt32 Persist;
      public UInt32 AttributeCount;
      public IntPtr Attributes;
      public IntPtr TargetAlias;
      public IntPtr UserName;

      /// <summary>
      /// The three strings are copied into COM task memory with StringToCoTaskMemUni.
      /// CredentialBlobSize is taken from the caller as given and must be a byte count, not a char
      /// count.
      /// </summary>
      internal static NativeCredential GetNativeCredential(Credential cred) {
        return new NativeCredential {
          AttributeCount = 0,
          Attributes = IntPtr.Zero,
          Comment = IntPtr.Zero,
          TargetAlias = IntPtr.Zero,
          Type = CredMan.CRED_TYPE.GENERIC,
          Persist = (UInt32)CRED_PERSIST.SESSION,
          CredentialBlobSize = cred.CredentialBlobSize,
          TargetName = Marshal.StringToCoTaskMemUni(cred.TargetName),
          CredentialBlob = Marshal.StringToCoTaskMemUni(cred.CredentialBlob),
          UserName = Marshal.StringToCoTaskMemUni(System.Environment.UserName)
        };
      }
    }


    /// <summary>
    /// Managed mirror of NativeCredential with the string fields as .NET strings. WriteCred fills
    /// it and GetCredential produces it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct Credential {
      public UInt32 Flags;
      public CRED_TYPE Type;
      public string TargetName;
      public string Comment;
      public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
      public UInt32 CredentialBlobSize;
      public string CredentialBlob;
      public CRED_PERSIST Persist;
      public UInt32 AttributeCount;
      public IntPtr Attributes;
      public string TargetAlias;
      public string UserName;

      /// <summary>
      /// The blob is read with an explicit length of CredentialBlobSize / 2 chars, because it is
      /// sized rather than null-terminated; 24 bytes give 12 chars. The other strings are read up
      /// to their terminator, null pointers become null strings, and Comment is not copied.
      /// </summary>
      internal static Credential GetCredential(NativeCredential cred) {
        return new Credential {
          CredentialBlobSize = cred.CredentialBlobSize,
          CredentialBlob = (cred.CredentialBlob != IntPtr.Zero) ? Marshal.PtrToStringUni(cred.CredentialBlob, (int)cred.CredentialBlobSize / 2) : null,
          UserName = (cred.UserName != IntPtr.Zero) ? Marshal.PtrToStringUni(cred.UserName) : null,
          TargetName = (cred.TargetName != IntPtr.Zero) ? Marshal.PtrToStringUni(cred.TargetName) : null,
          TargetAlias = (cred.TargetAlias != IntPtr.Zero) ? Marshal.PtrToStringUni(cred.TargetAlias) : null,
          Type = cred.Type,
          Flags = cred.Flags,
          Persist = (CRED_PERSIST)cred.Persist,
        };
      }
    }

    /// <summary>
    /// The base class treats 0 and -1 as invalid. For any other value the runtime calls
    /// ReleaseHandle, so the CredRead buffer is freed even if disposal is skipped.
    /// </summary>
    sealed class CriticalCredentialHandle : CriticalHandleZeroOrMinusOneIsInvalid {
      // Set the handle.
      internal CriticalCredentialHandle(IntPtr preexistingHandle) {
        SetHandle(preexistingHandle);
      }

      internal Credential GetCredential() {
        // A handle built from 0 or -1 cannot be read, so the method throws instead of
        // dereferencing it.
        if (!IsInvalid) {
          // Get the Credential from the mem location
          NativeCredential ncred = (NativeCredential)Marshal.PtrToStructure(handle, typeof(NativeCredential));

          // Create a managed Credential type and fill it with data from the native counterpart. 
          return Credential.GetCredential(ncred);
        } else {
          throw new InvalidOperationException("Invalid CriticalHandle!");
        }
      }

      // Releases the credential memory through CredFree.
      override protected bool ReleaseHandle() {
        // If the handle was set, free it. Return success.
        if (!IsInvalid) {
          // Frees the buffer obtained from CredRead. Marking the handle invalid keeps a later
          // IsInvalid check from freeing it again.
          CredFree(handle);
          // Mark the handle as invalid for future users.
          SetHandleAsInvalid();
          return true;
        }
        // Return false. 
        return false;
      }
    }

    /// <summary>
    /// CredMan credential type.
    /// </summary>
    enum CRED_TYPE : uint /// DWORD
    {
      GENERIC = 0x00000001,
      DOMAIN_PASSWORD = 0x00000002,
      DOMAIN_CERTIFICATE = 0x00000003,
      DOMAIN_VISIBLE_PASSWORD = 0x00000004,
      GENERIC_CERTIFICATE = 0x00000005,
      DOMAIN_EXTENDED = 0x00000006,
      MAXIMUM = 0x00000007, // Maximum supported cred type
      /// <summary>
      /// Evaluates to 1007.
      /// </summary>
      MAXIMUM_EX = (MAXIMUM + 1000), // Allow new applications to run on old OSes
    }

    /// <summary>
    /// CredMan save type.
    /// </summary>
    enum CRED_PERSIST : uint /// DWORD
    {
      SESSION = 0x00000001,
      LOCAL_MACHINE = 0x00000002,
      ENTERPRISE = 0x00000003,
    }
  }
}
