using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.Enums;
using ValsaTo.Core.RegistryBackup;
using Microsoft.Win32;
using ProgramUninstaller.Core;
using ProgramUninstaller.Core.Converters;
using static ProgramUninstaller.Core.CleanupResult;
using Shell32;
using File = System.IO.File;

namespace ValsaTo.Core.Forms.UserControls
{
    /// <summary>Cleanup candidates user control.</summary>
    [StrongNameIdentityPermission(SecurityAction.Demand, PublicKey = "0x0024000004800000940000000602000000240000525341310004000001000100C3ABAA7C4BD59CC81FCC5815A87D7C18840700A0ED7E264AB2D9CF375BDB8D489A2E742F13B1B3B22E19C2C310A8DC52C963197D82EA2B4F7E44E7DCACA493C7894054E719CDBECEAF0B427FD990157F8CEFBC51BF5D5317EB190354729E0F2BEC2A4D3B4A7553C15EA319AF1A9E730D814F65F0BF077388960EFDBD130DD0C3")]
    public sealed partial class UcCleanupCandidates : KryptonForm
    {
        private readonly Dictionary<string, CleanupObject> cleanupObjects;
        private static bool isUpdating;

        /// <summary>Initializes a new instance of the <see cref="UcCleanupCandidates" /> class.</summary>
        /// <param name="cleanupObjects">The containers.</param>
        public UcCleanupCandidates(Dictionary<string, CleanupObject> cleanupObjects)
        {
            // TopLevel false lets this form be hosted as a child control that fills its parent,
            // and the title is set for that host.
            if (!DesignMode)
            {
                Text = @"Uninstall Manually";

                this.cleanupObjects = cleanupObjects;

                TopLevel = false;
                Dock = DockStyle.Fill;
            }

            InitializeComponent();
        }        

        /// <summary>Occurs when refreshing is needed.</summary>
        public event EventHandler NeedRefresh;

        /// <summary>Occurs when showing main form is needed.</summary>
        public event EventHandler NeedShowMainForm;

        /// <summary>Gets or sets the cleanup results.</summary>
        /// <value>The cleanup results.</value>
        private List<CleanupResultInfo> Results { get; set; }

        /// <summary>Raises the <see cref="E:NeedRefresh" /> event.</summary>
        private void OnNeedRefresh()
        {
            NeedRefresh?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raises the <see cref="E:NeedShowMainForm" /> event.</summary>
        private void OnNeedShowMainForm()
        {
            NeedShowMainForm?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Creates the directory node.</summary>
        /// <param name="directoryInfo">The directory information.</param>
        /// <returns>
        ///   <see cref="TreeNode" />.
        /// </returns>
        private static TreeNode CreateDirectoryNode(DirectoryInfo directoryInfo)
        {
            // Every node starts checked, so a tree left untouched deletes the whole folder through
            // the root node.
            var directoryNode = new TreeNode(directoryInfo.FullName)
            {
                Checked = true,
                Tag = "dir"
            };

            // GetDirectories and GetFiles throw on an unreadable folder, which stops the whole
            // tree from being built.
            foreach (var directory in directoryInfo.GetDirectories())
            {
                directoryNode.Nodes.Add(CreateDirectoryNode(directory));
            }

            foreach (var file in directoryInfo.GetFiles())
            {
                directoryNode.Nodes.Add(new TreeNode(file.ToString())
                {
                    Checked = true,
                    Tag = "file"
                });
            }

            return directoryNode;
        }

        /// <summary>Tree view after check.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        ///   <see cref="TreeViewEventArgs" />.
        /// </param>
        private static void treeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // AfterCheck fires again for every Checked change made inside this handler. The flag
            // makes those nested calls return at once, so only the user's own click cascades. The
            // flag is static, so it is shared by every tree view of every instance.
            if (isUpdating)
            {
                return;
            }

            isUpdating = true;
            CheckAllChildNodes(e.Node, e.Node.Checked);

            // Unchecking a node unchecks every ancestor up to the root, so a folder is deleted
            // whole only while all of its contents stay checked. Checking a node never re-checks
            // its parents.
            if (!e.Node.Checked && e.Node.Parent != null)
            {
                e.Node.Parent.Checked = false;

                var node = e.Node.Parent;
                while (node.Parent != null)
                {
                    node = node.Parent;
                    node.Checked = false;
                }
            }

            isUpdating = false;
        }

        /// <summary>Checks all child nodes.</summary>
        /// <param name="treeNode">The tree node.</param>
        /// <param name="nodeChecked">If value is <c>true</c> node checked, otherwise no.</param>
        private static void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = nodeChecked;
                if (node.Nodes.Count > 0)
                {
                    CheckAllChildNodes(node, nodeChecked);
                }
            }
        }

