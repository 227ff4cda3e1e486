// Stands in for SQLite.CodeFirst's SqliteCreateDatabaseIfNotExists<TContext>: on a SQLite file without
// tables it creates the tables, keys, foreign keys (ON DELETE CASCADE where the model cascades) and the
// [Index] indexes of the context's EF6 store model.
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Annotations;
using System.Linq;
using System.Text;

namespace SQLite.CodeFirst
{
    public class SqliteCreateDatabaseIfNotExists<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
    {
        private readonly DbModelBuilder modelBuilder;

        public SqliteCreateDatabaseIfNotExists(DbModelBuilder modelBuilder)
        {
            this.modelBuilder = modelBuilder;
        }

        public void InitializeDatabase(TContext context)
        {
            Database db = context.Database;
            // The check is whether sqlite_master lists any table, so an existing but empty
            // database file still gets its schema; SQLite.CodeFirst's own initializer instead
            // checks whether the database file exists.
            if (db.SqlQuery<long>("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'").Single() > 0)
                return;
            // Unlike SQLite.CodeFirst, whose initializer then calls its overridable Seed, this
            // stub seeds nothing after creating the tables.
            DbModel model = modelBuilder.Build(db.Connection);
            // ExecuteSqlCommand runs the whole script in one transaction.
            db.ExecuteSqlCommand(new SqliteSqlGenerator().Generate(model.StoreModel));
        }
    }

    internal class SqliteSqlGenerator : ISqlGenerator
    {
        public string Generate(EdmModel storeModel)
        {
            var sql = new StringBuilder();
            EntityContainer container = storeModel.Container;
            foreach (EntitySet set in container.EntitySets)
            {
                string table = TableName(set);
                EntityType type = set.ElementType;
                var lines = new List<string>();
                EdmProperty rowId = type.KeyProperties.Count == 1 && type.KeyProperties[0].StoreGeneratedPattern == StoreGeneratedPattern.Identity
                    ? type.KeyProperties[0] : null;
                foreach (EdmProperty p in type.Properties)
                    lines.Add(p == rowId ? Quote(p.Name) + " INTEGER PRIMARY KEY AUTOINCREMENT"
                        : Quote(p.Name) + " " + p.TypeName + (p.Nullable ? "" : " NOT NULL"));
                if (rowId == null)
                    lines.Add("PRIMARY KEY (" + Columns(type.KeyProperties) + ")");
                foreach (AssociationSet a in container.AssociationSets)
                {
                    ReferentialConstraint c = a.ElementType.Constraint;
                    if (a.AssociationSetEnds[c.ToRole.Name].EntitySet != set)
                        continue;
                    lines.Add(string.Format("FOREIGN KEY ({0}) REFERENCES {1} ({2}){3}",
                        Columns(c.ToProperties), Quote(TableName(a.AssociationSetEnds[c.FromRole.Name].EntitySet)),
                        Columns(c.FromProperties), c.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : ""));
                }
                sql.AppendFormat("CREATE TABLE {0} (\n {1});\n", Quote(table), string.Join(",\n ", lines));

                var indexes = from p in type.Properties
                              from annotation in p.MetadataProperties.Select(m => m.Value).OfType<IndexAnnotation>()
                              from index in annotation.Indexes
                              group new { p, index } by index.Name ?? p.Name;
                foreach (var index in indexes)
                    sql.AppendFormat("CREATE {0}INDEX {1} ON {2} ({3});\n", index.Any(x => x.index.IsUnique) ? "UNIQUE " : "",
                        Quote("IX_" + table + "_" + index.Key), Quote(table), Columns(index.OrderBy(x => x.index.Order).Select(x => x.p)));
            }
            return sql.ToString();
        }

        private static string TableName(EntitySet set) => set.Table ?? set.Name;

        private static string Quote(string name) => "\"" + name + "\"";

        private static string Columns(IEnumerable<EdmProperty> properties) => string.Join(", ", properties.Select(p => Quote(p.Name)));
    }
}
