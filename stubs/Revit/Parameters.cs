// Stand-in for Autodesk Revit's API (the host program): parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class Parameter
    {
        private readonly Guid guid;
        private object value;

        /// <summary>Stand-in: a built-in parameter; the storage type follows the value (int, double, string or null, ElementId).</summary>
        public Parameter(BuiltInParameter id, object value)
        {
            BuiltIn = id;
            this.value = value;
            StorageType = value switch
            {
                int _ => StorageType.Integer,
                double _ => StorageType.Double,
                null or string _ => StorageType.String,
                ElementId _ => StorageType.ElementId,
                _ => throw new ArgumentException("Unsupported parameter value type.", nameof(value))
            };
        }

        /// <summary>Stand-in: a shared parameter.</summary>
        public Parameter(Guid sharedGuid, object value) : this(BuiltInParameter.INVALID, value)
        {
            guid = sharedGuid;
            IsShared = true;
        }

        internal BuiltInParameter BuiltIn { get; }
        public bool IsShared { get; }
        /// <summary>
        /// IsReadOnly can be set here; in Revit it is get-only.
        /// </summary>
        public bool IsReadOnly { get; set; }
        public StorageType StorageType { get; }

        public Guid GUID => IsShared ? guid : throw new InvalidOperationException("The parameter is not a shared parameter.");

        public int AsInteger() => value is int i ? i : 0;
        public double AsDouble() => value is double d ? d : 0;
        public string AsString() => value as string;
        public ElementId AsElementId() => value as ElementId;
        /// <summary>
        /// AsValueString gives the raw value without the unit formatting Revit applies.
        /// </summary>
        public string AsValueString() => Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Set needs no open transaction here and gives false for a read-only parameter, where
        /// Revit throws in both cases.
        /// </summary>
        public bool Set(int value) => Store(StorageType.Integer, value);
        public bool Set(double value) => Store(StorageType.Double, value);
        public bool Set(string value) => Store(StorageType.String, value);
        public bool Set(ElementId value) => Store(StorageType.ElementId, value);

        internal bool SameAs(Parameter other) => other.IsShared == IsShared && other.BuiltIn == BuiltIn && other.guid == guid;

        private bool Store(StorageType type, object newValue)
        {
            if (IsReadOnly || StorageType != type)
                return false;
            value = newValue;
            return true;
        }
    }

    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> parameters;

        internal ParameterSet(IEnumerable<Parameter> parameters) => this.parameters = new List<Parameter>(parameters);

        public IEnumerator GetEnumerator() => parameters.GetEnumerator();
    }
}
