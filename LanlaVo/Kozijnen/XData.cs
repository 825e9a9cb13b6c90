using System;
using System.IO;
using System.Text;

namespace LanlaVo.Kozijnen
{
    public class XData
    {  
        /// <summary>
        /// Key of the wrapper node: when the stored top node has this key, each child is one named
        /// set; otherwise the top node itself is the only set. Compared case-insensitively
        /// throughout.
        /// </summary>
        private static string rootkey = "RootOfPragma";

        /// <summary>
        /// get XData from an element. key is the name of the XData set.
        /// returns false if the specified key is not found.
        /// </summary>
        #region public static bool getXData(Autodesk.Revit.DB.Element elem, out PragmaXml xdata, string key)
        public static bool getXData(Autodesk.Revit.DB.Element elem, out PragmaXml xdata, string key)
        {
            PragmaXml pragma = null;
            xdata = null;
            try
            {
                Autodesk.Revit.DB.ExtensibleStorage.Schema schema = null;
                Autodesk.Revit.DB.ExtensibleStorage.Entity entity = null;
                String val = string.Empty;
                
                // Must equal the GUID used when setXData and removeXData build the schema; with a
                // different value, stored data would no longer be found.
                Guid schemaId = new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149");
                schema = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(schemaId);
                if (null == schema) { return false; }

                entity = elem.GetEntity(schema);
                if (null == entity) { return false; }

                Autodesk.Revit.DB.ExtensibleStorage.Field field = schema.GetField("PragmA");
                if (null == field) { return false; }
                try
                {
                    // If the field is not recognized, val stays empty and the length check below
                    // returns false.
                    if (entity.RecognizedField(field))
                    {
                        val = entity.Get<String>(field);
                    }
                }
                catch (Exception) { return false; }
                if (null == val) { return false; }
                if (val.Length == 0) { return false; }

                // setXData writes through an ASCII encoder, which turns non-ASCII characters into
                // '?', so the stored string is pure ASCII. Its UTF-8 bytes are the same as its
                // ASCII bytes, so reading them as ASCII gives the text back.
                StreamReader reader = new StreamReader(new System.IO.MemoryStream(UTF8Encoding.UTF8.GetBytes(val)),Encoding.ASCII);
                pragma = PragmaXml.read(reader);
                reader.Close();

                // Example: stored root "RootOfPragma" with child "Frame" and key "frame" returns
                // that child. A lone stored "Frame" with key "Frame" returns the whole node. Key
                // "Sill" gives null and false. A null or empty key returns the whole tree, wrapper
                // included.
                if (null != key && key.Length > 0)
                {
                    if (rootkey.Equals(pragma.key(), StringComparison.OrdinalIgnoreCase))
                    {
                        xdata = pragma.element(key,false);
                    }
                    else if (key.Equals(pragma.key(), StringComparison.OrdinalIgnoreCase))
                    {
                        xdata = pragma;
                    }
                    else
                    {
                        xdata = null;
                    }
                }
                else
                {
                    xdata = pragma;
                }

                if (null == xdata) { return false; }
                return true;
            }
            catch (Exception e)
            {
                string msg = e.Message;
                // Any other failure, such as a parse error, is shown to the user in a dialog and
                // the method returns false.
                Autodesk.Revit.UI.TaskDialog.Show("getXData",msg);
            }
            return false;
        }
        #endregion

