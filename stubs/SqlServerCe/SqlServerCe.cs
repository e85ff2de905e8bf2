// Stand-in for SQL Server Compact 3.5 (System.Data.SqlServerCe), backed by SQLite through
// Microsoft.Data.Sqlite. SQL Server Compact is a Windows-only native engine; this holds only the
// members that fenviVo calls.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine
    {
        private string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Creates the empty database file.
        /// </summary>
        public void CreateDatabase()
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(connectionString);
            builder.Mode = SqliteOpenMode.ReadWriteCreate;
            builder.DataSource = builder.DataSource.Replace('\\', IO.Path.DirectorySeparatorChar);
            using (SqliteConnection connection = new SqliteConnection(builder.ToString()))
            {
                connection.Open();
            }
        }
    }

    public class SqlCeConnection : SqliteConnection
    {
        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Takes the form DataSource="file";, where a Windows path's backslashes stand for this
        /// system's separator. As in SQL Server Compact, Open fails with a DbException where the
        /// file does not exist; only SqlCeEngine creates it.
        /// </summary>
        public override string ConnectionString
        {
            get { return base.ConnectionString; }
            set
            {
                SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(value);
                builder.Mode = SqliteOpenMode.ReadWrite;
                builder.DataSource = builder.DataSource.Replace('\\', IO.Path.DirectorySeparatorChar);
                base.ConnectionString = builder.ToString();
            }
        }

        public new SqlCeCommand CreateCommand()
        {
            SqlCeCommand command = new SqlCeCommand();
            command.Connection = this;
            return command;
        }
    }

    public class SqlCeCommand : SqliteCommand
    {
        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
            : base(commandText, connection)
        {
        }
    }

    public class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter()
        {
        }

        public SqlCeDataAdapter(SqlCeCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }

    public class SqlCeCommandBuilder : DbCommandBuilder
    {
        public SqlCeCommandBuilder(SqlCeDataAdapter adapter)
        {
            DataAdapter = adapter;
        }

        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row,
                                                   StatementType statementType, bool whereClause)
        {
            // SQLite takes the type from the value. The builder sets Size to 0, which would cut
            // text and blobs to nothing, so the whole value is sent.
            parameter.Size = -1;
        }

        protected override string GetParameterName(int parameterOrdinal)
        {
            return "@p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName)
        {
            return "@" + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal)
        {
            return GetParameterName(parameterOrdinal);
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            // The callers set the adapter's commands themselves, so none is built while it updates.
        }
    }

    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlCeConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqlCeCommand();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new SqlCeDataAdapter();
        }
    }
}
