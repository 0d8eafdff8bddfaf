// Replacement for the netDxf library, written for this add-in: vectors, colours, layers and the collections.
using System.Collections;
using System.Collections.Generic;
using netDxf.Entities;

namespace netDxf
{
    public struct Vector2
    {
        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Vector3
    {
        public Vector3(double value) : this(value, value, value)
        {
        }

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>AutoCAD colour index; 256 is ByLayer.</summary>
    public class AciColor
    {
        public AciColor() : this(256)
        {
        }

        internal AciColor(short index)
        {
            Index = index;
        }

        public short Index { get; }
        public static AciColor Red => new AciColor(1);
        public static AciColor Magenta => new AciColor(6);
    }

    /// <summary>
    /// Only ByLayer and W0 exist here; netDxf's Lineweight also has ByBlock, Default and the other
    /// widths.
    /// </summary>
    public enum Lineweight
    {
        ByLayer = -1,
        W0 = 0
    }

    /// <summary>
    /// DxfObject carries no handle or owner here, unlike netDxf's.
    /// </summary>
    public abstract class DxfObject
    {
    }
}

namespace netDxf.Header
{
    public enum DxfVersion
    {
        Unknown,
        AutoCad12,
        AutoCad2000,
        AutoCad2004,
        AutoCad2007,
        AutoCad2010,
        AutoCad2013,
        AutoCad2018
    }
}

namespace netDxf.Tables
{
    public class Layer : DxfObject
    {
        public Layer(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public AciColor Color { get; set; } = new AciColor(7);
        public Lineweight Lineweight { get; set; } = Lineweight.ByLayer;
    }
}

namespace netDxf.Collections
{
    public class Layouts
    {
        private readonly List<EntityObject> model;

        internal Layouts(List<EntityObject> model)
        {
            this.model = model;
        }

        /// <summary>The entities of the named layout; only "Model" holds any.</summary>
        public List<DxfObject> GetReferences(string name) =>
            name == "Model" ? new List<DxfObject>(model) : new List<DxfObject>();
    }

    public class AttributeDefinitionDictionary : IEnumerable<KeyValuePair<string, AttributeDefinition>>
    {
        private readonly Dictionary<string, AttributeDefinition> items = new Dictionary<string, AttributeDefinition>();

        public AttributeDefinition this[string tag] => items[tag];

        internal void Add(AttributeDefinition definition) => items[definition.Tag] = definition;

        internal AttributeDefinition Find(string tag) => items.TryGetValue(tag, out var d) ? d : null;

        public IEnumerator<KeyValuePair<string, AttributeDefinition>> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AttributeCollection : IEnumerable<Attribute>
    {
        internal readonly List<Attribute> Items = new List<Attribute>();

        public IEnumerator<Attribute> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