        /// <summary>
        /// returns true if the specified key of xdata is present in the xdata stored on the element.
        /// </summary>
        #region public bool hasXData(Autodesk.Revit.DB.Element elem, string key)
        public bool hasXData(Autodesk.Revit.DB.Element elem, string key)
        {
            try
            {
                Autodesk.Revit.DB.ExtensibleStorage.Schema schema = null;
                Autodesk.Revit.DB.ExtensibleStorage.Field field = null;
                Autodesk.Revit.DB.ExtensibleStorage.Entity entity = null;
                String val = string.Empty;
                
                // With a null key, field stays null and the method returns false at once, even if
                // data is stored.
                if (null != key)
                {
                    Guid schemaId = new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149");
                    schema = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(schemaId);
                    if (null == schema) { return false; }

                    entity = elem.GetEntity(schema);
                    if (null == entity) { return false; }

                    field = schema.GetField("PragmA");
                }
                
                if (null == field) { return false; }
                try
                {
                    if (entity.RecognizedField(field))
                    {
                        val = entity.Get<String>(field);
                    }
                }
                catch (Exception) { return false; }
                if (null == val) { return false; }
                if (val.Length == 0) { return false; }

                if (null != key && !key.Equals("PragmA", StringComparison.OrdinalIgnoreCase))
                {
                    string tag = "<" + key + ">";
                    if (val.IndexOf(tag,StringComparison.OrdinalIgnoreCase) < 0) { return false; }
                }

                return true;
            }
            catch (Exception e)
            {
                String msg = e.Message;
                // The dialog title is "getXData" here too, so the title alone does not show which
                // method failed.
                Autodesk.Revit.UI.TaskDialog.Show("getXData", msg);
            }
            return false;
        } 
        #endregion

        /// <summary>
        /// Set xdata. Loads the current xdata from the element; 
        /// Adds the new xdata to the current set if present, replaces otherwise.
        /// Saves the (enriched or newly created) complete bucket of XData back to the element.
        /// </summary>
        #region public static bool setXData(Autodesk.Revit.DB.Element elem, PragmaXml xdata)
        public static bool setXData(Autodesk.Revit.DB.Element elem, PragmaXml xdata)
        {
            try
            {
                Autodesk.Revit.DB.ExtensibleStorage.Schema schema = null;
                Autodesk.Revit.DB.ExtensibleStorage.Entity entity = null;
                String val = string.Empty;
                
                PragmaXml xml = null;
                // Loads the whole stored tree (null key). The branches below put it in wrapper
                // form so that xdata can be added as a child.
                if (getXData(elem, out xml, null))
                {
                    if (rootkey.Equals(xml.key(), StringComparison.OrdinalIgnoreCase))
                    {
                        // Removing a child with the same key first makes the add below a
                        // replacement instead of a duplicate.
                        PragmaXml old = xml.element(xdata.key(), false);
                        if (null != old)
                        {
                            xml.removeElement(xdata.key(), false);
                        }
                    }
                    else if (xdata.key().Equals(xml.key(), StringComparison.OrdinalIgnoreCase))
                    {
                        // A lone stored node with the same key as xdata is thrown away, and xdata
                        // becomes the only child of a new wrapper.
                        xml = new PragmaXml(rootkey);
                    }
                    else
                    {
                        // A lone stored node with a different key is kept: it goes under a new
                        // wrapper beside xdata.
                        PragmaXml root = new PragmaXml(rootkey);
                        root.addElement(xml);
                        xml = root;
                    }
                }
                else
                {
                    // Runs when nothing is stored or the stored data could not be read; in the
                    // second case the old data is lost on save.
                    xml = new PragmaXml(rootkey);
                }

                xml.addElement(xdata);

                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.ASCII);
                xml.write(writer,0);
                // StreamWriter buffers its output, so it must be flushed before the stream's bytes
                // are read.
                writer.Flush();
                // GetBuffer returns the whole internal array, which can be longer than the written
                // data; stream.Length limits the read to the bytes actually written.
                val = UTF8Encoding.ASCII.GetString(stream.GetBuffer(), 0, (int)stream.Length);
                // Closing the writer also closes the MemoryStream, so this must come after the
                // string has been read.
                writer.Close();
                
                Guid schemaId = new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149");
                schema = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(schemaId);
                // The schema is built on first use with public read and write access and one
                // string field. removeXData builds the same schema, and the definitions must stay
                // identical.
                if (null == schema)
                {
                    Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder builder = new Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder(schemaId);
                    if (null == builder) { return false; }
                    builder.SetSchemaName("PragmA");
                    builder.SetReadAccessLevel(Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public);
                    builder.SetWriteAccessLevel(Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public);
                    builder.AddSimpleField("PragmA", typeof(string)).SetDocumentation("PragmA XML data.");
                    schema = builder.Finish();
                }
                if (null == schema) { return false; }
                // A new entity holding the full serialized tree takes the place of whatever entity
                // the element had for this schema. SetEntity changes the element, which Revit
                // allows only inside an open transaction.
                entity = new Autodesk.Revit.DB.ExtensibleStorage.Entity(schema);
                if (null == entity) { return false; }
                entity.Set<String>("PragmA", val);
                elem.SetEntity(entity);
                return true;
            }
            catch (Exception)
            {
            }
            // Unlike getXData, failures here are silent: no dialog, just false.
            return false;
        } 
        #endregion

