/*
 * Connects Entity Framework 6 to SQLite and creates the database file from a script when the file
 * is missing. The DbConfigurationType attribute on the context makes EF load SqliteConfiguration
 * before the context is first used. That configuration registers the ADO.NET and EF provider
 * factories, the provider services and a resolver that maps an open connection back to its
 * factory. No database initializer runs, so the schema comes only from CreateDatabaseIfMissing,
 * and it has to run before the first query against a new file.
 */
namespace CyveDex.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.ModelConfiguration.Conventions;
    using System.Data.SQLite;
    using System.Data.SQLite.EF6;
    using System.IO;

    /// <summary>
    /// Entity Framework on SQLite: the core provider gives no DbProviderFactory of its own, so it is resolved here.
    /// </summary>
    public class SqliteConfiguration : DbConfiguration
    {
        public SqliteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            // Both invariant names are registered, so a connection or model that names either
            // provider resolves to a factory.
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            // Provider services, which EF uses to generate SQL and map types, come from the EF6
            // factory but are registered under the plain provider name.
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderFactoryResolver(new FactoryResolver());
            // With a null initializer EF neither creates nor checks the schema for this context,
            // so a missing table shows up only as a query error.
            SetDatabaseInitializer<MisaroEntities2>(null);
        }

        class FactoryResolver : IDbProviderFactoryResolver
        {
            public System.Data.Common.DbProviderFactory ResolveProviderFactory(System.Data.Common.DbConnection connection)
            {
                // Any connection that is not a SQLiteConnection falls back to the EntityClient
                // factory.
                if (connection is SQLiteConnection) return SQLiteFactory.Instance;
                return System.Data.Entity.Core.EntityClient.EntityProviderFactory.Instance;
            }
        }
    }

    [DbConfigurationType(typeof(SqliteConfiguration))]
    public partial class MisaroEntities2
    {
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this convention, the entity Tbl_Product would map to a table named
            // Tbl_Products.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }

    /// <summary>The SQLite provider cannot create a database: the shipped schema script makes it on first start.</summary>
    public static class SchemaScript
    {
        public static void CreateDatabaseIfMissing(string databaseFile, string scriptFile)
        {
            // An existing file counts as done, whatever it contains, so the script runs only when
            // the file does not exist yet; opening a connection to the missing path then creates
            // the file, and the whole script text is sent as a single command.
            if (File.Exists(databaseFile)) return;
            using (var connection = new SQLiteConnection("Data Source=" + databaseFile))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(scriptFile);
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
