/*
 * Finds property-level differences between two objects by reflection, clones objects through a
 * JSON round trip, and turns objects into name-to-text dictionaries for reporting.
 * HasNoDifferences and HasDifferences call CompareObjects, which creates an empty list that
 * CollectDifferences fills recursively, building dotted paths as it descends into class-typed
 * properties. ToPropertyDictionary, ChangedValues and FormatPairs chain into a readable summary of
 * changed values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Text.Json;
using System;

/// <summary>
/// Comparison and other extension methods for objects.
/// </summary>
internal static class ObjectComparison
{
    public static bool HasNoDifferences<T>(this T a, T b)
    {
        // Returns true if no property differs.
        // The number here specifies the depth at which the comparison will be done
        return !CompareObjects(a, b, true, 5).Any();
    }

    public static bool HasDifferences<T>(this T a, T b)
    {
        return !a.HasNoDifferences(b);
    }
    public static List<DifferenceEntry> CompareObjects<T>(T a, T b,
        bool returnAfterFirstDifference, int nestingLevel)
    {
        List<DifferenceEntry> differences = new List<DifferenceEntry>();

        CollectDifferences(differences, "", a, b, returnAfterFirstDifference, nestingLevel);

        return differences;
    }
    public static void CollectDifferences<T>(List<DifferenceEntry> differences, string prefix,
                T a, T b, bool returnAfterFirstDifference, int nestingLevel)
    {
        // Depth runs out here: a call made with 0 compares nothing, so with depth 1 only top-level
        // simple properties are checked and class-typed properties are ignored.
        if (nestingLevel == 0)
            return;

        // Two nulls count as equal; one null against a value is reported under the current path
        // with the other side's ToString text.
        if (a == null)
        {
            if (b == null)
            {
                return;
            }
            differences.Add(new DifferenceEntry(prefix, "null", b?.ToString() ?? "null"));
            return;
        }
        if (b == null)
        {
            differences.Add(new DifferenceEntry(prefix, a?.ToString() ?? "null", "null"));
            return;
        }

        // Properties come from a's runtime type and are also read from b; if b lacks one, GetValue
        // throws and the catch below skips that property.
        PropertyInfo[] properties = a.GetType().GetProperties();
        foreach (PropertyInfo info in properties)
        {
            try
            {
                var type = info.PropertyType;
                var objectA = info.GetValue(a);
                var objectB = info.GetValue(b);

                string valA = objectA?.ToString() ?? "null";
                string valB = objectB?.ToString() ?? "null";

                // Strings are classes but are matched here first, so they are compared as text
                // rather than recursed into.
                if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
                {
                    if (valA != valB)
                        differences.Add(new DifferenceEntry((prefix != "" ? prefix + "." : "") + info.Name, valA, valB));
                }
                else if (type.IsArray)
                {
                    // Array properties are not compared at any depth.
                    continue;
                }
                else if (type.IsClass)
                {
                    CollectDifferences(differences, (prefix != "" ? prefix + "." : "") + info.Name,
                        objectA, objectB, returnAfterFirstDifference, nestingLevel - 1);
                }
                else
                {
                    // Other value types, such as structs, are compared only by their ToString
                    // text.
                    if (valA != valB)
                        differences.Add(new DifferenceEntry((prefix != "" ? prefix + "." : "") + info.Name, valA, valB));
                }


                // A recursive call also stops at the first difference, and this check then ends
                // each caller's loop too.
                if (returnAfterFirstDifference && differences.Any())
                    return;
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Create a deep clone of an object.
    /// </summary>
    public static T DeepClone<T>(this T a)
    {
        // Don't serialize a null object, simply return the default for that object
        if (Object.ReferenceEquals(a, null)) return default!;

        T b = default!;
        try
        {
            // The runtime type is used so that properties of derived types are serialized as well;
            // only what System.Text.Json can write and read back is copied.
            Type type = a.GetType();
            string json = JsonSerializer.Serialize(a, type);
            b = (T)JsonSerializer.Deserialize(json, type)!;
        }
        catch (Exception)
        {
            // Any serialization failure pauses an attached debugger and yields default instead of
            // throwing.
            if (Debugger.IsAttached) Debugger.Break();
            return default!;
        }
        return b;
    }
    public static Dictionary<string, string> ToPropertyDictionary(this object a)
    {
        Dictionary<string, string> d = new Dictionary<string, string>();
        var properties = a.GetType().GetProperties();
        foreach(var prop in properties)
        {
            var obj = prop.GetValue(a);
            // Null property values are stored as null, not as the text "null" that
            // CollectDifferences uses.
            string val = obj != null ? obj.ToString() : null;
            d[prop.Name] = val;
        }
        return d;
    }

    public static Dictionary<string,string> ChangedValues(this Dictionary<string, string> a, Dictionary<string,string> b)
    {
        var d = new Dictionary<string, string>();
        foreach(var item in a)
        {
            // Every key of a must exist in b or the indexer throws; b Age 30 against a Age 31
            // gives "30 to 31".
            var value = b[item.Key];
            if (item.Value == value)
                continue;

            d[item.Key] = $"{value} to {item.Value}";
        }
        return d;
    }

    public static string FormatPairs(this Dictionary<string, string> a, bool nl = false)
    {
        string s = "";
        foreach (var item in a)
        {
            // Each pair gets its separator, the last included, so {A:1, B:2} gives "A: 1, B: 2, ".
            s += item.Key + ": " + item.Value + (nl ? "\n" : ", ");
        }
        return s;
    }
}

internal class DifferenceEntry
{
    private string _Name;
    private string _LeftValue;
    private string _RightValue;

    public string Name { get => _Name; set => _Name = value; }
    public string LeftValue { get => _LeftValue; set => _LeftValue = value; }
    public string RightValue { get => _RightValue; set => _RightValue = value; }

    public DifferenceEntry(string name, string leftValue, string rightValue)
    {
        Name = name;
        LeftValue = leftValue;
        RightValue = rightValue;
    }

    public override string ToString()
    {
        return $"{Name}: {LeftValue} to {RightValue}";
    }
}
