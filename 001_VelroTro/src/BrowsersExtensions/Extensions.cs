using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Linq;
using BrowsersExtensions.Browsers;
using Microsoft.Win32;
using ValsaTo.Core;

namespace BrowsersExtensions
{
    /// <summary>
    /// One installed browser add-on: an Internet Explorer toolbar (a value under a Toolbar key) or
    /// helper object (a key under Browser Helper Objects), or an extension folder (a Firefox .xpi
    /// file) in a browser profile. ToString is its line in the list.
    /// </summary>
    public class BrowserExtension
    {
        public string Name { get; set; }
        public string Browser { get; set; }
        public string Path { get; set; }
        public RegistryKey Root { get; set; }
        public string KeyPath { get; set; }
        /// <summary>
        /// The toolbar's value under KeyPath; null for a helper object, whose whole key goes.
        /// </summary>
        public string ValueName { get; set; }

        public override string ToString() => Name + " - " + Browser;

        /// <summary>
        /// Removes it through ModifyRegistry (which records the .reg backup) or ModifyFileSystem; both
        /// delete only in the Clean state.
        /// </summary>
        public void Remove()
        {
            if (Root != null && ValueName != null)
                ModifyRegistry.DeleteValue(Root, KeyPath, ValueName);
            else if (Root != null)
                ModifyRegistry.DeleteKey(Root, KeyPath, KeyPath.Substring(KeyPath.LastIndexOf('\\') + 1));
            else if (File.Exists(Path))
                ModifyFileSystem.DeleteFile(Path);
            else
                ModifyFileSystem.ClearDirectory(Path);
        }
    }

    /// <summary>
    /// Lists what the Toolbars and Plugins tools show.
    /// </summary>
    public static class BrowserExtensions
    {
        private const string ToolbarKey = @"Software\Microsoft\Internet Explorer\Toolbar";
        private const string HelperObjectsKey = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";

        /// <summary>
        /// The toolbars and helper objects registered for Internet Explorer, for the machine and the
        /// user, named by their CLSID's default value.
        /// </summary>
        public static List<BrowserExtension> GetToolbars()
        {
            var result = new List<BrowserExtension>();
            foreach (var root in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                try
                {
                    using (var key = root.OpenSubKey(ToolbarKey))
                        foreach (var clsid in key?.GetValueNames().Where(n => n.StartsWith("{")) ?? Enumerable.Empty<string>())
                            result.Add(new BrowserExtension { Name = ClassName(clsid), Browser = "Internet Explorer toolbar", Root = root, KeyPath = ToolbarKey, ValueName = clsid });
                    using (var key = root.OpenSubKey(HelperObjectsKey))
                        foreach (var clsid in key?.GetSubKeyNames() ?? new string[0])
                            result.Add(new BrowserExtension { Name = ClassName(clsid), Browser = "Internet Explorer helper object", Root = root, KeyPath = HelperObjectsKey + "\\" + clsid });
                }
                catch (Exception e)
                {
                    Helper.Log.Error(root.Name, e);
                }
            }
            return result;
        }

        /// <summary>
        /// The extensions in the profiles of the Chromium-based browsers (Extensions\id\version)
        /// and of Firefox (extensions\id.xpi or a folder), named by their manifest.
        /// </summary>
        public static List<BrowserExtension> GetPlugins()
        {
            var result = new List<BrowserExtension>();
            foreach (var browser in new[] { GoogleChrome.Chrome, Brave.BraveBrowser, Opera.OperaBrowser, MicrosoftEdge.MSEdge })
            {
                foreach (var profile in Folders(browser.UserData))
                {
                    foreach (var folder in Folders(Path.Combine(profile, "Extensions")))
                    {
                        var version = Folders(folder).LastOrDefault(v => File.Exists(Path.Combine(v, "manifest.json")));
                        if (version != null)
                            result.Add(new BrowserExtension { Name = ManifestName(version, null) ?? Path.GetFileName(folder), Browser = browser.BrowserName + " (" + Path.GetFileName(profile) + ")", Path = folder });
                    }
                }
            }

            foreach (var profile in Folders(Path.Combine(Helper.AppData, @"Mozilla\Firefox\Profiles")))
            {
                var extensions = Path.Combine(profile, "extensions");
                var items = Folders(extensions).Concat(Directory.Exists(extensions) ? Directory.GetFiles(extensions, "*.xpi") : new string[0]);
                foreach (var item in items)
                {
                    string name = null;
                    try
                    {
                        if (File.Exists(item))
                            using (var xpi = new ZipArchive(File.OpenRead(item)))
                                name = ManifestName(null, xpi);
                        else
                            name = ManifestName(item, null);
                    }
                    catch (Exception e)
                    {
                        Helper.Log.Error(item, e);
                    }
                    result.Add(new BrowserExtension { Name = name ?? Path.GetFileNameWithoutExtension(item), Browser = "Mozilla Firefox (" + Path.GetFileName(profile) + ")", Path = item });
                }
            }
            return result;
        }

        private static string[] Folders(string path) => Directory.Exists(path) ? Directory.GetDirectories(path).OrderBy(d => d).ToArray() : new string[0];

        private static string ClassName(string clsid)
        {
            using (var key = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + clsid))
            {
                var name = key?.GetValue("") as string;
                return string.IsNullOrEmpty(name) ? clsid : name;
            }
        }

        /// <summary>
        /// The manifest's name from a folder or a zip; a "__MSG_key__" name is looked up in the
        /// messages of the manifest's default locale. Null when there is no manifest or it can't be read.
        /// </summary>
        private static string ManifestName(string folder, ZipArchive zip)
        {
            Func<string, XElement> json = file =>
            {
                var stream = zip != null ? zip.GetEntry(file)?.Open() : File.Exists(Path.Combine(folder, file)) ? File.OpenRead(Path.Combine(folder, file)) : null;
                if (stream == null) return null;
                using (stream)
                using (var reader = JsonReaderWriterFactory.CreateJsonReader(stream, XmlDictionaryReaderQuotas.Max))
                    return XElement.Load(reader);
            };
            try
            {
                var manifest = json("manifest.json");
                var name = manifest?.Element("name")?.Value;
                if (name != null && name.StartsWith("__MSG_") && name.EndsWith("__"))
                {
                    var key = name.Substring(6, name.Length - 8);
                    var messages = json("_locales/" + manifest.Element("default_locale")?.Value + "/messages.json");
                    var message = messages?.Elements().FirstOrDefault(e => string.Equals((string)e.Attribute("item") ?? e.Name.LocalName, key, StringComparison.OrdinalIgnoreCase));
                    name = message?.Element("message")?.Value ?? name;
                }
                return name;
            }
            catch (Exception e)
            {
                Helper.Log.Error(folder, e);
                return null;
            }
        }
    }
}
