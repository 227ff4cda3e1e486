// Stands in for FastReport's dictionary objects: parameters, table data sources and their columns.
using System;
using System.Collections.Generic;
using System.Data;

namespace FastReport {

    public class Base {
        public string Name { get; set; }
    }

    public class DataSourceCollection : List<Data.DataSourceBase> {
        public Data.DataSourceBase FindByName(string name) {
            return Find(x => x.Name == name);
        }
    }

    /// <summary>
    /// ChildObjects holds parameters and data sources; DataSources lists the data sources alone.
    /// </summary>
    public class Dictionary {
        public List<Base> ChildObjects { get; } = new List<Base>();
        public DataSourceCollection DataSources { get; } = new DataSourceCollection();

        internal void AddChild(Base child) {
            ChildObjects.Add(child);
            if (child is Data.DataSourceBase)
                DataSources.Add((Data.DataSourceBase)child);
        }

        public void RemoveChild(Base child) {
            ChildObjects.Remove(child);
            DataSources.Remove(child as Data.DataSourceBase);
        }

        internal void Clear() {
            ChildObjects.Clear();
            DataSources.Clear();
        }
    }
}

namespace FastReport.Data {

    public class Parameter : Base {
        /// <summary>
        /// Only a fixed value is held here; FastReport's Parameter can also take its value from an
        /// Expression, and this stub has no place for one.
        /// </summary>
        public object Value { get; set; }
        public string Description { get; set; }
        public Restrictions Restrictions { get; set; }
        public List<Parameter> Parameters { get; } = new List<Parameter>();
    }

    public class DataSourceBase : Base {
        public bool Enabled { get; set; }
    }

    public class TableDataSource : DataSourceBase {
        public DataTable Table { get; set; }
        public List<Column> Columns { get; } = new List<Column>();
    }

    public class Column : Base {
        public Type DataType { get; set; }
    }
}
