/*
 * Keeps one XML settings document in memory for the object's whole lifetime. The constructor
 * either loads the file or starts an empty profile root. The getters find an entry by its section
 * and entry name attributes and fall back to the caller's default. SetValue creates, updates or
 * removes entries and marks the document as changed. Nothing reaches the disk until Dispose, which
 * rewrites the whole file only after a change, so changes made without a later Dispose are lost.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MPDisplayUtils
{
    /// <summary>
    /// A settings file of named sections holding named entries:
    /// &lt;profile&gt;&lt;section name="..."&gt;&lt;entry name="..."&gt;value&lt;/entry&gt;&lt;/section&gt;&lt;/profile&gt;.
    /// Reads give the default when the file, section or key is absent, or the value does not
    /// parse; changes are written to the file on Dispose.
    /// </summary>
    public class MPD_Xml : IDisposable
    {
        private readonly XDocument document;
        private bool changed;

        public MPD_Xml(string fileName)
        {
            FileName = fileName;
            if (File.Exists(fileName))
            {
                using (FileStream stream = File.OpenRead(fileName))
                    document = XDocument.Load(stream);
            }
            else
                document = new XDocument(new XElement("profile"));
        }

        public string FileName { get; private set; }

        public string GetValueAsString(string section, string key, string defaultValue)
        {
            XElement entry = GetEntry(section, key, false);
            // An entry that exists but is empty gives "" and not the default, because only a
            // missing entry falls back.
            return entry == null ? defaultValue : entry.Value;
        }

        public bool GetValueAsBool(string section, string key, bool defaultValue)
        {
            bool value;
            // Asking for null as the string default makes a missing entry fail TryParse, so one
            // default covers both absent and unparsable values.
            return bool.TryParse(GetValueAsString(section, key, null), out value) ? value : defaultValue;
        }

        public int GetValueAsInt(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetValueAsString(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Stores the value as invariant text; null removes the entry, so its default applies again.
        /// </summary>
        public void SetValue(string section, string key, object value)
        {
            // An entry is created only when a value is stored, so removing a key that was never
            // set adds nothing, and entry can be null only on that removal path.
            XElement entry = GetEntry(section, key, value != null);
            if (value == null)
                entry?.Remove();
            else
                entry.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
            changed = true;
        }

        private XElement GetEntry(string section, string key, bool create)
        {
            // The first section with a matching name wins, and any later duplicate in a
            // hand-edited file is never read or written.
            XElement sectionElement = document.Root.Elements("section").FirstOrDefault(s => (string)s.Attribute("name") == section);
            if (sectionElement == null && create)
                document.Root.Add(sectionElement = new XElement("section", new XAttribute("name", section)));
            XElement entry = sectionElement?.Elements("entry").FirstOrDefault(e => (string)e.Attribute("name") == key);
            if (entry == null && create)
                sectionElement.Add(entry = new XElement("entry", new XAttribute("name", key)));
            return entry;
        }

        public void Dispose()
        {
            if (!changed)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(FileName.Replace('\\', Path.DirectorySeparatorChar)));
            using (FileStream stream = File.Create(FileName))
                document.Save(stream);
            // Resetting the flag means a second Dispose writes nothing.
            changed = false;
        }
    }
}
