using System;
using System.ComponentModel;
using System.Resources;

/// <summary>
/// Gives an enum member the text stored under key in the resources of resourceType, looked up in
/// the current UI culture on every read.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal class LocalizedAttribute : DescriptionAttribute
{
    private readonly string key;
    private readonly ResourceManager resourceManager;

    public LocalizedAttribute(string key, Type resourceType)
    {
        this.key = key;
        resourceManager = new ResourceManager(resourceType);
    }

    public override string Description => resourceManager.GetFormattedString(key, null);
}
