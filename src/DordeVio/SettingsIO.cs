/*
 * Stores settings objects as flat XML files using reflection. SaveSetting writes one Setting
 * element for each non-null public property, with the property name as key and its ToString text
 * as value, under a Settings root. Read walks those elements back and hands each key and value to
 * SetProperty, which converts the text to the matching property's type. Save writes the Settings
 * file every time, but writes the Settings2 file only while changed is true.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Reflection;

namespace DordeVio
{
    public class SettingsIO
    {
        public static bool changed = false;

        public static string SettingsFile { get; set; } = null;
        public static string Settings2File { get; set; } = null;


        public static void Read(string settingsfile, Type type, object settings)
        {
            XmlTextReader reader = null;

            if (!File.Exists(settingsfile))                             // no setting file, do nothing
                return;

            try
            {
                reader = new XmlTextReader(settingsfile);               // start reading XML
                // A document that carries a DTD then throws, the catch below swallows it, and no
                // setting is applied.
                reader.DtdProcessing = DtdProcessing.Prohibit;

                reader.ReadStartElement("Settings");
                // Each extra Read steps past the node after an element. In the indented files that
                // SaveSetting writes, that node is the whitespace before the next Setting.
                reader.Read();

                // Loops until the reader lands on something other than a Setting, normally the
                // closing Settings tag. Settings applied before an error stay applied.
                do
                {
                    // A Setting without a key attribute gives null here, so key.ToLower in
                    // SetProperty throws and ends the whole read.
                    string key = reader.GetAttribute("key");
                    dynamic value = reader.GetAttribute("value");

                    reader.ReadStartElement("Setting");

                    SetProperty(key, value, type, settings);            // go set the property to the value read

                    reader.Read();
                }
                while (reader.Name == "Setting");
            }
            catch { }                                                   // don't fail on any error
            finally                                                     // close XML file
            {
                if (reader != null)
                    reader.Close();
            }
        }


        private static void SetProperty(string key, dynamic value, Type type, object settings)
        {
            PropertyInfo[] properties = type.GetProperties();

            foreach (PropertyInfo property in properties)
            {
                // Matching ignores case, so the key "width" sets a property named Width.
                if (property.Name.ToLower() == key.ToLower())  // name matches
                {
                    switch (property.PropertyType.Name)              // based on type, convert the value as necessary
                    {
                        case "String":
                        case "String[]":
                            property.SetValue(settings, value);
                            break;
                        case "Boolean":
                            property.SetValue(settings, Convert.ToBoolean(value));
                            break;
                        case "Int32":
                            property.SetValue(settings, Convert.ToInt32(value));
                            break;
                        case "Double":
                            property.SetValue(settings, Convert.ToDouble(value));
                            break;
                        case "DateTime":
                            property.SetValue(settings, Convert.ToDateTime(value));
                            break;
                        default:
                            // A matched property of an unsupported type is skipped, and the search
                            // goes on to later properties. The method returns only after a
                            // conversion, and an unmatched key changes nothing.
                            continue;
                    }
                    return;
                }
            }
        }


        public static void Save()
        {
            SaveSetting(SettingsIO.SettingsFile, typeof(Settings), Settings.settings);
            if (changed)
                SaveSetting(SettingsIO.Settings2File, typeof(Settings2), Settings2.settings2);

        }



        public static void SaveSetting(string settingsfile, Type type, object settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(settingsfile) + @"\");

            // The backup sits beside the file with bak appended, so settings.xml becomes
            // settings.xmlbak. Any old backup is deleted first so the move below cannot collide
            // with it.
            string backup = settingsfile + "bak";
            if (File.Exists(backup))
                File.Delete(backup);
            if (File.Exists(settingsfile))
                File.Move(settingsfile, backup);

            XmlTextWriter writer = null;
            try
            {
                writer = new XmlTextWriter(settingsfile, Encoding.UTF8)                            // writer to write the XML, in the UTF-8 that the reader expects
                {
                    Indentation = 4,
                    Formatting = Formatting.Indented
                };

                writer.WriteStartElement("Settings");                              // start XML

                PropertyInfo[] properties = type.GetProperties();      // get all properties
                foreach (PropertyInfo property in properties)
                {
                    // Null properties are left out, so reading the file back leaves those
                    // properties at their current values.
                    if (property.GetValue(settings, null) != null)
                    {
                        writer.WriteStartElement("Setting");               // write a setting item
                        writer.WriteAttributeString("key", property.Name);
                        writer.WriteAttributeString("value", property.GetValue(settings, null).ToString());
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();                                          // end XML
                writer.Close();
            }
            catch
            {
                // The writer is closed first to release the half-written file, so the backup can
                // overwrite it and restore the previous settings.
                writer?.Close();
                if (File.Exists(backup))
                    File.Copy(backup, settingsfile, true);
            }
            finally
            {
                if (writer != null)
                    writer.Close();

                // The backup is removed whether writing succeeded or the backup was copied back.
                if (File.Exists(backup))
                    File.Delete(backup);
            }
        }
    }
}
