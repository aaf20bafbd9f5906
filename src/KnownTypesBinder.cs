using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Binds the type names that JSON carries only to types of the given assemblies and of the assemblies
/// built on them, so a file or a remote peer cannot name any other type to be created.
/// </summary>
internal class KnownTypesBinder : DefaultSerializationBinder
{
    private readonly Assembly[] _assemblies;

    public KnownTypesBinder(params Assembly[] assemblies)
    {
        _assemblies = assemblies;
    }

    public override Type BindToType(string assemblyName, string typeName)
    {
        var type = base.BindToType(assemblyName, typeName);
        if (!IsKnown(type))
            throw new JsonSerializationException(type.FullName);
        return type;
    }

    private bool IsKnown(Type type) =>
        (_assemblies.Contains(type.Assembly) || type.Assembly.GetReferencedAssemblies().Any(IsKnown))
        && type.GetGenericArguments().All(IsKnown);

    private bool IsKnown(AssemblyName name) => _assemblies.Any(assembly => assembly.GetName().Name == name.Name);
}
