/*
 * Saves and restores the state of the option controls and the cleaning tree in settings.xml, and
 * keeps a small user.config with first-launch data. It also adds or removes the program's Run
 * entry in the current user's registry. settings.xml is a flat list of elements inside two wrapper
 * elements; each is named after a control or a tree node's Tag and holds a True/False value, combo
 * text or a date. The readers walk it with XmlTextReader and depend on each element being followed
 * directly by its text and its end tag. SaveSettings writes controls before tree nodes, and
 * ReadSettingsTreeXMLFile relies on that order for the real-time cleaner switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.Enums;
using static ValsaTo.Core.Helper;
using Microsoft.Win32;
using Application = System.Windows.Forms.Application;
using CheckBox = System.Windows.Forms.CheckBox;

namespace ValsaTo.Core
{
    public static class Settings
    {
        /// <summary>
        /// Both files live in a folder named after the product under Helper.AppData. In this class
        /// only the DirectoryNotFoundException handlers of the two read methods create that folder.
        /// </summary>
        private static readonly string SettingsPath = Helper.AppData + "\\" + Application.ProductName +
                                                      "\\settings.xml";

        private static readonly string UserConfigPath = Helper.AppData + "\\" + Application.ProductName +
                                                        "\\user.config";

        private const string SubKeyRunPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        private const string DateTimeFormat = "dd.MM.yyyy HH:mm";

        /// <summary>
        /// Controls with these names are neither saved nor restored, and a container with one of
        /// these names is skipped along with all its children. SaveTreeSettings also drops any
        /// stored element with one of these names.
        /// </summary>
        private static readonly List<string> ExceptControlNames = new List<string>
        {
            "chbSelectExtensions", "chlbReport", "chbExpertMode", "chbSelectReportItems"
        };

        /// <summary>
        /// Writes the file only when it is absent, so an existing firstLaunch value is never reset.
        /// Failures, such as a missing folder, are only logged.
        /// </summary>
        public static void CreateUserSettings()
        {
            try
            {
                if (!File.Exists(UserConfigPath))
                {
                    var userSettingsDocument = new XDocument(
                        new XElement("userSettings",
                            new XElement("firstLaunch", "True")));
                    userSettingsDocument.Save(UserConfigPath);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Error while creating user.config: " + ex.Message);
            }
        }


        /// <summary>
        /// Returns an empty string on any failure, including a missing file or a missing element,
        /// because the null reference from Element is caught as well.
        /// </summary>
        public static string GetUserSetting(string nodeName)
        {
            string nodeValue = "";

            try
            {
                XDocument userSettingsDocument = XDocument.Load(UserConfigPath);
                nodeValue = userSettingsDocument.Element("userSettings").Element(nodeName).Value;
            }
            catch (Exception ex)
            {
                Log.Error("Error while reading user.config: " + ex.Message);
            }

            return nodeValue;
        }

        /// <summary>
        /// The element must already exist. A missing one throws inside the try, is logged, and
        /// nothing is written. The whole file is loaded and saved on each call.
        /// </summary>
        public static void SetUserSetting(string nodeName, string value)
        {
            try
            {
                XDocument userSettingsDocument = XDocument.Load(UserConfigPath);
                userSettingsDocument.Element("userSettings").Element(nodeName).Value = value;
                userSettingsDocument.Save(UserConfigPath);
            }
            catch (Exception ex)
            {
                Log.Error("Error while changing user.config: " + ex.Message);
            }
        }

        /// <summary>
        /// settingName goes into an XPath descendant step, so it must be a valid element name, and
        /// the first element with that name anywhere in the file is used. Unlike the other readers,
        /// a missing file or malformed XML throws to the caller.
        /// </summary>
        public static string ReadSetting(string settingName)
        {
            var xdoc = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the file are not
            // fetched.
            xdoc.XmlResolver = null;
            xdoc.Load(SettingsPath);

            XmlNode node = xdoc.SelectSingleNode(string.Format("descendant::{0}", settingName));

            if (node == null)
            {
                return string.Empty;
            }

            return node.InnerText;
        }

        /// <summary>
        /// Only changes an element that already exists. An unknown name leaves the content as it
        /// was, but the file is still saved.
        /// </summary>
        public static void WriteSetting(string settingName, string settingValue)
        {
            var xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(SettingsPath);

            XmlNode node = xdoc.SelectSingleNode(string.Format("descendant::{0}", settingName));

            if (node != null)
            {
                node.InnerText = settingValue;
            }

            xdoc.Save(SettingsPath);
        }

        /// <summary>
        /// Replaces the whole file: control values first, then the tree's leaf nodes.
        /// WriteEndDocument closes both wrapper elements that are still open.
        /// </summary>
        public static void SaveSettings(Control control, IList nodes)
        {
            try
            {
                // A null encoding makes XmlTextWriter write UTF-8 with no encoding attribute in
                // the declaration.
                var textWriter = new XmlTextWriter(SettingsPath, null);
                textWriter.WriteStartDocument();
                textWriter.WriteComment("Settings for loading the application");
                textWriter.WriteStartElement("ValsaTo");
                textWriter.WriteStartElement("r", "ToClean", "urn:ToRecord");

                SaveElements(control, textWriter);
                SaveTreeView(nodes, textWriter);

                textWriter.WriteEndDocument();
                textWriter.Close();
            }
            catch (Exception e)
            {
                Log.Error(LogMessages.UnknownException, e);
            }
        }

        /// <summary>
        /// Rewrites settings.xml with the tree's current checks while keeping every stored control
        /// value. The file must already exist; if it is missing, the error is caught and logged and
        /// nothing is written.
        /// </summary>
        public static void SaveTreeSettings(IList nodes)
        {
            try
            {
                var keptValues = new Dictionary<string, string>();
                // XmlTextReader.Name returns the qualified name, hence "r:ToClean", and "xml" is
                // the name of the declaration node. Comments and text nodes have empty names and
                // fail the check below.
                var wrapperNames = new List<string> {"r:ToClean", "ValsaTo", "xml"};

                using (var textReader = new XmlTextReader(SettingsPath))
                {
                    textReader.XmlResolver = null;

                    while (textReader.Read())
                    {
                        textReader.MoveToElement();

                        if (!string.IsNullOrEmpty(textReader.Name) && !ExceptControlNames.Contains(textReader.Name) &&
                            !wrapperNames.Contains(textReader.Name))
                        {
                            string key = textReader.Name;

                            // Names that match tree node tags are dropped here because
                            // SaveTreeView writes them fresh. For a kept element, the two Reads
                            // step onto its text and then its end tag, so that end tag is not seen
                            // again as a new name.
                            if (GetNode(nodes, key) == null)
                            {
                                textReader.Read();

                                // Add throws on a name stored twice. The exception leaves the loop
                                // and is logged, and the file is not rewritten.
                                keptValues.Add(key, textReader.Value);

                                textReader.Read();
                            }
                        }
                    }

                    textReader.Close();
                }

                using (var textWriter = new XmlTextWriter(SettingsPath, null))
                {
                    textWriter.WriteStartDocument();
                    textWriter.WriteComment("Settings for loading the application");
                    textWriter.WriteStartElement("ValsaTo");
                    textWriter.WriteStartElement("r", "ToClean", "urn:ToRecord");

                    // Kept values are written first, in the order they were read, followed by the
                    // tree nodes, which matches the layout SaveSettings produces.
                    foreach (var entry in keptValues)
                    {
                        textWriter.WriteStartElement(entry.Key);
                        textWriter.WriteString(entry.Value);
                        textWriter.WriteEndElement();
                    }

                    SaveTreeView(nodes, textWriter);
                    
                    textWriter.WriteEndDocument();
                    textWriter.Close();
                }
            }
            catch (Exception e)
            {
                Log.Error(LogMessages.UnknownException, e);
            }
        }

        /// <summary>
        /// Only leaf nodes with a Tag are written, using the Tag as the element name and "True" or
        /// "False" as the text; tagged parent nodes are only walked. Each call has its own try, so
        /// a failure, such as a Tag that is not a valid XML name, stops that level and its subtrees
        /// while the caller's level carries on.
        /// </summary>
        private static void SaveTreeView(IList nodes, XmlTextWriter textWriter)
        {
            try
            {
                foreach (TreeNode node in nodes)
                {
                    if (node != null)
                    {
                        if (node.Tag != null && node.Nodes.Count == 0)
                        {
                            textWriter.WriteStartElement(node.Tag.ToString());
                            textWriter.WriteString(node.Checked.ToString());
                            textWriter.WriteEndElement();
                        }

                        if (node.Nodes.Count > 0)
                        {
                            SaveTreeView(node.Nodes, textWriter);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Walks the control tree depth first and writes one element per handled check box, radio
        /// button, combo box or date picker, named after the control. Group boxes are entered
        /// through their Panel and every other control through its own Controls, so nested
        /// containers of any type are covered. As in SaveTreeView, the try in each call limits a
        /// failure to one level.
        /// </summary>
        private static void SaveElements(Control control, XmlTextWriter textWriter)
        {
            try
            {
                foreach (Control ctrlItem in control.Controls)
                {
                    if (ExceptControlNames.Contains(ctrlItem.Name))
                        continue;

                    var checkBox = ctrlItem as CheckBox;

                    if (checkBox != null)
                    {
                        textWriter.WriteStartElement(checkBox.Name);
                        textWriter.WriteString(checkBox.Checked.ToString());
                        textWriter.WriteEndElement();
                    }
                    else
                    {
                        var kryptonCheckBox = ctrlItem as KryptonCheckBox;

                        if (kryptonCheckBox != null)
                        {
                            textWriter.WriteStartElement(kryptonCheckBox.Name);
                            textWriter.WriteString(kryptonCheckBox.Checked.ToString());
                            textWriter.WriteEndElement();
                        }
                        else
                        {
                            var radioButton = ctrlItem as KryptonRadioButton;

                            if (radioButton != null)
                            {
                                textWriter.WriteStartElement(radioButton.Name);
                                textWriter.WriteString(radioButton.Checked.ToString());
                                textWriter.WriteEndElement();
                            }
                            else
                            {
                                var comboBox = ctrlItem as KryptonComboBox;
                                if (comboBox != null)
                                {
                                    textWriter.WriteStartElement(comboBox.Name);
                                    // With nothing selected, the literal "10" is stored, so
                                    // reading it back tries to select an item equal to "10".
                                    if (comboBox.SelectedItem != null)
                                        textWriter.WriteString(comboBox.SelectedItem.ToString());
                                    else textWriter.WriteString("10");
                                    textWriter.WriteEndElement();
                                }
                                else
                                {
                                    var dateTimePicker = ctrlItem as KryptonDateTimePicker;
                                    if (dateTimePicker != null)
                                    {
                                        textWriter.WriteStartElement(dateTimePicker.Name);
                                        // Stored to the minute in the invariant culture. Seconds
                                        // are dropped, so 14:35:50 is read back as 14:35:00.
                                        textWriter.WriteString(dateTimePicker.Value.ToString(DateTimeFormat, CultureInfo.InvariantCulture));
                                        textWriter.WriteEndElement();
                                    }
                                    else
                                    {
                                        var groupBox = ctrlItem as KryptonGroupBox;
                                        if (groupBox != null)
                                        {
                                            SaveElements(groupBox.Panel, textWriter);
                                        }
                                        else
                                        {
                                            // Any other control, container or not, is searched for
                                            // nested controls; a control with no children simply
                                            // writes nothing.
                                            SaveElements(ctrlItem, textWriter);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Applies stored checks to the tree's leaf nodes by matching element names against node
        /// Tags. Only entries after chkRTMCleaner in the file see isRealTimeCleanerOff, and
        /// SaveSettings writes controls before tree nodes. A missing file or folder checks the
        /// chbEmptyRegistryKeys node as a default.
        /// </summary>
        public static ReadSettingsXMLFileResult ReadSettingsTreeXMLFile(TreeView treeCleaningTools)
        {
            try
            {
                var isRealTimeCleanerOff = false;

                using (var textReader = new XmlTextReader(SettingsPath))
                {
                    textReader.XmlResolver = null;

                    // This first Read consumes the first node, normally the XML declaration,
                    // before the loop begins.
                    textReader.Read();

                    while (textReader.Read())
                    {
                        // MoveToElement changes the position only when the reader is on an
                        // attribute. This loop never moves onto attributes, so the position stays
                        // the same.
                        textReader.MoveToElement();

                        if (string.IsNullOrEmpty(textReader.Name)) continue;

                        string name = textReader.Name;

                        if (name == "chkRTMCleaner")
                        {
                            // Read steps onto the element's text, and the second Read below steps
                            // onto its end tag. A value that is not a boolean leaves the flag as
                            // it was.
                            textReader.Read();

                            bool isRealTimeCleanerEnabled;

                            if (bool.TryParse(textReader.Value, out isRealTimeCleanerEnabled))
                            {
                                isRealTimeCleanerOff = !isRealTimeCleanerEnabled;
                            }

                            textReader.Read();
                        }
                        else
                        {
                            TreeNode node = GetNode(treeCleaningTools.Nodes, name);

                            // With the switch off, children of the chkRTMCleaner node keep their
                            // current checks instead of the stored ones. The skipped element's
                            // text node has an empty name and its end tag is skipped the same way,
                            // so the reader stays in step.
                            if (isRealTimeCleanerOff && node != null && node.Parent != null && node.Parent.Tag != null &&
                                node.Parent.Tag.ToString() == "chkRTMCleaner")
                            {
                                continue;
                            }

                            // Parent nodes and names with no matching Tag are ignored, and so are
                            // end tags.
                            if (node != null && node.Nodes.Count == 0)
                            {
                                textReader.Read();

                                bool isNodeChecked;

                                if (bool.TryParse(textReader.Value, out isNodeChecked))
                                {
                                    node.Checked = isNodeChecked;
                                }

                                textReader.Read();
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {
                TreeNode node = GetNode(treeCleaningTools.Nodes, "chbEmptyRegistryKeys");

                if (node != null)
                {
                    node.Checked = true;
                }

                // FileNotFoundError tells the caller that no settings exist yet; only the single
                // default check above has been applied.
                return ReadSettingsXMLFileResult.FileNotFoundError;
            }
            catch (DirectoryNotFoundException)
            {
                TreeNode node = GetNode(treeCleaningTools.Nodes, "chbEmptyRegistryKeys");

                if (node != null)
                {
                    node.Checked = true;
                }

                // The folder is created so a later save can write the file, and OtherError is
                // returned rather than FileNotFoundError.
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));

                return ReadSettingsXMLFileResult.OtherError;
            }
            catch (Exception e)
            {
                Log.Error(LogMessages.UnknownException, e);
                return ReadSettingsXMLFileResult.OtherError;
            }

            return ReadSettingsXMLFileResult.Success;
        }

        /// <summary>
        /// Restores control values by finding each element's control by Name anywhere below
        /// controls, using the first match. Elements with unknown or excluded names are skipped.
        /// Error handling matches ReadSettingsTreeXMLFile, except that no default check is applied.
        /// </summary>
        public static ReadSettingsXMLFileResult ReadSettingsXMLFile(Control.ControlCollection controls)
        {
            try
            {
                using (var textReader = new XmlTextReader(SettingsPath))
                {
                    textReader.XmlResolver = null;

                    textReader.Read();

                    while (textReader.Read())
                    {
                        textReader.MoveToElement();

                        if (string.IsNullOrEmpty(textReader.Name) || ExceptControlNames.Contains(textReader.Name))
                            continue;

                        // Find with searchAllChildren set to true looks through nested containers,
                        // mirroring how SaveElements descends into them.
                        var control = controls.Find(textReader.Name, true).FirstOrDefault();

                        if (control == null)
                            continue;

                        var checkBox = control as CheckBox;

                        if (checkBox != null)
                        {
                            // Each handled type follows the same steps: Read onto the text, apply
                            // it if it parses, then Read onto the end tag. A control of an
                            // unhandled type leaves the reader on the element, and its text and
                            // end tag are passed over by the name checks.
                            textReader.Read();

                            bool result;
                            if (bool.TryParse(textReader.Value, out result))
                            {
                                checkBox.Checked = result;
                            }

                            textReader.Read();
                        }
                        else
                        {
                            var kryptonCheckBox = control as KryptonCheckBox;

                            if (kryptonCheckBox != null)
                            {
                                textReader.Read();

                                bool result;
                                if (bool.TryParse(textReader.Value, out result))
                                {
                                    kryptonCheckBox.Checked = result;
                                }

                                textReader.Read();
                            }
                            else
                            {
                                var radioButton = control as KryptonRadioButton;

                                if (radioButton != null)
                                {
                                    textReader.Read();

                                    bool result;
                                    if (bool.TryParse(textReader.Value, out result))
                                    {
                                        radioButton.Checked = result;
                                    }

                                    textReader.Read();
                                }
                                else
                                {
                                    var comboBox = control as KryptonComboBox;

                                    if (comboBox != null)
                                    {
                                        textReader.Read();

                                        // The stored text is assigned directly as the selected
                                        // item without any parsing.
                                        comboBox.SelectedItem = textReader.Value;

                                        textReader.Read();
                                    }
                                    else
                                    {
                                        var dateTimePicker = control as KryptonDateTimePicker;

                                        if (dateTimePicker != null)
                                        {
                                            textReader.Read();

                                            DateTime result;
                                            // Parsed with the same format and culture used when
                                            // saving; a value in any other format leaves the
                                            // picker unchanged.
                                            if (DateTime.TryParseExact(textReader.Value, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                                            {
                                                dateTimePicker.Value = result;
                                            }

                                            textReader.Read();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    textReader.Close();
                }
            }
            catch (FileNotFoundException)
            {
                return ReadSettingsXMLFileResult.FileNotFoundError;
            }
            catch (DirectoryNotFoundException)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));

                return ReadSettingsXMLFileResult.OtherError;
            }
            catch (Exception e)
            {
                Log.Error(LogMessages.UnknownException, e);
                return ReadSettingsXMLFileResult.OtherError;
            }

            return ReadSettingsXMLFileResult.Success;
        }

        /// <summary>
        /// Depth-first search by Tag string, not by FullPath. The first match wins, and null is
        /// returned if nothing matches.
        /// </summary>
        private static TreeNode GetNode(IList treeNodeCollection, string tag)
        {
            TreeNode node = null;

            foreach (TreeNode child in treeNodeCollection)
            {
                if (child.Tag != null && child.Tag.ToString() == tag)
                {
                    node = child;
                    break;
                }

                if (child.Nodes.Count > 0)
                {
                    node = GetNode(child.Nodes, tag);

                    if (node != null)
                    {
                        break;
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Adds or removes the current user's Run entry named after the product. Turning it off
        /// also removes the "ValsaToPro" entry.
        /// </summary>
        public static void SetStartupOptions(bool startOnStartup)
        {
            // ModifyRegistry changes the registry only in the Clean state (otherwise it records a
            // preview), so the Run entry is written in it and the state is put back after.
            var cached = VelroTro.Modify.CleanState;
            VelroTro.Modify.CleanState = CleaningState.Clean;
            // Stores the executable's full path under the product name, so the entry points at
            // whatever path the program ran from when this option was last turned on.
            if (startOnStartup)
            {
                try
                {
                    //  And do a registry start method
                    ModifyRegistry.Write(
                        Registry.CurrentUser,
                        SubKeyRunPath,
                        Application.ProductName,
                        Application.ExecutablePath,
                        RegistryValueKind.String);
                }
                catch (Exception e)
                {
                    Log.Error("Set (write) startup exception!", e);
                }
            }
            else
            {
                try
                {
                    //  Remove the registry start method
                    ModifyRegistry.DeleteValue(
                        Registry.CurrentUser,
                        SubKeyRunPath,
                        Application.ProductName,
                        RegistryBackup.RegistryKeySource.None, false);
                    ModifyRegistry.DeleteValue(
                        Registry.CurrentUser,
                        SubKeyRunPath,
                        "ValsaToPro",
                        RegistryBackup.RegistryKeySource.None, false);
                }
                catch (Exception e)
                {
                    Log.Error("Remove (delete) startup exception!", e);
                }
            }
            // Reached on both branches because each catches its own exception, so the previous
            // state is restored even when the registry call fails.
            VelroTro.Modify.CleanState = cached;
        }
    }
}
