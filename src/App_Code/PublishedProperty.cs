using System;

/// <summary>
/// Put on a widget's public property to offer it for setting in the module preview.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class PublishedProperty : Attribute
{
    public PublishedProperty(bool isPublished)
    {
        IsPublished = isPublished;
    }

    public bool IsPublished { get; private set; }
}
