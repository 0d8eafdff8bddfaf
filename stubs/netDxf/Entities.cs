// Replacement for the netDxf library, written for this add-in: the entities, the block and the DWF underlay definition.
using System;
using System.Collections.Generic;
using System.Linq;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf.Entities
{
    /// <summary>A drawable object; with no layer it lies on layer "0".</summary>
    public abstract class EntityObject : DxfObject
    {
        /// <summary>
        /// Unlike netDxf, where a new entity starts on layer "0" and a null layer is refused, this
        /// stub leaves Layer null until it is set and accepts null.
        /// </summary>
        public Layer Layer { get; set; }

        /// <summary>A copy that belongs to no document, so it can be added to another one.</summary>
        public abstract object Clone();
    }

    public class LwPolylineVertex
    {
        public LwPolylineVertex(double x, double y)
        {
            Position = new Vector2(x, y);
        }

        public Vector2 Position { get; set; }
        public double Bulge { get; set; }
    }

    public class LwPolyline : EntityObject
    {
        public LwPolyline()
        {
        }

        public LwPolyline(IEnumerable<LwPolylineVertex> vertexes, bool isClosed)
        {
            Vertexes.AddRange(vertexes);
            IsClosed = isClosed;
        }

        public List<LwPolylineVertex> Vertexes { get; } = new List<LwPolylineVertex>();
        public bool IsClosed { get; set; }
        internal double Width { get; set; }

        /// <summary>
        /// In netDxf this sets the start and end width of every current vertex; this stub only
        /// stores one width on the polyline and leaves the vertexes unchanged.
        /// </summary>
        public void SetConstantWidth(double width) => Width = width;

        public override object Clone() =>
            new LwPolyline(Vertexes.Select(v => new LwPolylineVertex(v.Position.X, v.Position.Y) { Bulge = v.Bulge }), IsClosed) { Layer = Layer, Width = Width };
    }

    public class AttributeDefinition : EntityObject
    {
        internal AttributeDefinition(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; }
        public string Value { get; set; } = string.Empty;
        public double Height { get; set; }
        public Vector3 Position { get; set; }

        public override object Clone() => new AttributeDefinition(Tag) { Value = Value, Height = Height, Position = Position, Layer = Layer };
    }

    public class Attribute : DxfObject
    {
        private double height;

        internal Attribute(string tag)
        {
            Tag = tag;
        }

        public string Tag { get; }
        public string Value { get; set; }
        public Vector3 Position { get; set; }
        public double Rotation { get; set; }
        internal bool HeightSet { get; private set; }

        public double Height
        {
            get => height;
            set
            {
                height = value;
                HeightSet = true;
            }
        }

        internal void SetHeight(double value) => height = value;

        internal Attribute Copy() => (Attribute)MemberwiseClone();
    }

    public class Insert : EntityObject
    {
        public Insert(netDxf.Blocks.Block block, Vector3 position)
        {
            Block = block;
            Position = position;
            foreach (var pair in block.AttributeDefinitions)
            {
                var d = pair.Value;
                var a = new Attribute(d.Tag) { Value = d.Value, Position = d.Position };
                a.SetHeight(d.Height);
                Attributes.Items.Add(a);
            }
            TransformAttributes();
        }

        public netDxf.Blocks.Block Block { get; }
        public Vector3 Position { get; set; }
        public Vector3 Scale { get; set; } = new Vector3(1);
        public double Rotation { get; set; }
        public AttributeCollection Attributes { get; } = new AttributeCollection();

        public override object Clone()
        {
            var insert = new Insert(Block, Position) { Layer = Layer, Scale = Scale, Rotation = Rotation };
            insert.Attributes.Items.Clear();
            insert.Attributes.Items.AddRange(Attributes.Select(a => a.Copy()));
            return insert;
        }

        /// <summary>Places the attributes by the insert's position, scale and rotation; a height set by the caller is kept.</summary>
        public void TransformAttributes()
        {
            double r = Rotation * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
            foreach (var a in Attributes)
            {
                var d = Block.AttributeDefinitions.Find(a.Tag);
                if (d == null)
                {
                    continue;
                }
                double x = d.Position.X * Scale.X, y = d.Position.Y * Scale.Y;
                a.Position = new Vector3(Position.X + x * cos - y * sin, Position.Y + x * sin + y * cos, Position.Z + d.Position.Z * Scale.Z);
                a.Rotation = Rotation;
                if (!a.HeightSet)
                {
                    a.SetHeight(d.Height * Scale.Y);
                }
            }
        }
    }

    public class Underlay : EntityObject
    {
        public Underlay(UnderlayDefinition definition)
        {
            Definition = definition;
        }

        internal UnderlayDefinition Definition { get; }
        public Vector3 Position { get; set; }
        public double Rotation { get; set; }
        public Vector3 Scale { get; set; } = new Vector3(1);

        public override object Clone() => new Underlay(Definition) { Layer = Layer, Position = Position, Rotation = Rotation, Scale = Scale };
    }
}

namespace netDxf.Objects
{
    public abstract class UnderlayDefinition : DxfObject
    {
        protected UnderlayDefinition(string file)
        {
            File = file;
        }

        public string File { get; }
    }

    public class UnderlayDwfDefinition : UnderlayDefinition
    {
        public UnderlayDwfDefinition(string file) : base(file)
        {
        }
    }
}

namespace netDxf.Blocks
{
    public class Block : DxfObject
    {
        internal Block(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public List<EntityObject> Entities { get; } = new List<EntityObject>();
        public AttributeDefinitionDictionary AttributeDefinitions { get; } = new AttributeDefinitionDictionary();

        /// <summary>A block named <paramref name="name"/> of the file's model-space entities and attribute definitions.</summary>
        public static Block Load(string file, string name)
        {
            var block = new Block(name);
            foreach (var e in DxfDocument.Load(file).Entities)
            {
                block.Add(e);
            }
            return block;
        }

        internal void Add(EntityObject e)
        {
            if (e is AttributeDefinition d)
            {
                AttributeDefinitions.Add(d);
            }
            else
            {
                Entities.Add(e);
            }
        }
    }
}
