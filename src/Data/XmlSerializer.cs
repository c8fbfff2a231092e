using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BRASATEC.Data
{
    /// <summary>
    /// A generic class to encapsulate Xml save / load functions
    /// </summary>
    /// <typeparam name="T">The Object type you would like to load or save</typeparam>
    public static class XmlSerializer<T>
    {
        /// <summary>
        /// Write the object to the specified file
        /// </summary>
        /// <param name="strFile">The Xml file to write to (full path)</param>
        /// <param name="t">The Object you wish to serialize</param>
        /// <param name="strDefaultNamespace">The default namespace</param>
        /// <remarks>
        /// No support for additional types (see XmlSerializer documentation)
        /// </remarks>
        public static void WriteToFile(string strFile, T t, string strDefaultNamespace = "")
        {
            // An empty extra-types array serializes typeof(T) alone.
            WriteToFile(strFile, t, new System.Type[0], strDefaultNamespace);
        }
        /// <summary>
        /// Write the object to the specified file (alloow for dynamic types)
        /// </summary>
        /// <param name="strFile">The Xml file to write to (full path)</param>
        /// <param name="t">The Object you wish to serialize</param>
        /// <param name="strDefaultNamespace">The default namespace</param>
        /// <param name="types">Additional types needed by the XML object</param>
        public static void WriteToFile(string strFile, T t, System.Type[] types, 
            string strDefaultNamespace = "")
        {
            // An empty XmlRootAttribute uses the type's own root name. The namespace is applied as
            // the default for every element.
            XmlSerializer ser = new XmlSerializer(typeof(T), new XmlAttributeOverrides(), types,
                    new XmlRootAttribute(), strDefaultNamespace);
            // The writer is not in a using block. If Serialize throws, the file handle stays open
            // until finalization.
            System.Xml.XmlTextWriter stream = new XmlTextWriter(strFile, Encoding.UTF8);
            // Indented output only affects layout. Readers here ignore whitespace between
            // elements.
            stream.Formatting = System.Xml.Formatting.Indented;
            ser.Serialize(stream, t);
            stream.Close();
        }
        /// <summary>
        /// Read the object from the specified file
        /// </summary>
        /// <param name="strFile">The Xml file to read from (full path)</param>
        /// <param name="strDefaultNamespace">The default namespace</param>
        /// <returns>A valid object, if the file was correct</returns>
        public static T ReadFromFile(string strFile, string strDefaultNamespace = "")
        {
            // Reading needs the same extra types and namespace that were used for writing.
            return ReadFromFile(strFile, new System.Type[0], strDefaultNamespace);
        }
        /// <summary>
        /// Read the object from the specified file (allow for dynamic types)
        /// </summary>
        /// <param name="strFile">The Xml file to read from (full path)</param>
        /// <param name="strDefaultNamespace">The default namespace</param>
        /// <param name="types">Additional types needed by the XML object</param>
        /// <returns>A valid object, if the file was correct</returns>
        public static T ReadFromFile(string strFile, System.Type[] types,
            string strDefaultNamespace = "")
        {
            // A new XmlSerializer is built on each call, because these constructor overloads are
            // not cached by the framework.
            XmlSerializer ser = new XmlSerializer(typeof(T), new XmlAttributeOverrides(), types,
                    new XmlRootAttribute(), strDefaultNamespace);
            // The reader is not in a using block. It stays open if Deserialize throws.
            XmlTextReader stream = new XmlTextReader(strFile);
            // A null resolver stops external DTDs and entities from being fetched while reading.
            stream.XmlResolver = null;
            T t = (T)ser.Deserialize(stream);
            stream.Close();
            return t;
        }

        /// <summary>
        /// Serialize a type to string
        /// </summary>
        /// <param name="t">The Object you wish to serialize</param>
        /// <param name="strDefaultNamespace">The default namespace</param>
        /// <returns></returns>
        public static string WriteToString(T t, string strDefaultNamespace = "")
        {
            // This uses the same empty-type default as WriteToFile.
            return WriteToString(t, new System.Type[0], strDefaultNamespace);
        }
        /// <summary>
        /// Serialize a type to string (with added dynamic types)
        /// </summary>
        /// <param name="t">The Object you wish to serialize</param>
        /// <param name="types">Additional types needed by the XML object</param>
        /// <param name="strDefaultNamespace">The default namespace</param>
        /// <returns></returns>
        public static string WriteToString(T t, System.Type[] types, string strDefaultNamespace = "")
        {
            // Use a String and StringWriter object as an output stream
            StringWriter stream = new StringWriter();
            // StringWriter reports UTF-16, so the declaration that gets written says utf-16.
            XmlSerializer ser = new XmlSerializer(typeof(T), new XmlAttributeOverrides(), types,
                    new XmlRootAttribute(), strDefaultNamespace);
            // The declaration is always written before the root, so the replace below finds it.
            ser.Serialize(stream, t);
            string strRet = stream.ToString();
            // Switch the encoding style from UTF-16 to UTF-8
            strRet = strRet.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // An exact match is required. Any other declaration form is returned unchanged.
            return strRet;
        }

        /// <summary>
        /// Deserialize a type from a string
        /// </summary>
        /// <param name="strXml">The input string</param>
        /// <param name="strDefaultNamespace">The default namespace</param>
        /// <returns></returns>
        public static T ReadFromString(string strXml, string strDefaultNamespace = "")
        {
            // The string may have either declaration. With a StringReader, the XmlReader ignores
            // the stated encoding.
            return ReadFromString(strXml, new System.Type[0], strDefaultNamespace);
        }
        /// <summary>
        /// Deserialize type from a string (with added dynamic types)
        /// </summary>
        /// <param name="strXml">The input string</param>
        /// <param name="types">Additional types needed by the XML object</param>
        /// <param name="strDefaultNamespace">The default namespace</param>
        /// <returns></returns>
        public static T ReadFromString(string strXml, System.Type[] types, 
            string strDefaultNamespace = "")
        {
            // Disposing the StringReader ends the reader. The result is built before that happens.
            using (StringReader stream = new StringReader (strXml))
            {
                XmlSerializer ser = new XmlSerializer(typeof(T), new XmlAttributeOverrides(), types,
                        new XmlRootAttribute(), strDefaultNamespace);
                // Malformed XML or the wrong root element throws InvalidOperationException.
                T tResult = (T)ser.Deserialize(stream);
                return tResult;
            }
        }
    }
}
