/*
 * Keeps the application's user settings in one ApplicationSettings_v1_0_0 instance and persists it
 * as XML in a per-user file whose path stays the same across product versions. The public
 * properties of the outer class read and write fields of that instance, so Load must run first for
 * callers to see saved values, and Save writes whatever has been set since. The font and the
 * culture are persisted through SerializableFont and a culture-name string. The ALP, PRC and LOG
 * flags are reached by extension text through a dictionary snapshot and by reflection on private
 * properties.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using BRASATEC.Analysis;
using BRASATEC.Analysis.HB;
using BRASATEC.Application;

namespace BRASATEC.MBCWin
{
    /// <summary>
    /// Manages settings for MBC application level settings.
    /// </summary>
    public class ApplicationSettings : IMBCSettings, IApplicationSettings, IOptionalFiles, IGraphData
    {
        /// <summary>
        /// Size of most recently used list
        /// </summary>
        private const int iMaxRecentProjects = 6;

        /// <summary>
        /// Removing the product version text from the per-user application data path keeps the file
        /// in the same folder for every version, so settings carry over after an upgrade.
        /// </summary>
        private static readonly string strSettingsFile = Path.Combine(System.Windows.Forms.Application.UserAppDataPath.Replace(System.Windows.Forms.Application.ProductVersion, string.Empty), "MBCSettings.xml");

        /// <summary>
        /// Holds every persisted value; Load replaces this instance, so objects taken from it
        /// before a Load, such as FormStateManager, refer to the replaced settings afterwards.
        /// </summary>
        private ApplicationSettings_v1_0_0 oParameters = new ApplicationSettings_v1_0_0();

        #region Serialization structures

        /// <summary>Serializable font structure</summary>
        public class SerializableFont
        {
            /// <summary>
            /// Face, Size and Style are the only font data kept; Size is in points, the unit the
            /// Font(string, float, FontStyle) constructor assumes, so a round trip keeps the same
            /// size.
            /// </summary>
            public string Face { get; set; }
            public float Size { get; set; }
            public FontStyle Style { get; set; }

            /// <summary>
            /// Converts SerializableFont to Font, e.g., Font fnt = (Font) serFnt;
            /// </summary>
            public static implicit operator Font(SerializableFont fnt)
            {
                // Each conversion builds a new Font object from the three stored values.
                return new Font(fnt.Face, fnt.Size, fnt.Style);
            }

            /// <summary>
            /// Converts Font to SerializableFont, e.g., SerializableFont serFnt = (SerializableFont) fnt;
            /// </summary>
            public static implicit operator SerializableFont(Font fnt)
            {
                return new SerializableFont(fnt);
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public SerializableFont()
            {
                // XmlSerializer needs this public parameterless constructor to create the object
                // before it sets the properties read from the file.
                this.Face = string.Empty;
                this.Size = 0;
                this.Style = FontStyle.Regular;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public SerializableFont(string strFace, float fSize, FontStyle enumStyle)
            {
                this.Face = strFace;
                this.Size = fSize;
                this.Style = enumStyle;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public SerializableFont(Font fnt)
            {
                this.Face = fnt.Name;
                this.Size = fnt.SizeInPoints;
                this.Style = fnt.Style;
            }
        }

        /// <summary>
        /// Application settings, version 1.0.0
        /// </summary>
        public class ApplicationSettings_v1_0_0
        {
            /// <summary>Culture Name</summary>
            public string CurrentCultureName
            {
                // The culture is stored under this name because CurrentCulture is excluded from
                // serialization; Save reads this getter and Load calls the setter.
                get
                {
                    return this.CurrentCulture.Name;
                }
                set
                {
                    // A non-empty name goes through CreateSpecificCulture, so a neutral name such
                    // as "de" becomes the specific culture "de-DE"; an empty name falls back to
                    // the culture of the current thread.
                    if (value.Length > 0)
                    {
                        this.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(value);
                    }
                    else
                    {
                        this.CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
                    }
                }
            }

            /// <summary>Path to project files</summary>
            public string ProjectFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            /// <summary>Most recently used project/auto runner files</summary>
            public string[] MostRecentlyUsed = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };

            /// <summary>Web update check option</summary>
            public WebUpdateCheckOptions UpdateCheckOption;

            /// <summary>Update service address (the stand-in in stubs/UpdateService by default)</summary>
            public string UpdateServiceAddress = "http://localhost:8765/";

            /// <summary>Form state manager</summary>
            public FormStateManager FormStateManager = new FormStateManager();

            /// <summary>Option to show ALP-files</summary>
            public bool ALP = true;

            /// <summary>Option to show PRC-files</summary>
            public bool PRC = true;

            /// <summary>Option to show LOG-files</summary>
            public bool LOG = true;

            /// <summary>Program start-up behavior</summary>
            public StartupOption StartupOption;

            /// <summary>Graph defaults</summary>
            public GraphData GraphData;

            /// <summary>Font for Data Edit Form</summary>
            public SerializableFont DataEditorFont = new Font("Courier New", 8);

            /// <summary>Culture fromat settings</summary>
            [XmlIgnore]
            public System.Globalization.CultureInfo CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
        }

        #endregion

        #region IMBCSettings Members

        /// <summary>
        /// This value is not written to the file directly; it persists through CurrentCultureName.
        /// </summary>
        public System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                return this.oParameters.CurrentCulture;
            }
            set
            {
                this.oParameters.CurrentCulture = value;
            }
        }

        public WebUpdateCheckOptions UpdateCheckOption
        {
            get
            {
                return this.oParameters.UpdateCheckOption;
            }
            set
            {
                this.oParameters.UpdateCheckOption = value;
            }
        }

        public string UpdateServiceAddress
        {
            get
            {
                return this.oParameters.UpdateServiceAddress;
            }
            set
            {
                this.oParameters.UpdateServiceAddress = value;
            }
        }

        /// <summary>
        /// User interface options.
        /// </summary>
        public IFormStateManager FormStateManager
        {
            get
            {
                return this.oParameters.FormStateManager;
            }
        }

        /// <summary>
        /// Saves settings to the serialzied settings file.
        /// </summary>
        public bool Save()
        {
            try
            {
                // The namespace given here must match the one Load passes to its serializer, or
                // the saved file would not be read back.
                XmlSerializer pSerialize = new XmlSerializer(typeof(ApplicationSettings_v1_0_0), "ApplicationSettings");

                // The file is overwritten as indented UTF-8 text; any failure, such as a folder
                // that cannot be written, is shown to the user and reported as false rather than
                // thrown.
                XmlTextWriter tw = new XmlTextWriter(strSettingsFile, System.Text.Encoding.UTF8);
                tw.Formatting = System.Xml.Formatting.Indented;

                pSerialize.Serialize(tw, this.oParameters);
                tw.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, e.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads settings from the serialzied settings file.
        /// </summary>
        public bool Load()
        {
            try
            {
                if (File.Exists(strSettingsFile))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, the parser does not fetch any external DTD or entity the
                    // file refers to; the reader below is set up the same way.
                    doc.XmlResolver = null;

                    doc.Load(strSettingsFile);

                    // The file is parsed once as a document only to check that its last top-level
                    // node is named after ApplicationSettings_v1_0_0, the root name XmlSerializer
                    // writes by default for that type; a file with another name leaves the current
                    // settings untouched and still returns true.
                    if (doc.LastChild.Name == typeof(ApplicationSettings_v1_0_0).Name)
                    {
                        XmlSerializer pSerialize = new XmlSerializer(typeof(ApplicationSettings_v1_0_0), "ApplicationSettings");

                        XmlTextReader tw = new XmlTextReader(strSettingsFile);
                        tw.XmlResolver = null;
                        ApplicationSettings_v1_0_0 newParameters =
                            pSerialize.Deserialize(tw) as ApplicationSettings_v1_0_0;
                        tw.Close();
                        this.oParameters = newParameters;
                    }
                }
                else
                {
                    // With no file yet, defaults are used, and the next Save creates the file.
                    this.oParameters = new ApplicationSettings_v1_0_0();
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // ignore write file with defaults
                this.oParameters = new ApplicationSettings_v1_0_0();
            }
            catch (Exception e)
            {
                // Any other error, such as malformed XML, is shown, defaults replace the current
                // settings and false is returned.
                MessageBox.Show(e.Message, e.Source, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.oParameters = new ApplicationSettings_v1_0_0();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a specific setting by name.
        /// </summary>
        public object GetSetting(string strSettingName)
        {
            try
            {
                // Only public properties of this class are found this way, so the private ALP, PRC
                // and LOG cannot be read here; an unknown name makes GetProperty return null, and
                // the resulting exception is swallowed so the method returns null.
                System.Type objType = this.GetType();
                PropertyInfo pclsPropertyInfo = objType.GetProperty(strSettingName);
                return pclsPropertyInfo.GetValue(this, null);
            }
            catch
            {
                // ignore this, just return null
                return null;
            }
        }
        #endregion

        #region IMBCSettings Degenerate Members

        public string ProjectFolder
        {
            get
            {
                return this.oParameters.ProjectFolder;
            }
            set
            {
                this.oParameters.ProjectFolder = value;
            }
        }

        /// <summary>
        /// Persisted settings of most recently used extensions.
        /// </summary>
        public string[] MostRecentlyUsed
        {
            get
            {
                return this.oParameters.MostRecentlyUsed;
            }
            set
            {
                this.oParameters.MostRecentlyUsed = value;
            }
        }

        /// <summary>
        /// Application startup behavior.
        /// </summary>
        public StartupOption StartupOption
        {
            get
            {
                return this.oParameters.StartupOption;
            }
            set
            {
                this.oParameters.StartupOption = value;
            }
        }

        /// <summary>
        /// User-defined data editing form font settings.
        /// </summary>
        public Font DataEditorFont
        {
            get
            {
                // Each read builds a new Font from the stored face, size and style; each write
                // keeps only those three values.
                return (Font)this.oParameters.DataEditorFont;
            }
            set
            {
                this.oParameters.DataEditorFont = (SerializableFont)value;
            }
        }

        /// <summary>
        /// These private properties let SetFileOption set a flag by reflection; their names must
        /// match the FileOptions keys exactly.
        /// </summary>
        private bool ALP
        {
            get
            {
                return this.oParameters.ALP;
            }
            set
            {
                this.oParameters.ALP = value;
            }
        }

        private bool PRC
        {
            get
            {
                return this.oParameters.PRC;
            }
            set
            {
                this.oParameters.PRC = value;
            }
        }

        private bool LOG
        {
            get
            {
                return this.oParameters.LOG;
            }
            set
            {
                this.oParameters.LOG = value;
            }
        }
        #endregion

        #region IOptionalFiles

        public System.Collections.Generic.IEnumerable<string> Files
        {
            get
            {
                // Yields ALP, PRC and LOG, the keys of a fresh snapshot.
                return this.FileOptions.Keys;
            }
        }

        public System.Collections.Generic.IDictionary<string, bool> FileOptions
        {
            get
            {
                // A new dictionary is built on every access, so changing the returned dictionary
                // does not change the settings; SetFileOption or SetFileOptions must be used for
                // that.
                var retVal = new System.Collections.Generic.Dictionary<string, bool>();
                retVal["ALP"] = this.oParameters.ALP;
                retVal["PRC"] = this.oParameters.PRC;
                retVal["LOG"] = this.oParameters.LOG;

                return retVal;
            }
        }

        public bool GetFileOption(string strFile)
        {
            // The text is upper-cased and every dot removed, so ".alp", "Alp" and "ALP" all become
            // the key "ALP"; anything that does not reduce to ALP, PRC or LOG throws.
            string strExtension = strFile.ToUpper().Replace(".", "");
            if (!this.FileOptions.Keys.Contains(strExtension))
            {
                throw new Exception("Unknown extension");
            }

            return this.FileOptions[strExtension];
        }

        public void SetFileOption(string strFile, bool bInclude)
        {
            string strExtension = strFile.ToUpper().Replace(".", "");
            if (!this.FileOptions.Keys.Contains(strExtension))
            {
                throw new Exception("Unknown extension");
            }

            // The normalized extension names the matching private instance property, whose setter
            // writes the flag into the persisted settings.
            PropertyInfo pclsPropertyInfo = this.GetType().GetProperty(strExtension, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

            pclsPropertyInfo.SetValue(this, bInclude, null);
        }

        public void SetFileOptions(System.Collections.Generic.IDictionary<string, bool> options)
        {
            // Keys are applied one at a time, so an unknown key throws after the keys before it
            // have already been set.
            foreach (string strExtension in options.Keys)
            {
                this.SetFileOption(strExtension, options[strExtension]);
            }
        }
        #endregion

        #region IGraphData Members

        /// <summary>
        /// Application-wide graph data settings.
        /// </summary>
        public GraphData GraphData
        {
            get
            {
                // Returns the object held by the current settings instance, which Load replaces
                // when it reads a file.
                return this.oParameters.GraphData;
            }
            set
            {
                this.oParameters.GraphData = value;
            }
        }
        #endregion
    }
}