        /// <summary>Deletes what is checked in the tree view.</summary>
        /// <param name="treeView">The tree view.</param>
        private void DeleteCheckedInTree(KryptonTreeView treeView)
        {
            foreach (TreeNode node in treeView.Nodes)
            {
                DeleteCheckedInNode(node);
            }
        }

        /// <summary>Cleanups the registry.</summary>
        private void CleanRegistry()
        {
            foreach (DataGridViewRow row in dgvRegistryCleanupCandidates.Rows)
            {
                // Check cells are set to true when binding completes and again by the select-all
                // box, so Value holds a bool for every bound row.
                if (row.Cells[0] is DataGridViewCheckBoxCell checkCell && (bool)checkCell.Value)
                {
                    var path = ((RegistryBindItem)row.DataBoundItem).Name;
                    var baseKey = ((RegistryBindItem)row.DataBoundItem).BaseKey;
                    // Worked example: path "X\Software\Vendor\App" with baseKey "X" gives
                    // parentPath "X\Software\Vendor", subKeyName "Software\Vendor" and name "App",
                    // so the key passed is "Software\Vendor\App".
                    var parentPath = path.Contains(@"\") ? path.Substring(0, path.LastIndexOf('\\')) : null;
                    // A path with no parent part gives null here, and then no delete is tried and
                    // no result row is added.
                    if (parentPath != null)
                    {
                        var subKeyName = parentPath.Replace(baseKey + @"\", string.Empty);
                        var name = path.Substring(path.LastIndexOf('\\') + 1);
                        var regResult = ProgramUninstaller.Core.ModifyRegistry.DeleteKey(baseKey, subKeyName + @"\" + name, name, RegistryKeySource.None, false);
                        
                        // Only the exact strings "Deleted" and "Error" are counted by
                        // GenerateTextForReport. Any other wording drops the row out of both
                        // registry totals.
                        Results.Add(new CleanupResultInfo
                        {
                            Path = path,
                            Result = regResult == RegistryResult.True ? "Deleted" : "Error",
                            Type = "Registry"
                        });
                    }
                }
            }
        }

        /// <summary>Deletes what is checked in the node and below it.</summary>
        /// <param name="treeNode">The tree node.</param>
        private void DeleteCheckedInNode(TreeNode treeNode)
        {
            // A checked folder is deleted whole, and its children are skipped by the return
            // because they go with it. An unchecked folder falls through, and its children are
            // visited one by one, so checked files inside it are still deleted.
            if ((string)treeNode.Tag == "dir" && treeNode.Checked)
            {
                DirectoryHelper.DeleteDirectoryFileByFile(treeNode.Text).ForEach(res => Results.Add(new CleanupResultInfo
                {
                    Path = res.Files,
                    Result = res.Message,
                    Type = "File",
                    Size = res.Size
                }));
                return;
            }
            else
            {
                if ((string)treeNode.Tag == "file" && treeNode.Checked)
                {
                    // A file node holds only the text from CreateDirectoryNode, so the full path
                    // is built from the parent folder node's text plus this node's text. The
                    // report records the node text, not the joined path.
                    var fileDeleted = DirectoryHelper.DeleteFile(treeNode.Parent.Text + "\\" + treeNode.Text);
                    Results.Add(new CleanupResultInfo
                    {
                        Path = treeNode.Text,
                        Result = fileDeleted.Message,
                        Type = "File",
                        Size = fileDeleted.Size
                    });
                }
            }

            foreach (TreeNode node in treeNode.Nodes)
            {
                DeleteCheckedInNode(node);
            }
        }

        /// <summary>Lists the directory.</summary>
        /// <param name="treeView">The tree view.</param>
        /// <param name="path">The path.</param>
        private void ListDirectory(KryptonTreeView treeView, string path)
        {
            treeView.Nodes.Clear();

            var rootDirectoryInfo = new DirectoryInfo(path);
            treeView.Nodes.Add(CreateDirectoryNode(rootDirectoryInfo));
        }

        /// <summary>Gets the split container.</summary>
        private KryptonSplitContainer GetSplitContainer()
        {
            return new KryptonSplitContainer
            {
                Orientation = Orientation.Horizontal,
                Anchor = AnchorStyles.None,
                Dock = DockStyle.Top,
                Panel1MinSize = 30,
                Panel2MinSize = 30,
                SplitterWidth = 2,
                SplitterDistance = 75,
                PaletteMode = PaletteMode.ProfessionalSystem,
                ContainerBackStyle = PaletteBackStyle.GridBackgroundList,
                Height = 300
            };
        }

        /// <summary>Handles the Load event of the UcCleanupCandidates control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        ///   <see cref="System.EventArgs" /> instance containing the event data.
        /// </param>
        private void UcCleanupCandidates_Load(object sender, System.EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            mainContainer.Panel1.Controls.Add(new System.Windows.Forms.Label
            {
                Text = @"Registry Keys:",
                Dock = DockStyle.Top
            });

            // Dictionary keys are the paths shown to the user. Only registry items carry a
            // BaseKey, which CleanRegistry needs to split the path.
            var registryItems = cleanupObjects.Where(x =>
                    x.Value.CleanupObjectType == CleanupObjectType.Registry).Select(x => new RegistryBindItem
                    {
                        Name = x.Key,
                        Type = "Registry",
                        BaseKey = x.Value.BaseKey
                    })
                .ToList();

            // Folders reuse RegistryBindItem only for the path. Each one becomes its own checked
            // tree view and is not bound to the grid.
            var folderItems = cleanupObjects.Where(x =>
                    x.Value.CleanupObjectType == CleanupObjectType.Directory).Select(x => new RegistryBindItem
                    {
                        Name = x.Key,
                        Type = "Folder",
                    })
                .ToList();

            dgvRegistryCleanupCandidates.DataSource = registryItems;

            folderItems.ForEach(folder =>
            {
                var treeView =new KryptonTreeView
                {
                    CheckBoxes = true,
                    Dock = DockStyle.Top
                };
                treeView.AfterCheck += treeView_AfterCheck;

                ListDirectory(treeView, folder.Name);

                mainContainer.Panel2.Controls.Add(treeView);
                // Height is set after the add, so each tree keeps a fixed height of 150 and the
                // panel scrolls through AutoScroll.
                treeView.Height = 150;
            });

            // This label is added after the trees. With docking to the top, the control added last
            // is docked first, so the label sits above them.
            mainContainer.Panel2.Controls.Add(new System.Windows.Forms.Label
            {
                Text = @"Folders and Files:",
                Dock = DockStyle.Top,
            });
            
            // Results is created only here, so CleanRegistry and DeleteCheckedInNode need Load to have run
            // before Clean Up is clicked.
            Results = new List<CleanupResultInfo>();

            // Column 0 is the check column. It is narrowed to 36, frozen and made fixed-size,
            // overriding the designer width of 480.
            dgvRegistryCleanupCandidates.Columns[0].Width = 36;
            dgvRegistryCleanupCandidates.Columns[0].Frozen = true;
            dgvRegistryCleanupCandidates.Columns[0].Resizable = DataGridViewTriState.False;
        }

        /// <summary>Handles the Click event of the btnCancel control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnNeedShowMainForm();
            Close();
        }

        /// <summary>Delete shortcuts from special folder.</summary>
        /// <param name="specialFolder">The special folder.</param>
        /// <param name="targetInstallationDirectory">The target installation directory.</param>
        private void DeleteShortcutsFromSpecialFolder(Environment.SpecialFolder specialFolder, string targetInstallationDirectory)
        {
            var folder = new DirectoryInfo(Environment.GetFolderPath(specialFolder));
            // Mono names these folders even where the desktop has none.
            if (!folder.Exists) return;
            foreach (var linkFile in folder.GetFiles("*.lnk"))
            {
                DeleteShortcutWithValidTarget(linkFile.FullName, targetInstallationDirectory);
            }
        }

        public void UnpinFromTaskbar(string shortcutFilename)
        {
            try
            {
                var path = Path.GetDirectoryName(shortcutFilename);
                var filename = Path.GetFileName(shortcutFilename);

                var shellAppType = Type.GetTypeFromProgID("Shell.Application");
                var shell = Activator.CreateInstance(shellAppType);
                var folder = (Folder) shellAppType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] {path});
                var verbs = folder.ParseName(filename).Verbs();
                foreach (FolderItemVerbs verb in verbs)
                {
                    foreach (var innerVerb in verbs)
                    {
                    }
                }
            }
            catch
            {
                // best-effort
            }
        }

