/*
 * Builds, and caches per part number, the list of connection points for a brick by reading
 * Custom2DField grids from an XML text resource. GetFieldsForBrick is the entry point: it returns
 * a cached list when one exists and otherwise calls CreateFieldInfoForBrick. That method loads the
 * resource, walks every Custom2DField element, and turns each whitelisted grid cell into a
 * KnobFieldInfo with a position, normal and tangent. Successful results are stored in the shared
 * static dictionary. A missing resource or any parse error yields null and nothing is cached, so
 * the next call for that part tries again.
 */
using LEGO.BrickFactory;
using LEGO.Connectivity;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace LEGO.BrickFactory
{
    /// <summary>
    /// A class used for dealing with fields.
    /// </summary>
    public class FieldInfoFactory
    {
        /// <summary>
        /// A dictionary that assigns fields to part numbers.
        /// </summary>
        private static Dictionary<string, List<FieldInfo>> itemConnections = new Dictionary<string, List<FieldInfo>>();

        /// <summary>
        /// Codes are matched as exact strings against the text before the first colon of each cell,
        /// so "3" passes while "03" would not; the matching string is later parsed into the int
        /// passed to KnobFieldInfo.
        /// </summary>
        private static readonly List<string> whitelistedFieldTypes = new List<string> 
        {
            "0",
            "1",
            "2",
            "3",
            "5",
            "15",
            "17"
        };
        
        /// <summary>
        /// A method to retrieve the fields for a brick, given a part number.
        /// </summary>
        /// <param name="id">  The part number to retrieve fields for. </param>
        /// <returns> A FieldInfo list containing the brick's fields.</returns>
        public static List<FieldInfo> GetFieldsForBrick(string id)
        {
            // A hit returns the cached list object itself, so every later caller shares it; a miss
            // rebuilds and may return null.
            if (itemConnections.ContainsKey(id))
            {
                return itemConnections[id];
            }
            
            return CreateFieldInfoForBrick(id);
        }

        /// <summary>
        /// A method to create fields for a brick given a part number.
        /// </summary>
        /// <param name="designId"> The part number of the brick that we are building fields for.</param>
        /// <returns> The set of fields for this brick.</returns>
        private static List<FieldInfo> CreateFieldInfoForBrick(string designId)
        {
            try
            {
                TextAsset primitive = null;
                // The part number is used directly as the resource file name, without an
                // extension.
                primitive = Resources.Load<TextAsset>("LEGO/Primitives/" + designId);
                if (primitive == null)
                {
                    Debug.Log("Primitive not found for " + designId);
                    return null;
                }
                
                XmlDocument fieldXML = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the XML are not
                // fetched while parsing.
                fieldXML.XmlResolver = null;
                fieldXML.LoadXml(primitive.text);
                
                XmlNodeReader reader = new XmlNodeReader(fieldXML);
                List<FieldInfo> fields = new List<FieldInfo>();
                
                // Every Custom2DField element in the document adds to the same list, in document
                // order.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Custom2DField")
                    {
                        // Attributes missing from an element keep these zero defaults.
                        int type = 0;
                        int width = 0;
                        int height = 0;
                        float angle = 0f;
                        float ax = 0f;
                        float ay = 0f;
                        float az = 0f;
                        float tx = 0f;
                        float ty = 0f;
                        float tz = 0f;
                        
                        while (reader.MoveToNextAttribute())
                        {
                            switch(reader.Name)
                            {
                                case "type":
                                    type = System.Convert.ToInt16(reader.Value);
                                    break;
                                case "width":
                                    // Sizes are halved with integer division, so width="4" gives 2
                                    // cells and width="5" also gives 2.
                                    width = System.Convert.ToInt16(reader.Value) / 2;
                                    break;
                                case "height":
                                    height = System.Convert.ToInt16(reader.Value) / 2;
                                    break;
                                case "angle":
                                    angle = System.Convert.ToSingle(reader.Value);
                                    break;
                                case "ax":
                                    ax = System.Convert.ToSingle(reader.Value);
                                    break;
                                case "ay":
                                    ay = System.Convert.ToSingle(reader.Value);
                                    break;
                                case "az":
                                    az = System.Convert.ToSingle(reader.Value);
                                    break;
                                case "tx":
                                    tx = System.Convert.ToSingle(reader.Value);
                                    break;
                                case "ty":
                                    ty = System.Convert.ToSingle(reader.Value);
                                    break;
                                case "tz":
                                    tz = System.Convert.ToSingle(reader.Value);
                                    break;
                            }
                        }
                        
                        // After the attribute loop the reader is on an attribute; MoveToContent
                        // returns it to the owning element so ReadString reads the element's
                        // comma-separated text.
                        reader.MoveToContent();
                        string fieldString = reader.ReadString();
                        string[] strings = fieldString.Split(',');
                        
                        Vector3 upAxis = new Vector3(ax, ay, az);
                        // The angle/axis pair is turned into Euler angles. X and y are then
                        // negated and y is offset by 180 degrees, so angle 0 gives Euler(0, -180,
                        // 0), a half-turn about y; tx is negated the same way below.
                        Vector3 heading = Quaternion.AngleAxis(angle, upAxis).eulerAngles;
                        Quaternion rotationQuaternion = Quaternion.Euler(new Vector3(-heading.x, -heading.y - 180f, heading.z));
                        Vector3 translation = new Vector3(-tx, ty, tz);
                        
                        // Cells step 0.8 along +x per column and along -z per row; the 0.4 offset
                        // moves each point to the cell's center.
                        Vector3 columnWidth = new Vector3(0.8f, 0f, -0.8f);
                        Vector3 cellCenterOffset = new Vector3(0.4f, 0f, -0.4f);
                        Vector3 fieldNormal = rotationQuaternion * Vector3.up;
                        Vector3 tangentAxis = Vector3.Cross(fieldNormal, rotationQuaternion * Vector3.forward);
            
                        for (int x = 0; x < width; x++)
                        {
                            for (int y = 0; y < height; y++)
                            {
                                // The text grid has (2*width+1) entries per row, and cells sit at
                                // odd positions; for width 2, cell x=1, y=0 reads index 1*5+3 = 8.
                                int index = (y*2+1) * (width*2+1) + (x*2+1);
                                // Text with too few entries makes this index throw, which the
                                // catch below turns into a null result.
                                var connection = strings[index].Split(':');
                                var connectionType = connection[0];
                                
                                // skip elements that are not found in the whitelist so we can only account for
                                // connection types we have "logic" for
                                if (!whitelistedFieldTypes.Contains(connectionType))
                                {
                                    continue;
                                }
                                
                                // Example: x=1, y=2 gives (0.8, 0, -1.6) + (0.4, 0, -0.4) = (1.2,
                                // 0, -2.0), then rotated and added to the translation.
                                Vector3 offset = rotationQuaternion * (
                                    new Vector3(columnWidth.x * x, 0f, columnWidth.z * y) + cellCenterOffset
                                );
                
                                // An element whose type attribute is 23 yields AntiStud fields;
                                // every other type yields KnobField.
                                fields.Add(new KnobFieldInfo(
                                    translation + offset,
                                    fieldNormal, 
                                    tangentAxis,
                                    type == 23 ? FieldInfoType.AntiStud : FieldInfoType.KnobField, 
                                    System.Convert.ToInt32(connectionType))
                                );
                            }
                        }
                    }
                }
                
                // Cache the field info so we don't have to load or create it later
                itemConnections[designId] = new List<FieldInfo>(fields);
                // The cache holds a copy, so edits to this first returned list don't reach it,
                // unlike the shared list returned on later hits.
                return fields;
            }
            catch (System.Exception e)
            {
                // Any failure, such as a non-numeric attribute or a short cell list, is logged and
                // the partly built list is dropped.
                Debug.Log("Exception: " + e);
                Debug.LogWarning(e);
            }

            // Reached only after an exception; the part stays uncached.
            return null;
        }
    }
}
