/*
 * Stores settings as attributes in an XML document and saves them only when a value has changed. A
 * key such as "Window|width" becomes a path under the root element, here root, then Window, with
 * the last segment as the attribute name. The lookup and child listing stop at missing elements,
 * while SetProperty creates them. OnReady runs on every Load; it remembers the version stored in
 * the file and writes the current version, which marks the document dirty when the two differ. The
 * typed getters parse the string value and leave the output untouched on any failure.
 */
using System;
using System.Xml;
using System.Linq;
using System.IO;
using System.Collections.Generic;


namespace SerialCompanion
{
    //
    // Class wrapper for reading and savings configuration file.
    //
    public class ConfFile
    {
		string m_rootName;
        string m_filePath;
		XmlDocument m_doc;
        /// <summary>
        /// Set only when SetProperty really changes an attribute; Save returns early while it is
        /// false.
        /// </summary>
        bool m_dirty = false;
        /// <summary>
        /// Holds the version read from the file. The second constructor leaves it null when the
        /// file has none.
        /// </summary>
        string m_fileAssemblyVersion;

		public ConfFile(string rootName)
		{
            m_rootName = rootName;
            m_doc = new XmlDocument();
            m_fileAssemblyVersion = GitVersionInformation.AssemblySemFileVer;
        }

        public ConfFile(string rootName, string filePath)
        {
            m_rootName = rootName;
            m_doc = new XmlDocument();
            SetFilePath(filePath);
            // A missing file is not an error: Load returns false and the document starts empty
            // apart from the version attribute.
            Load();
        }

        public string Path { get {  return m_filePath; } }

        private void SetFilePath(string filePath)
        {
            m_filePath = filePath;
        }

        public void OnReady()
        {
            // record the assembly version with which the file was written.
            GetProperty("assemblyVersion", ref m_fileAssemblyVersion);

            // Update the version to the current one to be persistent if the file gets saved.
            SetProperty("assemblyVersion", GitVersionInformation.AssemblySemFileVer);
        }

        public bool Load()
        {
            if( m_filePath != null && File.Exists(m_filePath))
            {
                m_doc.Load(m_filePath);
                // OnReady also runs in the no-file branch, so even a new file gets its version
                // attribute on the first Save.
                OnReady();

                return true;
            }
            OnReady();

            return false;
        }

