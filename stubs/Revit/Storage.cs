// Stand-in for Autodesk Revit's API (the host program): extensible storage.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> schemas = new Dictionary<Guid, Schema>();
        private readonly Dictionary<string, Field> fields;

        internal Schema(Guid guid, string name, Dictionary<string, Field> fields)
        {
            GUID = guid;
            SchemaName = name;
            this.fields = fields;
        }

        public Guid GUID { get; }
        public string SchemaName { get; }

        /// <summary>The finished schema with this Guid, or null.</summary>
        public static Schema Lookup(Guid guid) => schemas.TryGetValue(guid, out var schema) ? schema : null;

        public Field GetField(string fieldName) => fields.TryGetValue(fieldName, out var field) ? field : null;

        internal static Schema Register(Schema schema) => schemas[schema.GUID] = schema;
    }

    public class SchemaBuilder
    {
        private readonly Guid guid;
        private readonly Dictionary<string, Field> fields = new Dictionary<string, Field>();
        private string name;

        public SchemaBuilder(Guid guid) => this.guid = guid;

        public SchemaBuilder SetSchemaName(string schemaName)
        {
            name = schemaName;
            return this;
        }

        /// <summary>
        /// Fields take any Type, and a repeated name replaces the earlier field; Revit's builder
        /// checks field types and names.
        /// </summary>
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(new Field(fieldName, null, fieldType));

        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(new Field(fieldName, keyType, valueType));

        public Schema Finish() => Schema.Register(new Schema(guid, name, new Dictionary<string, Field>(fields)));

        private FieldBuilder Add(Field field)
        {
            fields[field.FieldName] = field;
            return new FieldBuilder();
        }
    }

    /// <summary>
    /// FieldBuilder has no members here; Revit's offers setters such as SetDocumentation.
    /// </summary>
    public class FieldBuilder
    {
        internal FieldBuilder()
        {
        }
    }

    public class Field
    {
        internal Field(string name, Type keyType, Type valueType)
        {
            FieldName = name;
            KeyType = keyType;
            ValueType = valueType;
        }

        public string FieldName { get; }
        internal Type KeyType { get; }
        internal Type ValueType { get; }
    }

    public class Entity
    {
        private readonly Dictionary<string, object> values;

        public Entity(Schema schema)
        {
            Schema = schema;
            values = new Dictionary<string, object>();
        }

        internal Entity()
        {
        }

        internal Entity(Entity source)
        {
            Schema = source.Schema;
            values = new Dictionary<string, object>(source.values);
        }

        public Schema Schema { get; }
        public bool IsValid() => Schema != null;

        /// <summary>
        /// Set stores any value without checking it against the field's type, and needs no unit for
        /// double fields as Revit's does.
        /// </summary>
        public void Set<FieldType>(string fieldName, FieldType value) => values[FieldOf(fieldName).FieldName] = value;

        /// <summary>The stored value; an unset map field gives an empty dictionary, another unset field default.</summary>
        public FieldType Get<FieldType>(string fieldName)
        {
            var field = FieldOf(fieldName);
            if (values.TryGetValue(fieldName, out var value))
                return (FieldType)value;
            return field.KeyType == null ? default
                : (FieldType)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType));
        }

        private Field FieldOf(string fieldName) =>
            Schema?.GetField(fieldName) ?? throw new ArgumentException($"The field {fieldName} is not in the schema.", nameof(fieldName));
    }
}
