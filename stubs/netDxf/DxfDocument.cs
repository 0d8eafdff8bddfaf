// Replacement for the netDxf library, written for this add-in: the drawing and its ASCII DXF writer and reader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using netDxf.Blocks;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Header;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf
{
    public class DxfDocument
    {
        private static readonly string[] versions = { "AC1009", "AC1015", "AC1018", "AC1021", "AC1024", "AC1027", "AC1032" };
        internal readonly List<EntityObject> Entities = new List<EntityObject>();

        public DxfDocument()
        {
            Layouts = new Layouts(Entities);
        }

        public Layouts Layouts { get; }

        /// <summary>
        /// AddEntity only appends to the list; layers and blocks are collected when saving rather
        /// than registered in document tables as netDxf does.
        /// </summary>
        public void AddEntity(EntityObject entity) => Entities.Add(entity);

        /// <summary>Writes the drawing as an AutoCAD 2013 ASCII DXF.</summary>
        public bool Save(string path)
        {
            // Only LwPolyline, Insert with its attributes, AttributeDefinition and Underlay are
            // written; the switch in DxfWriter.Entity skips any other entity type.
            File.WriteAllText(path, new DxfWriter().Write(Entities), new UTF8Encoding(false));
            return true;
        }

        /// <summary>
        /// Load reads only ASCII DXF, whose group-code lines must parse as integers, so a binary
        /// file throws here; netDxf also reads binary DXF.
        /// </summary>
        public static DxfDocument Load(string path) => DxfReader.Read(path);

        /// <summary>The version named by $ACADVER; isBinary tells a binary DXF.</summary>
        public static DxfVersion CheckDxfFileVersion(string path, out bool isBinary)
        {
            string head;
            using (var stream = File.OpenRead(path))
            {
                var buffer = new byte[65536];
                head = Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
            }
            isBinary = head.StartsWith("AutoCAD Binary DXF", StringComparison.Ordinal);
            int i = head.IndexOf("$ACADVER", StringComparison.Ordinal);
            int j = i < 0 ? -1 : head.IndexOf("AC", i + 8, StringComparison.Ordinal);
            return j < 0 || j + 6 > head.Length ? DxfVersion.Unknown : (DxfVersion)(Array.IndexOf(versions, head.Substring(j, 6)) + 1);
        }
    }

    internal sealed class DxfWriter
    {
        private readonly StringBuilder sb = new StringBuilder();
        private readonly Dictionary<string, string> handles = new Dictionary<string, string>();
        private readonly List<Block> blocks = new List<Block>();
        private readonly Dictionary<string, Layer> layers = new Dictionary<string, Layer>();
        private int next = 1;

        public string Write(List<EntityObject> model)
        {
            Collect(model);
            if (!layers.ContainsKey("0"))
            {
                layers.Add("0", new Layer("0"));
            }
            var files = model.OfType<Underlay>().Select(u => u.Definition.File).Distinct().ToList();
            var names = new[] { "*Model_Space", "*Paper_Space" }.Concat(blocks.Select(b => b.Name)).ToList();

            // No CLASSES section is written, and the VPORT, VIEW, UCS and DIMSTYLE tables stay
            // empty; netDxf fills them, for example with the Standard dimension style.
            Section("TABLES", () =>
            {
                Table("VPORT");
                Table("LTYPE", new[] { "ByBlock", "ByLayer", "Continuous" }, n =>
                {
                    P(3, "");
                    P(72, 65);
                    P(73, 0);
                    P(40, 0.0);
                });
                Table("LAYER", layers.Keys, n =>
                {
                    var l = layers[n];
                    P(62, l.Color.Index > 0 && l.Color.Index < 256 ? l.Color.Index : 7);
                    P(6, "Continuous");
                    P(370, l.Lineweight < 0 ? -3 : (int)l.Lineweight);
                });
                Table("STYLE", new[] { "Standard" }, n =>
                {
                    P(40, 0.0);
                    P(41, 1.0);
                    P(50, 0.0);
                    P(71, 0);
                    P(42, 2.5);
                    P(3, "txt");
                    P(4, "");
                });
                Table("VIEW");
                Table("UCS");
                Table("APPID", new[] { "ACAD" });
                Table("DIMSTYLE");
                Table("BLOCK_RECORD", names);
            });
            Section("BLOCKS", () =>
            {
                foreach (var name in names)
                {
                    var b = blocks.FirstOrDefault(x => x.Name == name);
                    var attdefs = b?.AttributeDefinitions.Select(p => p.Value).ToList() ?? new List<AttributeDefinition>();
                    string owner = H("BR:" + name);
                    Head("BLOCK", owner, "0", "AcDbBlockBegin");
                    P(2, name);
                    P(70, attdefs.Count > 0 ? 2 : 0);
                    Xyz(10, new Vector3());
                    P(3, name);
                    P(1, "");
                    foreach (var e in (b?.Entities ?? new List<EntityObject>()).Concat(attdefs))
                    {
                        Entity(e, owner);
                    }
                    Head("ENDBLK", owner, "0", "AcDbBlockEnd");
                }
            });
            Section("ENTITIES", () => model.ForEach(e => Entity(e, H("BR:*Model_Space"))));
            // OBJECTS holds only the root, group and DWF definition dictionaries and no layout
            // objects, which netDxf writes for its layouts.
            Section("OBJECTS", () =>
            {
                var entries = new List<string> { "ACAD_GROUP", H("GROUP") };
                if (files.Count > 0)
                {
                    entries.AddRange(new[] { "ACAD_DWFDEFINITIONS", H("DWFDEFS") });
                }
                Dictionary("ROOT", "0", entries);
                Dictionary("GROUP", H("ROOT"), new List<string>());
                if (files.Count > 0)
                {
                    Dictionary("DWFDEFS", H("ROOT"), files.SelectMany((f, i) =>
                        new[] { Path.GetFileNameWithoutExtension(f) + (i > 0 ? "-" + i : ""), H("DWF:" + f) }).ToList());
                }
                foreach (var f in files)
                {
                    P(0, "DWFDEFINITION");
                    P(5, H("DWF:" + f));
                    P(330, H("DWFDEFS"));
                    P(100, "AcDbUnderlayDefinition");
                    P(1, f);
                    P(2, "");
                }
            });
            string body = sb.ToString();
            sb.Clear();
            // The header holds only $ACADVER, $DWGCODEPAGE and $HANDSEED, where netDxf writes its
            // full set of header variables; it is built after the body so that $HANDSEED, the next
            // unused handle, counts every handle already given out.
            Section("HEADER", () =>
            {
                P(9, "$ACADVER");
                P(1, "AC1027");
                P(9, "$DWGCODEPAGE");
                P(3, "ANSI_1252");
                P(9, "$HANDSEED");
                P(5, next.ToString("X"));
            });
            sb.Append(body);
            P(0, "EOF");
            return sb.ToString();
        }

        /// <summary>Gathers the layers the entities use and the blocks they insert, nested ones too.</summary>
        private void Collect(IEnumerable<EntityObject> entities)
        {
            foreach (var e in entities)
            {
                if (e.Layer != null && !layers.ContainsKey(e.Layer.Name))
                {
                    layers.Add(e.Layer.Name, e.Layer);
                }
                if (e is Insert i && blocks.All(b => b.Name != i.Block.Name))
                {
                    blocks.Add(i.Block);
                    Collect(i.Block.Entities.Concat(i.Block.AttributeDefinitions.Select(p => p.Value)));
                }
            }
        }

        private string New() => (next++).ToString("X");

        private string H(string key) => handles.TryGetValue(key, out var h) ? h : handles[key] = New();

        private void P(int code, object value)
        {
            string text = value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            sb.Append(code).Append("\r\n").Append(text).Append("\r\n");
        }

        private void Xyz(int code, Vector3 v)
        {
            P(code, v.X);
            P(code + 10, v.Y);
            P(code + 20, v.Z);
        }

        private void Scale(Vector3 v)
        {
            P(41, v.X);
            P(42, v.Y);
            P(43, v.Z);
        }

        private void Section(string name, Action body)
        {
            P(0, "SECTION");
            P(2, name);
            body();
            P(0, "ENDSEC");
        }

        private void Table(string name, ICollection<string> entries = null, Action<string> body = null)
        {
            entries = entries ?? new string[0];
            P(0, "TABLE");
            P(2, name);
            P(5, H(name));
            P(330, 0);
            P(100, "AcDbSymbolTable");
            P(70, entries.Count);
            string record = name == "LTYPE" ? "Linetype" : name == "STYLE" ? "TextStyle" : name == "APPID" ? "RegApp" : name == "LAYER" ? "Layer" : "Block";
            foreach (var n in entries)
            {
                P(0, name);
                P(5, name == "BLOCK_RECORD" ? H("BR:" + n) : New());
                P(330, H(name));
                P(100, "AcDbSymbolTableRecord");
                P(100, "AcDb" + record + "TableRecord");
                P(2, n);
                P(70, 0);
                body?.Invoke(n);
            }
            P(0, "ENDTAB");
        }

        private void Dictionary(string key, string owner, List<string> entries)
        {
            P(0, "DICTIONARY");
            P(5, H(key));
            P(330, owner);
            P(100, "AcDbDictionary");
            P(281, 1);
            for (int i = 0; i + 1 < entries.Count; i += 2)
            {
                P(3, entries[i]);
                P(350, entries[i + 1]);
            }
        }

        private string Head(string type, string owner, string layer, string subclass = null)
        {
            string handle = New();
            P(0, type);
            P(5, handle);
            P(330, owner);
            P(100, "AcDbEntity");
            P(8, layer);
            if (subclass != null)
            {
                P(100, subclass);
            }
            return handle;
        }

        private void Entity(EntityObject e, string owner)
        {
            string layer = e.Layer?.Name ?? "0";
            switch (e)
            {
                case LwPolyline p:
                    Head("LWPOLYLINE", owner, layer, "AcDbPolyline");
                    P(90, p.Vertexes.Count);
                    P(70, p.IsClosed ? 1 : 0);
                    P(43, p.Width);
                    foreach (var v in p.Vertexes)
                    {
                        P(10, v.Position.X);
                        P(20, v.Position.Y);
                        if (v.Bulge != 0)
                        {
                            P(42, v.Bulge);
                        }
                    }
                    break;
                case AttributeDefinition d:
                    Head("ATTDEF", owner, layer, "AcDbText");
                    Xyz(10, d.Position);
                    P(40, d.Height);
                    P(1, d.Value);
                    P(100, "AcDbAttributeDefinition");
                    P(3, d.Tag);
                    P(2, d.Tag);
                    P(70, 0);
                    break;
                case Insert i:
                    var attributes = i.Attributes.Items;
                    string handle = Head("INSERT", owner, layer, "AcDbBlockReference");
                    if (attributes.Count > 0)
                    {
                        P(66, 1);
                    }
                    P(2, i.Block.Name);
                    Xyz(10, i.Position);
                    Scale(i.Scale);
                    P(50, i.Rotation);
                    foreach (var a in attributes)
                    {
                        Head("ATTRIB", handle, layer, "AcDbText");
                        Xyz(10, a.Position);
                        P(40, a.Height);
                        P(1, a.Value);
                        P(50, a.Rotation);
                        P(100, "AcDbAttribute");
                        P(2, a.Tag);
                        P(70, 0);
                    }
                    if (attributes.Count > 0)
                    {
                        Head("SEQEND", handle, layer);
                    }
                    break;
                case Underlay u:
                    Head("DWFUNDERLAY", owner, layer, "AcDbUnderlayReference");
                    P(340, H("DWF:" + u.Definition.File));
                    Xyz(10, u.Position);
                    Scale(u.Scale);
                    P(50, u.Rotation);
                    Xyz(210, new Vector3(0, 0, 1));
                    P(280, 2);
                    break;
            }
        }
    }

    internal static class DxfReader
    {
        private sealed class Rec
        {
            public string Type;
            public string Section;
            public readonly List<KeyValuePair<int, string>> Tags = new List<KeyValuePair<int, string>>();

            public string S(int code) => Tags.FirstOrDefault(t => t.Key == code).Value ?? "";

            public double D(int code, double fallback = 0) =>
                double.TryParse(S(code), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : fallback;

            public Vector3 V(int code) => new Vector3(D(code), D(code + 10), D(code + 20));

            public Vector3 Scale => new Vector3(D(41, 1), D(42, 1), D(43, 1));
        }

        public static DxfDocument Read(string path)
        {
            var lines = File.ReadAllLines(path, Encoding.UTF8);
            var all = new List<Rec>();
            string section = null;
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                int code = int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture);
                string value = lines[i + 1].Trim();
                if (code == 0)
                {
                    all.Add(new Rec { Type = value, Section = section });
                    section = value == "ENDSEC" ? null : section;
                }
                else if (all.Count > 0)
                {
                    all[all.Count - 1].Tags.Add(new KeyValuePair<int, string>(code, value));
                    section = all[all.Count - 1].Type == "SECTION" && code == 2 ? value : section;
                }
            }

            // Math.Abs drops the negative sign that marks a layer as off, since this Layer has no
            // visibility flag like netDxf's IsVisible.
            var layers = all.Where(r => r.Section == "TABLES" && r.Type == "LAYER").Select(r => new Layer(r.S(2))
            {
                Color = new AciColor((short)Math.Abs(r.D(62, 7))),
                Lineweight = (Lineweight)(int)r.D(370, -1)
            }).GroupBy(l => l.Name).ToDictionary(g => g.Key, g => g.First());
            var files = all.Where(r => r.Type == "DWFDEFINITION").GroupBy(r => r.S(5)).ToDictionary(g => g.Key, g => g.First().S(1));
            var blocks = new Dictionary<string, Block>();
            var parts = new List<KeyValuePair<Block, List<Rec>>>();
            var model = new List<Rec>();
            foreach (var r in all)
            {
                if (r.Section == "BLOCKS" && r.Type == "BLOCK")
                {
                    blocks[r.S(2)] = new Block(r.S(2));
                    parts.Add(new KeyValuePair<Block, List<Rec>>(blocks[r.S(2)], new List<Rec>()));
                }
                else if (r.Section == "BLOCKS" && parts.Count > 0 && r.Type != "ENDBLK")
                {
                    parts[parts.Count - 1].Value.Add(r);
                }
                else if (r.Section == "ENTITIES" && r.D(67) == 0)
                {
                    // Only entities with group 67 absent or 0, that is model space, are kept;
                    // netDxf also keeps paper-space entities, in their layouts.
                    model.Add(r);
                }
            }

            List<EntityObject> Convert(List<Rec> records)
            {
                var result = new List<EntityObject>();
                Insert last = null;
                foreach (var r in records)
                {
                    EntityObject e = null;
                    last = r.Type == "ATTRIB" ? last : null;
                    // Any other record type, and an INSERT or DWFUNDERLAY whose block or
                    // definition is not found, yields no entity, unlike netDxf, which reads many
                    // more entity types.
                    switch (r.Type)
                    {
                        case "LWPOLYLINE":
                            // Only the constant width, the closed flag, vertex positions and
                            // bulges are read; per-vertex widths, elevation and normal, which
                            // netDxf reads, are ignored.
                            var p = new LwPolyline { IsClosed = ((int)r.D(70) & 1) == 1 };
                            p.SetConstantWidth(r.D(43));
                            foreach (var t in r.Tags)
                            {
                                double.TryParse(t.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var x);
                                var v = p.Vertexes.LastOrDefault();
                                if (t.Key == 10)
                                {
                                    p.Vertexes.Add(new LwPolylineVertex(x, 0));
                                }
                                else if (t.Key == 20 && v != null)
                                {
                                    v.Position = new Vector2(v.Position.X, x);
                                }
                                else if (t.Key == 42 && v != null)
                                {
                                    v.Bulge = x;
                                }
                            }
                            e = p;
                            break;
                        case "INSERT" when blocks.ContainsKey(r.S(2)):
                            e = last = new Insert(blocks[r.S(2)], r.V(10)) { Scale = r.Scale, Rotation = r.D(50) };
                            last.Attributes.Items.Clear();
                            break;
                        case "ATTRIB" when last != null:
                            var a = new Entities.Attribute(r.S(2)) { Value = r.S(1), Position = r.V(10), Rotation = r.D(50) };
                            a.SetHeight(r.D(40));
                            last.Attributes.Items.Add(a);
                            break;
                        case "ATTDEF":
                            e = new AttributeDefinition(r.S(2)) { Value = r.S(1), Height = r.D(40), Position = r.V(10) };
                            break;
                        case "DWFUNDERLAY" when files.ContainsKey(r.S(340)):
                            e = new Underlay(new UnderlayDwfDefinition(files[r.S(340)])) { Position = r.V(10), Scale = r.Scale, Rotation = r.D(50) };
                            break;
                    }
                    if (e != null)
                    {
                        string name = r.S(8).Length > 0 ? r.S(8) : "0";
                        e.Layer = layers.TryGetValue(name, out var l) ? l : layers[name] = new Layer(name);
                        result.Add(e);
                    }
                }
                return result;
            }

            foreach (var part in parts)
            {
                Convert(part.Value).ForEach(part.Key.Add);
            }
            var doc = new DxfDocument();
            doc.Entities.AddRange(Convert(model));
            return doc;
        }
    }
}
