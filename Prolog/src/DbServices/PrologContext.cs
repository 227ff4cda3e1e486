using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Galsanor;
using System.Data.SQLite;
using System.Configuration;
using SQLite.CodeFirst;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Reflection;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration.Configuration;


namespace DbServices
{
    /// <summary>
    /// Соглашение, включающее в модель не публичные свойства, помеченные атрибутом [Column].
    /// </summary>
    public sealed class NonPublicColumnAttributeConvention : Convention
    {
        /// <summary>
        /// Создает соглашение.
        /// </summary>
        public NonPublicColumnAttributeConvention()
        {
            // Only entity types for which NonPublicProperties returns a non-null result are
            // configured. A type without such properties is skipped entirely.
            this.Types()
                .Having(NonPublicProperties)
                .Configure(
                    (config, properties) =>
                    {
                        foreach (PropertyInfo p in properties)
                        {
                            // Each property found is mapped as a column, just as a public one
                            // would be.
                            config.Property(p);
                        }
                    }
                );
        }

        /// <summary>
        /// Не публичные свойства типа, помеченные атрибутом [Column].
        /// </summary>
        /// <param name="type">Тип сущности</param>
        /// <returns>Найденные свойства или null, если их нет</returns>
        private IEnumerable<PropertyInfo> NonPublicProperties(Type type)
        {
            // Public properties are mapped by the default conventions, so only non-public instance
            // properties are collected here. Inherited [Column] attributes count too.
            PropertyInfo[] propInfos = type
                .GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.SetProperty)
                .Where(propInfo => propInfo.GetCustomAttributes(typeof(ColumnAttribute), true).Length > 0)
                .ToArray();

            // Null rather than an empty array, because Having treats a null result as "this type
            // does not match".
            return propInfos.Length > 0 ? propInfos : null;
        }
    }

    /// <summary>
    /// Основной DbContext работы с БД.
    /// </summary>
    public class PrologContext : DbContext
    {
        /// <summary>
        /// Конструктор контекста. Параметры - параметры подключения к БД из <see cref="DbService.Instance"/>.
        /// </summary>
        public PrologContext()
            : base(DbService.Instance.dbConnection, false)
        {
            // This context shares the connection from DbService and does not dispose it. Tracking
            // is off: changed entities must be marked or DetectChanges called before SaveChanges,
            // or the changes are not written. Navigation properties load only through Include.
            setOpts(false);
        }

		/// <summary>
		/// Конструктор для создания подключения к БД.
		/// </summary>
		/// <param name="connStr">Необходимые параметры подключения.</param>
		public PrologContext(string connStr)
            : base( new SQLiteConnection(connStr), true)
        {
        }

        /// <summary>
        /// Установка настроек. Для разных контекстов они различаются.
        /// </summary>
        /// <param name="beSmartAndEatMemory">Включить автоотслеживание изменений, создание прокси и ленивую загрузку.</param>
        protected void setOpts(bool beSmartAndEatMemory)
        {
            // These three settings are applied only by the parameterless constructor. A context
            // built from a connection string keeps the Entity Framework defaults.
            Configuration.AutoDetectChangesEnabled = beSmartAndEatMemory;
            Configuration.ProxyCreationEnabled = beSmartAndEatMemory;
            Configuration.LazyLoadingEnabled = beSmartAndEatMemory;
        }
        
        /// <summary>
        /// Версия БД
        /// </summary>
        public DbSet<DbVersion> DbVersion { get; set; }

        /// <summary>
        /// Таблица узлов обмена
        /// </summary>
        public DbSet<Node> Nodes { get; set; }

        /// <summary>
        /// Таблица свойств узлов
        /// </summary>
        public DbSet<NodeProperty> NodeProperties { get; set; }

        /// <summary>
        /// Таблица свойств (перечень)
        /// </summary>
        public DbSet<Property> Properties { get; set; }

        /// <summary>
        /// Таблица клиентов
        /// </summary>
        public DbSet<Client> Clients { get; set; }

		/// <summary>
		/// Таблица шин
		/// </summary>
		public DbSet<Bus> Buses { get; set; }

        /// <summary>
        /// Таблица столбцов
        /// </summary>
        public DbSet<Column> Columns { get; set; }

        /// <summary>
        /// Таблица событий (список)
        /// </summary>
        public DbSet<Event> Events { get; set; }

		/// <summary>
		/// Известные ADS-файлы
		/// </summary>
		public DbSet<KnownADSFile> KnownADSFiles { get; set; }

		/// <summary>
		/// Таблица опросов узлов
		/// </summary>
		public DbSet<Poll> Polls { get; set; }

        /// <summary>
        /// Привязка шаблонов узлов к настраиваемым узлам
        /// </summary>
        public DbSet<NodeTemplateBinding> NodeTemplateBindings { get; set; }

        /// <summary>
        /// Переопределенный метод OnModelCreating
        /// </summary>
        /// <param name="modelBuilder">Создание модели</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The convention is added after the base setup and before the model is built, so
            // non-public [Column] properties become part of the schema.
            base.OnModelCreating(modelBuilder);
            
            // Атрибут [Column] на не публичное свойство
            modelBuilder.Conventions.Add(new NonPublicColumnAttributeConvention());
        }
        
		/// <summary>
		/// Запись в БД с блокировкой доступа на время записи.
		/// </summary>
		public override int SaveChanges()
        {
            // Writes from every context that shares dbsLock are serialized here. Reads are not
            // locked.
            lock (DbService.Instance.dbsLock) return base.SaveChanges();
        }
    }

    /// <summary>
    /// Контекст для создания БД, если она не существует.
    /// </summary>
    internal class PrologDbCreatorContext : PrologContext
    {
        /// <summary>
        /// The context creates and owns its SQLite connection and disposes it with itself.
        /// </summary>
        public PrologDbCreatorContext(string connectionString) : base(connectionString) { }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            // The initializer needs this model builder, so it is registered here. The model is
            // built once per context type, and the initializer is bound only to
            // PrologDbCreatorContext, so ordinary PrologContext instances never create the
            // database.
            Database.SetInitializer(new SqliteCreateDatabaseIfNotExists<PrologDbCreatorContext>(modelBuilder));
        }

        bool DbInitializer_BeforeReCreateDatabase() => true;
    }
}