        /// <summary>
        /// Remove xdata. Loads the current xdata from the element
        /// If the specified element is not present in the xml element, returns true immediately
        /// Removes the specified element from the xml element (if the specified set of xdata is the xml element, removes everything)
        /// </summary>
        #region public static bool removeXData(Autodesk.Revit.DB.Element elem, string key)
        public static bool removeXData(Autodesk.Revit.DB.Element elem, string key)
        {
            try
            {
                Autodesk.Revit.DB.ExtensibleStorage.Schema schema = null;
                Guid schemaId = new Guid("7DEEFA0D-C6FF-42AD-BE22-A8E55723E149");
                schema = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(schemaId);
                // The schema is created even when the call only removes data, so DeleteEntity
                // below always has a schema to use.
                if (null == schema)
                {
                    Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder builder = new Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder(schemaId);
                    if (null == builder) { return false; }
                    builder.SetSchemaName("PragmA");
                    builder.SetReadAccessLevel(Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public);
                    builder.SetWriteAccessLevel(Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Public);
                    builder.AddSimpleField("PragmA", typeof(string)).SetDocumentation("PragmA XML data.");
                    schema = builder.Finish();
                }
                if (null == schema) { return false; }

                // A null or empty key means remove everything: the element's entity for this
                // schema is deleted.
                if (null != key && key.Length > 0)
                {
                    PragmaXml xml = null;
                    // When nothing is stored or it cannot be read, nothing is changed and the
                    // method still returns true.
                    if (getXData(elem, out xml, null))
                    {
                        if (rootkey.Equals(xml.key(), StringComparison.OrdinalIgnoreCase))
                        {
                            // The wrapper is written back even if this leaves it with no children,
                            // so the entity stays on the element.
                            xml.removeElement(key, false);
                        }
                        else
                        {
                            if (key.Equals(xml.key(), StringComparison.OrdinalIgnoreCase))
                            {
                                // When the only stored node is the set being removed, the whole
                                // entity is deleted and nothing is written back.
                                elem.DeleteEntity(schema);
                                return true;
                            }
                            else
                            {
                                // A lone node with a different key is not removed. It is wrapped
                                // and written back, so the stored data changes form but keeps the
                                // same content.
                                PragmaXml root = new PragmaXml(rootkey);
                                root.addElement(xml);
                                xml = root;
                            }
                        }
                        MemoryStream stream = new MemoryStream();
                        StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.ASCII);
                        xml.write(writer, 0);
                        writer.Flush();
                        string val = UTF8Encoding.ASCII.GetString(stream.GetBuffer(), 0, (int)stream.Length);
                        writer.Close();

                        // Serialization and storage follow the same steps as in setXData: flush,
                        // read up to the stream length, then close.
                        Autodesk.Revit.DB.ExtensibleStorage.Entity entity = new Autodesk.Revit.DB.ExtensibleStorage.Entity(schema);
                        if (null == entity) { return false; }
                        entity.Set<String>("PragmA", val);
                        elem.SetEntity(entity);
                    }
                }
                else
                {
                    elem.DeleteEntity(schema);
                }
                return true;
            }
            catch (Exception)
            {
            }
            // Exceptions, including those from DeleteEntity outside a transaction, give false
            // without a dialog.
            return false; 
        } 
        #endregion
    }
}
