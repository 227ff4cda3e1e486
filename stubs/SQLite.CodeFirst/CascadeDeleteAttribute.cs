// Stands in for SQLite.CodeFirst's CascadeDelete marker attribute (DbSchema.cs marks Bus.id with it);
// the initializer takes cascades from the EF model, so the marker is inert.
using System;

namespace SQLite.CodeFirst
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CascadeDeleteAttribute : Attribute
    {
    }
}
