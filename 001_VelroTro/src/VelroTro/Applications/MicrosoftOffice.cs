/*
 * Removes recent-file lists and data folders that several Microsoft Office programs leave for the
 * current user, working in the HKEY_CURRENT_USER registry hive and in profile folders. The
 * flag-taking Clean walks thirteen groups in a fixed order, each guarded by its own flag. After
 * each group it calls MakeStep(1) and stops as soon as Cancel() returns true. Registry deletions
 * are tagged with a RegistryBackup source for each program, or None for OneNote and Outlook. The
 * per-version "Open Find" settings trees are handed to FindAndCleanOfficeMRU, which searches two
 * levels down for keys whose names contain "MRU". Errors are logged rather than rethrown.
 */
using ValsaTo.Core;
using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace VelroTro.Applications
{
  public class MicrosoftOffice : ApplicationBase, IApplicationBase
  {
    /// <summary>
    /// Static, so a single array is shared across all instances instead of being held by each
    /// cleaner.
    /// </summary>
    public static CheckBox[] CheckBoxes { get; set; }

    /// <summary>
    /// Runs every group by passing true for all thirteen flags, which are the same values the
    /// parameter defaults give.
    /// </summary>
    public void Clean()
    {
      Clean(true, true, true, true, true, true, true, true, true, true, true, true, true);
    }

    /// <summary>
    /// The flags are declared in one order but the groups run in another: appData, frontPage,
    /// documentImaging, pictureManager, oneNote, outlook, powerPoint, word, publisher, access,
    /// excel, infoPath, project. With all flags set, MakeStep(1) is called fourteen times, once per
    /// group plus a closing call. A disabled group adds no step, so with only word set there are
    /// two. Any exception that escapes a group is logged by the catch below, and the groups after
    /// it are skipped.
    /// </summary>
    public void Clean(bool documentImaging = true, bool access = true, bool excel = true, bool powerPoint = true, bool word = true, bool publisher = true, bool frontPage = true, bool outlook = true, bool pictureManager = true, bool oneNote = true, bool infoPath = true, bool project = true, bool appData = true)
    {
      try
      {
        // One ModifyRegistry object, based at HKEY_CURRENT_USER, serves every instance call below;
        // the static calls pass Registry.CurrentUser themselves.
        var modifyRegistry = new ModifyRegistry();
        modifyRegistry.BaseRegistryKey = Registry.CurrentUser;
        if (appData)
        {
          // Clears the Office folder under the profile's "Application Data" path before any
          // registry work starts.
          ModifyFileSystem.ClearDirectory(Helper.UserProfile + "\\Application Data\\Microsoft\\Office\\", true, true);
          MakeStep(1);
          // The same pattern follows every group: a true from Cancel() returns at once, so a later
          // group runs only if every earlier check came back false.
          if (Cancel()) return;
        }
        if (frontPage)
        {
          modifyRegistry.DeleteSubKeyTree("Software\\Microsoft\\FrontPage\\Explorer\\FrontPage Explorer\\Recent File List", RegistryBackup.RegistryKeySource.MicrosoftOfficeFrontPage);
          modifyRegistry.DeleteSubKeyTree("Software\\Microsoft\\FrontPage\\Explorer\\FrontPage Explorer\\Recent Page List", RegistryBackup.RegistryKeySource.MicrosoftOfficeFrontPage);
          modifyRegistry.DeleteSubKeyTree("Software\\Microsoft\\FrontPage\\Explorer\\FrontPage Explorer\\Recent Web List", RegistryBackup.RegistryKeySource.MicrosoftOfficeFrontPage);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (documentImaging)
        {
          // The same Open Find settings path is tried for versions 9.0 through 12.0;
          // FindAndCleanOfficeMRU does nothing when a version's key is absent.
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\9.0\\Common\\Open Find\\Microsoft Document Imaging\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeDocumentImaging);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\10.0\\Common\\Open Find\\Microsoft Document Imaging\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeDocumentImaging);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\11.0\\Common\\Open Find\\Microsoft Document Imaging\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeDocumentImaging);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\12.0\\Common\\Open Find\\Microsoft Document Imaging\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeDocumentImaging);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (pictureManager)
        {
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\9.0\\Common\\Open Find\\Microsoft Office Picture Manager\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficePictureManager);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\10.0\\Common\\Open Find\\Microsoft Office Picture Manager\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficePictureManager);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\11.0\\Common\\Open Find\\Microsoft Office Picture Manager\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficePictureManager);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\12.0\\Common\\Open Find\\Microsoft Office Picture Manager\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficePictureManager);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (oneNote)
        {
          string oneNote12Path = "Software\\Microsoft\\Office\\12.0\\OneNote";
          string oneNote14Path = "Software\\Microsoft\\Office\\14.0\\OneNote";
          // OneNote has its whole settings trees for 12.0 and 14.0 removed, plus four folders,
          // using RegistryKeySource.None rather than a OneNote source.
          modifyRegistry.DeleteCurrentUserTree(oneNote12Path, RegistryBackup.RegistryKeySource.None);
          modifyRegistry.DeleteCurrentUserTree(oneNote14Path, RegistryBackup.RegistryKeySource.None);
          ModifyFileSystem.ClearDirectory(Helper.LocalAppData + "\\Microsoft\\OneNote\\", true, true);
          ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Microsoft\OneNote", true, true);
          ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Microsoft\Office\Recent", true, true);
          ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Temp\OneNoteRuntimeCache", true, true);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (outlook)
        {
          // These Outlook calls omit keySource, so FindAndCleanOfficeMRU falls back to its default
          // of None.
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\9.0\\Common\\Open Find\\Microsoft Office Outlook\\Settings");
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\10.0\\Common\\Open Find\\Microsoft Office Outlook\\Settings");
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\11.0\\Common\\Open Find\\Microsoft Office Outlook\\Settings");
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\12.0\\Common\\Open Find\\Microsoft Office Outlook\\Settings");
          ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Microsoft\Outlook", true, true);
          // Removes the whole Windows Messaging Subsystem profile tree, not just a recent-files
          // list.
          modifyRegistry.DeleteCurrentUserTree("Software\\Microsoft\\WIndows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles", RegistryBackup.RegistryKeySource.None);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (powerPoint)
        {
          // Static overload: the base key is passed in explicitly instead of being taken from
          // modifyRegistry.
          ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, "Software\\Microsoft\\Office\\11.0\\PowerPoint\\Recent File List\\", RegistryBackup.RegistryKeySource.MicrosoftOfficePowerPoint, false, false);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\9.0\\Common\\Open Find\\Microsoft Office PowerPoint\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficePowerPoint);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\10.0\\Common\\Open Find\\Microsoft Office PowerPoint\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficePowerPoint);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\11.0\\Common\\Open Find\\Microsoft Office PowerPoint\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficePowerPoint);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\12.0\\Common\\Open Find\\Microsoft Office PowerPoint\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficePowerPoint);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\PowerPoint\File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficePowerPoint);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\PowerPoint\Place MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficePowerPoint);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\12.0\PowerPoint\File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficePowerPoint);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (word)
        {
          // Deletes only the Settings value of the 11.0 Word Data key and leaves the key itself in
          // place.
          ModifyRegistry.DeleteValue(Registry.CurrentUser, "Software\\Microsoft\\Office\\11.0\\Word\\Data\\", "Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeWord, false);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\9.0\\Common\\Open Find\\Microsoft Office Word\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeWord);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\10.0\\Common\\Open Find\\Microsoft Office Word\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeWord);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\11.0\\Common\\Open Find\\Microsoft Office Word\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeWord);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\12.0\\Common\\Open Find\\Microsoft Office Word\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeWord);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\Word\File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeWord);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\Word\Place MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeWord);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\12.0\Word\File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeWord);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (publisher)
        {
          // Publisher's 9.0 to 11.0 lists go through the instance DeleteSubKeyTree, while its 12.0
          // and 14.0 keys use DeleteCurrentUserTree.
          modifyRegistry.DeleteSubKeyTree(@"Software\Microsoft\Office\9.0\Publisher\Recent File List", RegistryBackup.RegistryKeySource.MicrosoftOfficePublisher);
          modifyRegistry.DeleteSubKeyTree(@"Software\Microsoft\Office\10.0\Publisher\Recent File List", RegistryBackup.RegistryKeySource.MicrosoftOfficePublisher);
          modifyRegistry.DeleteSubKeyTree(@"Software\Microsoft\Office\11.0\Publisher\Recent File List", RegistryBackup.RegistryKeySource.MicrosoftOfficePublisher);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\Publisher\File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficePublisher);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\Publisher\Place MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficePublisher);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\12.0\Publisher\Recent File List", RegistryBackup.RegistryKeySource.MicrosoftOfficePublisher);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (access)
        {
          // As with Word, only the Settings value is deleted here, while the 12.0 Access Settings
          // key further down is removed as a whole tree.
          ModifyRegistry.DeleteValue(Registry.CurrentUser, @"Software\Microsoft\Office\11.0\Access\", "Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeAccess, false);
          FindAndCleanOfficeMRU(@"Software\Microsoft\Office\9.0\Common\Open Find\Microsoft Office Access\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeAccess);
          FindAndCleanOfficeMRU(@"Software\Microsoft\Office\10.0\Common\Open Find\Microsoft Office Access\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeAccess);
          FindAndCleanOfficeMRU(@"Software\Microsoft\Office\11.0\Common\Open Find\Microsoft Office Access\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeAccess);
          FindAndCleanOfficeMRU(@"Software\Microsoft\Office\12.0\Common\Open Find\Microsoft Office Access\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeAccess);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\Access\File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeAccess);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\12.0\Access\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeAccess);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (excel)
        {
          ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, "Software\\Microsoft\\Office\\11.0\\Excel\\Recent Files\\", RegistryBackup.RegistryKeySource.MicrosoftOfficeExcel, false, false);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\9.0\\Common\\Open Find\\Microsoft Office Excel\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeExcel);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\10.0\\Common\\Open Find\\Microsoft Office Excel\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeExcel);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\11.0\\Common\\Open Find\\Microsoft Office Excel\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeExcel);
          FindAndCleanOfficeMRU("Software\\Microsoft\\Office\\12.0\\Common\\Open Find\\Microsoft Office Excel\\Settings", RegistryBackup.RegistryKeySource.MicrosoftOfficeExcel);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\Excel\File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeExcel);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\Excel\Place MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeExcel);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\12.0\Excel\File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeExcel);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (infoPath)
        {
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\InfoPath\Designer File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeInfoPath);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\InfoPath\Filler File MRU", RegistryBackup.RegistryKeySource.MicrosoftOfficeInfoPath);
          MakeStep(1);
          if (Cancel()) return;
        }
        if (project)
        {
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\12.0\MS Project\Recent File List", RegistryBackup.RegistryKeySource.MicrosoftOfficeProject);
          modifyRegistry.DeleteCurrentUserTree(@"Software\Microsoft\Office\14.0\MS Project\Recent File List", RegistryBackup.RegistryKeySource.MicrosoftOfficeProject);
          MakeStep(1);
          if (Cancel()) return;
        }
        // This closing step is reached only when no earlier Cancel() check returned true; its
        // Cancel() result is not used because nothing follows.
        MakeStep(1);
        Cancel();
      }
      catch (Exception exc)
      {
        Helper.Log.Error(Helper.LogMessages.UnknownException, exc);
      }
    }

    /// <summary>
    /// Deletes every grandchild of basePath whose name contains "MRU", matched case-sensitively by
    /// String.Contains, tagging each deletion with keySource. For example, if basePath P has
    /// children A and B, and A holds "File MRU" and "Other", only P\A\File MRU is deleted. Keys
    /// directly under P are never deleted, even when their own names contain MRU.
    /// </summary>
    private void FindAndCleanOfficeMRU(string basePath, RegistryBackup.RegistryKeySource keySource = RegistryBackup.RegistryKeySource.None)
    {
      // A separate ModifyRegistry performs the deletions, while the RegistryKey handles below only
      // read, since OpenSubKey with just a path opens the key read-only.
      var modifyRegistry = new ModifyRegistry();
      modifyRegistry.BaseRegistryKey = Registry.CurrentUser;
      RegistryKey currentUser = Registry.CurrentUser;
      // This is null when basePath does not exist, in which case the method does nothing.
      RegistryKey key = currentUser.OpenSubKey(basePath);
      try
      {
        if (key != null)
        {
          // The array of child names is taken once, so reassigning key inside the loop does not
          // change which children are visited. The key it held before (the base key on the first
          // pass) is closed first.
          foreach (string childName in key.GetSubKeyNames())
          {
            key.Close();
            // If a child cannot be opened, key becomes null and the next line throws; the catch
            // then logs it, and the remaining children are skipped.
            key = currentUser.OpenSubKey(basePath + "\\" + childName);
            foreach (string grandchildName in key.GetSubKeyNames())
            {
              if (grandchildName.Contains("MRU"))
              {
                // The grandchild name array was fetched before this loop began, so deleting a key
                // here does not disturb the iteration.
                modifyRegistry.SubKeyPath = basePath + "\\" + childName + "\\" + grandchildName;
                modifyRegistry.DeleteSubKeyTree(keySource);
              }
            }
          }
        }
      }
      catch (Exception exc)
      {
        // Exceptions stay inside this method, so a failure on one version's path does not stop
        // Clean's later calls.
        Helper.Log.Error(Helper.LogMessages.UnknownException, exc);
      }
      finally
      {
        // Closes whichever key was opened last, which is the base key if it had no children.
        key?.Close();
      }
    }
  }
}
