// Stands in for SQLite.CodeFirst's CascadeDelete marker attribute. Declared in DbServices, where
// DbSchema.cs looks for it; the initializer takes cascades from the EF model, so the marker is inert.
using System;

namespace DbServices
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CascadeDeleteAttribute : Attribute
    {
    }
}