        /// <summary>Delete shortcut with valid target.</summary>
        /// <param name="linkFullName">Full name of the link.</param>
        /// <param name="targetInstallationDirectory">The target installation directory.</param>
        private void DeleteShortcutWithValidTarget(string linkFullName, string targetInstallationDirectory)
        {
            // A shortcut that cannot be read or deleted is skipped, so one bad link does not stop
            // the rest.
            try
            {
                if (IsExePathRelatesToLink(linkFullName, targetInstallationDirectory))
                {
                    File.Delete(linkFullName);
                }
            }
            catch
            {
                //
            }
        }

        /// <summary>Delete directory of shortcut with valid target.</summary>
        /// <param name="linkFullName">Full name of the link.</param>
        /// <param name="targetInstallationDirectory">The target installation directory.</param>
        private void DeleteParentDirectoryOfShortcutWithValidTarget(string linkFullName, string targetInstallationDirectory)
        {
            try
            {
                if (IsExePathRelatesToLink(linkFullName, targetInstallationDirectory))
                {
                    var shortcutDirectory = new DirectoryInfo(linkFullName).Parent;
                    // A shortcut directly in a shared Start Menu folder is deleted alone, keeping the
                    // other programs' shortcuts there.
                    var shared = new[] { Environment.SpecialFolder.CommonStartMenu, Environment.SpecialFolder.CommonPrograms, Environment.SpecialFolder.CommonStartup };
                    if (shortcutDirectory != null && shared.Any(x => string.Equals(Environment.GetFolderPath(x).TrimEnd('\\'), shortcutDirectory.FullName.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)))
                    {
                        File.Delete(linkFullName);
                    }
                    else if (shortcutDirectory != null)
                    {
                        DeleteFilesAndFoldersRecursively(shortcutDirectory.FullName);
                    }
                }
            }
            catch
            {
                //
            }
        }

