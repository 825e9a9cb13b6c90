using System.Collections.Generic;

namespace CylaZo.Serializatie
{
    /// <summary>
    /// Data whose YAML starts with a SchemaVersion. Each older schema is read as its own type and
    /// converted forward by the conversions GetManualConversions lists (oldest first); without
    /// conversions the type is on schema version 1.
    /// </summary>
    public abstract class VersionedData
    {
        public virtual IEnumerable<IDhYamlConverter> GetManualConversions()
        {
            return new IDhYamlConverter[0];
        }
    }

    /// <summary>
    /// Data that is read without a SchemaVersion when it stands inside versioned data.
    /// </summary>
    public abstract class NonVersionedData
    {
    }

    /// <summary>
    /// The member is written to YAML even when it holds its default value.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field)]
    public sealed class EmitDefaultAttribute : System.Attribute
    {
    }

    /// <summary>
    /// The type is written to YAML as a single scalar (its ToString) instead of a mapping.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class TreatAsScalarAttribute : System.Attribute
    {
    }
}