        public void Save()
        {
            if (!m_dirty)
                return;

            // make sure the folder exists; a bare file name has none and goes to the working folder
            string path = System.IO.Path.GetDirectoryName(m_filePath);
            if (path != "" && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";
            settings.OmitXmlDeclaration = false;

            XmlWriter writer = XmlWriter.Create(m_filePath, settings);
            m_doc.Save(writer);
            writer.Close();
            m_dirty = false;

        }

        public bool GetProperty(string key, ref string outVal)
        {
            if (m_doc == null)
                return false;
            
            // The root name is prefixed, so every key is resolved under the root element.
            List<string> keyLvl = (m_rootName + "|" + key).Split('|').ToList();

			string endKey = keyLvl[keyLvl.Count - 1];
			keyLvl.RemoveAt(keyLvl.Count - 1);

			XmlNode parent = m_doc;

			while (keyLvl.Count != 0)
			{
				XmlNode nextChild = null;
				// Only the first child with a matching name is followed, so duplicate sibling
				// elements after it are never read.
				foreach (XmlNode node in parent.ChildNodes)
				{
					if (node.Name != keyLvl[0])
						continue;

					keyLvl.RemoveAt(0);
					nextChild = node;
					break;
				}

				if (nextChild == null)
				{
					// the specified key is missing from the file.
					return false;
				}

				parent = nextChild;
			}

			// The final segment names an attribute on the last element, not a child element.
			string val = parent.Attributes[endKey]?.Value;
            if (val == null)
            {
                // the specified key is missing from the file.
                return false;
            }

            outVal = val;
            return true;
        }
        public bool GetProperty(string key, ref int outVal)
        {

            string str = "";
            if (!GetProperty(key, ref str))
                return false;

            int val;
            if (!Int32.TryParse(str, out val))
                return false;

            outVal = val;
            return true;
        }

        public bool GetProperty(string key, ref uint outVal)
        {

            string str = "";
            if (!GetProperty(key, ref str))
                return false;

            uint val;
            if (!UInt32.TryParse(str, out val))
                return false;

            outVal = val;
            return true;
        }

        public bool GetProperty(string key, ref short outVal)
        {

            int val = 0;
            if (!GetProperty(key, ref val))
                return false;

            // The cast keeps only the low 16 bits of the parsed int.
            outVal = (short)val;
            return true;
        }
        public bool GetProperty(string key, ref ushort outVal)
        {

            uint val = 0;
            if (!GetProperty(key, ref val))
                return false;

            outVal = (ushort)val;
            return true;
        }

        public bool GetProperty(string key, ref bool outVal)
        {

            string str = "";
            if (!GetProperty(key, ref str))
                return false;

            bool val;
            if (!Boolean.TryParse(str, out val))
                return false;

            outVal = val;
            return true;
        }

        public bool GetProperty<TEnum>(string key, ref TEnum outVal) where TEnum : Enum
        {

            string str = "";
            if (!GetProperty(key, ref str))
                return false;

            // Names are compared case-insensitively. Numeric strings match no name, so only names
            // are accepted.
            foreach (var val in Enum.GetNames(typeof(TEnum)))
            {
                if (val.Equals(str, StringComparison.CurrentCultureIgnoreCase))
                {
                    outVal = (TEnum)Enum.Parse(typeof(TEnum), str, true);
                    return true;
                }
            }
            return false;
        }

        public void SetProperty(string key, string value)
        {

            if (m_doc == null)
            {
                m_doc = new XmlDocument();
            }

            List<string> keyLvl = (m_rootName + "|" + key).Split('|').ToList<string>();

            string endKey = keyLvl[keyLvl.Count - 1];
            keyLvl.RemoveAt(keyLvl.Count - 1);

            XmlNode parent = m_doc;

            while (keyLvl.Count > 0)
            {
                XmlNode nextChild = null;
                foreach (XmlNode node in parent.ChildNodes)
                {
                    if (node.Name != keyLvl[0])
                        continue;

                    keyLvl.RemoveAt(0);
                    nextChild = node;
                    break;
                }

                if (nextChild == null)
                {
                    // key missing, create new node/
                    XmlNode newNode = m_doc.CreateElement(keyLvl[0]);
                    keyLvl.RemoveAt(0);
                    parent.AppendChild(newNode);

                    nextChild = newNode;
                }

                parent = nextChild;
            }

            string val = parent.Attributes[endKey]?.Value;
            if (val != null)
            {
                // ignore if the value do not change.
                if (val == value)
                    return;
            }
            ((XmlElement)parent).SetAttribute(endKey, value);

            m_dirty = true;
        }

        public void SetProperty(string key, int value)
        {

            SetProperty(key, value.ToString());
        }

        public void SetProperty(string key, Enum value)
        {

            SetProperty(key, value.ToString());

        }

        public void SetProperty(string key, bool value)
        {

            SetProperty(key, value.ToString());

        }

        public List<string> GetChildren(string key)
		{
            List<string> childrens = new List<string>();
			if (m_doc == null )
				return childrens;

			// Unlike GetProperty, every segment of the key is treated as an element.
			List<string> keyLvl = (m_rootName + "|" + key).Split('|').ToList();

			XmlNode parent = m_doc;

	
			while (keyLvl.Count != 0)
			{
				XmlNode nextChild = null;
				foreach (XmlNode node in parent.ChildNodes)
				{
					if (node.Name != keyLvl[0])
						continue;

					keyLvl.RemoveAt(0);
					nextChild = node;
					break;
				}

				if (nextChild == null)
				{
					// the specified key is missing from the file.
					return childrens;
				}

				parent = nextChild;
			}

			foreach (XmlNode node in parent.ChildNodes)
			{
                // XmlNode.Name is used as it is, so non-element children appear under names such
                // as "#comment".
                childrens.Add(node.Name);
			}

			return childrens;
		}

	}

}