        /// <summary>
        ///   Delete all files and directories in directory.
        /// </summary>
        /// <param name="targetDirectory">The directory path.</param>
        public static void DeleteFilesAndFoldersRecursively(string targetDirectory)
        {
            // Files go first and subfolders recurse before Directory.Delete, because
            // Directory.Delete without the recursive flag needs an empty folder.
            foreach (var file in Directory.GetFiles(targetDirectory))
            {
                File.Delete(file);
            }

            foreach (var subDir in Directory.GetDirectories(targetDirectory))
            {
                DeleteFilesAndFoldersRecursively(subDir);
            }

            Thread.Sleep(1);
            Directory.Delete(targetDirectory);
        }

        /// <summary>Determines whether [is exe path relates to link].</summary>
        /// <param name="linkFullName">Full name of the link.</param>
        /// <param name="targetInstallationDirectory">The target installation directory.</param>
        private bool IsExePathRelatesToLink(string linkFullName, string targetInstallationDirectory)
        {
            var linkTargetFile = GetShortcutTargetFile(linkFullName);
            if (string.IsNullOrWhiteSpace(linkTargetFile))
            {
                // An unresolved or empty target never matches, so that shortcut is left in place.
                return false;
            }

            var linkTargetFileInfo = new FileInfo(linkTargetFile);
            // The target may lie in the folder itself or in any of its subfolders; case is ignored.
            if ((linkTargetFileInfo.DirectoryName + "\\").StartsWith(targetInstallationDirectory.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>Gets the files.</summary>
        /// <param name="path">The path.</param>
        /// <param name="searchPattern">The search pattern.</param>
        /// <returns>
        ///   <see cref="IEnumerable{String}" />.
        /// </returns>
        private static IEnumerable<string> GetFiles(string path, string searchPattern)
        {
            // Folders are walked breadth-first with a queue. The enumeration is lazy, so folders
            // the caller deletes while it runs are met later; the swallowed exceptions make those,
            // and any unreadable folders, yield nothing instead of stopping the walk.
            var foldersQueue = new Queue<string>();
            foldersQueue.Enqueue(path);
            while (foldersQueue.Count > 0)
            {
                path = foldersQueue.Dequeue();

                try
                {
                    foreach (var subDir in Directory.GetDirectories(path))
                    {
                        foldersQueue.Enqueue(subDir);
                    }
                }
                catch (Exception)
                {
                    //
                }

                string[] files = null;
                try
                {
                    files = Directory.GetFiles(path, searchPattern);
                }
                catch (Exception)
                {
                    //
                }

                if (files != null)
                {
                    foreach (var file in files)
                    {
                        yield return file;
                    }
                }

                files = null;
            }
        }

        /// <summary>Gets the shortcut target file.</summary>
        /// <param name="shortcutFilename">The shortcut filename.</param>
        private static string GetShortcutTargetFile(string shortcutFilename)
        {
            // Any failure, or a name the shell cannot find, returns an empty string, and the
            // caller treats an empty string as "not related".
            try
            {
                var pathOnly = Path.GetDirectoryName(shortcutFilename);
                var filenameOnly = Path.GetFileName(shortcutFilename);
                var shellAppType = Type.GetTypeFromProgID("Shell.Application");
                var shell = Activator.CreateInstance(shellAppType);
                dynamic folder = shellAppType.InvokeMember("NameSpace", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] {pathOnly});
                dynamic folderItem = folder.ParseName(filenameOnly);
                if (folderItem != null)
                {
                    ShellLinkObject link = folderItem.GetLink;
                    return link.Path;
                }
            }
            catch
            {
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>Handles the Click event of the btnClean control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnClean_Click(object sender, EventArgs e)
        {
            CleanRegistry();
            foreach (var control in mainContainer.Panel2.Controls)
            {
                if (control.GetType() == typeof(KryptonTreeView))
                {
                    DeleteCheckedInTree((KryptonTreeView)control);

                    // For each folder tree, every .lnk anywhere under the common Start Menu is
                    // tested. A link counts when its target lies in the tree's root folder or in a
                    // subfolder of it, whatever the letter case.
                    var files = GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "*.lnk");
                    foreach (var file in files)
                    {
                        // On a match, the whole folder holding the shortcut is removed, not just
                        // the .lnk file, unless that folder is a shared Start Menu folder. Nodes[0]
                        // is the single root node added by ListDirectory.
                        DeleteParentDirectoryOfShortcutWithValidTarget(file, ((KryptonTreeView)control).Nodes[0].Text);
                    }

                    // Desktop shortcuts are matched by the same rule, but only the .lnk file
                    // itself is deleted, and only from the top level of the Desktop.
                    DeleteShortcutsFromSpecialFolder(Environment.SpecialFolder.Desktop, ((KryptonTreeView)control).Nodes[0].Text);
                }
            }

            // After one cleanup, the candidate lists, the select box and the Clean Up and Cancel
            // buttons are hidden, so cleanup runs once per instance. Only the report and Ok
            // remain.
            dgvRegistryCleanupCandidates.Visible = false;
            chbSelectItems.Visible = false;
            mainContainer.Panel2.Visible = false;

            txtReport.Visible = true;
            txtReport.Text = GenerateTextForReport();
            
            btnClean.Visible = false;
            btnOk.Visible = true;
            btnCancel.Visible = false;
            mainContainer.Visible = false;

            // A static flag read elsewhere tells the program list to reload after this form
            // closes.
            UcProgramUninstaller.IsNeedRefresh = true;
        }

        /// <summary>Generates the text for report.</summary>
        /// <value>The report text.</value>
        private string GenerateTextForReport()
        {
            var sbReport = new System.Text.StringBuilder();

            // Registry rows count only when Result is exactly "Deleted" or "Error"; file rows
            // depend on the Message text returned by DirectoryHelper.
            var deletedRegistry = Results.Where(x => x.Type.Equals("Registry") && x.Result.Equals("Deleted")).ToList();
            if (deletedRegistry.Any())
            {
                sbReport.AppendLine($"Total number of registry items removed: {deletedRegistry.Count()}");
                sbReport.AppendLine();

                sbReport.AppendLine($"List of removed registries:");
                sbReport.AppendLine();

                deletedRegistry.ForEach(x => sbReport.AppendLine(x.Path));
                sbReport.AppendLine();
            }

            var errorRegistry = Results.Where(x => x.Type == "Registry" && x.Result == "Error").ToList();
            if (errorRegistry.Any())
            {
                sbReport.AppendLine($"Total number of registry was not removed: {errorRegistry.Count()}");
            }

            var deletedFiles = Results.Where(x => x.Type == "File" && x.Result == "Deleted").ToList();
            if (deletedFiles.Any())
            {
                sbReport.AppendLine($"Total number of files deleted: {deletedFiles.Count()}");
                // Size is summed only over deleted files, so failed files add nothing to the freed
                // space shown.
                var size = BytesToSizeStringConverter.Convert(deletedFiles.Sum(x => x.Size), true);
                sbReport.AppendLine($"Total files size deleted: {size}");
            }

            var errorFiles = Results.Where(x => x.Type == "File" && x.Result == "Error").ToList();
            if (errorFiles.Any())
            {
                sbReport.AppendLine($"Total number of files was not deleted: {errorFiles.Count()}");
            }

            if (deletedFiles.Any())
            {
                sbReport.AppendLine();
                sbReport.AppendLine($"List of deleted files:");
                sbReport.AppendLine();
                deletedFiles.ForEach(x => sbReport.AppendLine(x.Path));
            }

            return sbReport.ToString();
        }

        /// <summary>Handles the Click event of the btnOk control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Ok closes first and then asks the host to refresh. Cancel instead asks the host to
            // show the main form before closing.
            Close();
            OnNeedRefresh();
        }

        /// <summary>Handles the CheckedChanged event of the chbSelectItems control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        ///   <see cref="EventArgs" /> instance containing the event data.
        /// </param>
        private void chbSelectItems_CheckedChanged(object sender, EventArgs e)
        {
            // The sender is the KryptonCheckBox chbSelectItems, and its state is copied to every
            // row's check cell.
            dgvRegistryCleanupCandidates.Rows
                .Cast<DataGridViewRow>()
                .Select(row => row.Cells[0] as DataGridViewCheckBoxCell)
                .ToList()
                .ForEach(x => x.Value = ((KryptonCheckBox)sender).Checked);
        }
        
        /// <summary>Handles the DataBindingComplete event of the dgvRegistryCleanupCandidates control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        ///   <see cref="DataGridViewBindingCompleteEventArgs" /> instance containing
        ///   the event data.
        /// </param>
        private void dgvRegistryCleanupCandidates_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Every bound row starts checked, matching the checked default of the select-all box
            // and of the tree nodes.
            dgvRegistryCleanupCandidates.Rows
                .Cast<DataGridViewRow>()
                .Select(row => row.Cells[0] as DataGridViewCheckBoxCell)
                .ToList()
                .ForEach(x => x.Value = true);
        }
    }
}
