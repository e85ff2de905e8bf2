/*
 * Builds a fresh compact database in a temporary file with the tables RSWDBInfo, Tip, Tip_0407 and
 * TipRegData and three tips, then reads it through FenviVo in mode 2. xUnit creates a new instance
 * for each test and calls Dispose after it, so every test sees the same untouched data. The tests
 * cover connecting and closing, the build check, the tip list, reading one tip, a failing
 * CopyDatabase and a raw select.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using fenviVo;
using Xunit;

namespace fenviVo.Tests
{
    /// <summary>
    /// Each test makes its own compact database file with CopyDatabase's tables and reads it
    /// through FenviVo type 2.
    /// </summary>
    public class SqlCeModeTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives every test its own file name.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");
        private readonly FenviVo fenvi;

        public SqlCeModeTests()
        {
            string source = string.Format("DataSource=\"{0}\";", dbFile);
            // The file has to exist before SqlCeConnection can open it, so the engine creates it
            // first.
            new SqlCeEngine(source).CreateDatabase();
            using (SqlCeConnection conn = new SqlCeConnection(source))
            {
                conn.Open();
                // The single RSWDBInfo row stores build '50', which
                // CheckVersionComparesTheStoredBuild checks against.
                Execute(conn, "CREATE TABLE RSWDBInfo" +
                              "(RSWDBVersion nvarchar(6) , RSWDBDate datetime, ZALLERIAMinBuild nchar(3))");
                Execute(conn, "INSERT INTO RSWDBInfo" +
                              "(RSWDBVersion, RSWDBDate, ZALLERIAMinBuild)" +
                              " VALUES " +
                              "('2.0.0','2008.07.09','50')");
                // The column order here must match the positional values passed to Insert below,
                // because Insert names no columns.
                Execute(conn, "CREATE TABLE Tip" +
                              "(TipID int PRIMARY KEY, ContextNumber integer, ValueTypCeck bit, " +
                              "Icon tinyint, BS_95 bit, BS_98 bit, BS_ME bit, BS_NT bit, " +
                              "BS_2000 bit, Version nvarchar(10), Reboot tinyint, BS_XP bit, " +
                              "ADM bit, INI bit, BS_2003 bit, CheckVersion bit, " +
                              "ReplaceVersion nvarchar(100), Change bit, BS_Vista bit, " +
                              "BS_2008 bit, BS_7 bit, BS_8 bit)");
                Execute(conn, "CREATE TABLE Tip_0407" +
                              "(TipID_fk int PRIMARY KEY, Header nvarchar(200), " +
                              "Description ntext, Version_Description nvarchar(200))");
                Execute(conn, "CREATE TABLE TipRegData" +
                              "(TipRegData_ID int PRIMARY KEY, TipID_fk int, " +
                              "RootKey nvarchar(4), MacAndUser bit, Pfad nvarchar(255), " +
                              "ValueName nvarchar(150), ValueTyp tinyint, InputTyp tinyint, " +
                              "Max nvarchar(200), Min nvarchar(200), Entry ntext, " +
                              "DefaultValue nvarchar(200), PolicyKey bit)");

                // TipID, ContextNumber, ValueTypCeck, Icon, BS_95 .. BS_2000, Version, Reboot, BS_XP,
                // ADM, INI, BS_2003, CheckVersion, ReplaceVersion, Change, BS_Vista, BS_2008, BS_7, BS_8
                Insert(conn, "Tip", 10, 7, true, 3, false, false, false, false, true, "5.1", 2, true,
                       false, false, false, true, "6.0", true, false, false, true, false);
                // Tip 20 gets no TipRegData row, which keeps it out of the tip list.
                Insert(conn, "Tip", 20, 0, false, 1, true, true, true, false, false, "", 0, false,
                       false, false, false, false, "", false, false, false, false, false);
                // Tip 30 is flagged only for BS_8.
                Insert(conn, "Tip", 30, 0, false, 5, false, false, false, false, false, "", 0, false,
                       false, false, false, false, "", false, false, false, false, true);
                Insert(conn, "Tip_0407", 10, "Explorer: Dateiendungen", "Zeigt Endungen an", "ab XP");
                Insert(conn, "Tip_0407", 20, "Ohne Registry", "", "");
                Insert(conn, "Tip_0407", 30, "Startmenü", "", "");
                // Row 1 has MacAndUser true; GetTipReadsFieldsVersionsTextsAndRegistryEntries
                // expects it to come back as two entries, HKLM and HKCU, both named HideFileExt.
                Insert(conn, "TipRegData", 1, 10, "HKLM", true, @"Software\Explorer", "HideFileExt",
                       4, 1, "1", "0", "", "1", false);
                // Row 2 has an empty ValueName and PolicyKey true, and it comes back third, after
                // the two entries from row 1.
                Insert(conn, "TipRegData", 2, 10, "HKCR", false, @"txtfile", "", 1, 2, "", "", "", "Text", true);
                Insert(conn, "TipRegData", 3, 30, "HKCU", false, @"Software\Start", "Size", 4, 1, "", "", "", "0", false);
            }
            // FenviVo is built only after the using block has closed the setup connection.
            fenvi = new FenviVo(2, dbFile);
        }

        public void Dispose()
        {
            // Removes this test's database file.
            File.Delete(dbFile);
        }

        private static void Execute(SqlCeConnection conn, string sql)
        {
            // CreateCommand returns a command that is already bound to conn.
            SqlCeCommand command = conn.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }

        private static void Insert(SqlCeConnection conn, string table, params object[] values)
        {
            SqlCeCommand command = conn.CreateCommand();
            // One placeholder per value, @p0 to @pN-1; with no column list, the values fill the
            // columns in CREATE TABLE order.
            string[] names = values.Select((v, i) => "@p" + i).ToArray();
            command.CommandText = "INSERT INTO " + table + " VALUES (" + string.Join(", ", names) + ")";
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue(names[i], values[i]);
            command.ExecuteNonQuery();
        }

        [Fact]
        public void ConnectOpensTheFileAndCloseClosesIt()
        {
            // DB_Connect hands back the connection it opened, so the test can watch DB_Close close
            // that same object.
            DbConnection connection = fenvi.DB_Connect();
            Assert.Equal(ConnectionState.Open, connection.State);
            Assert.True(fenvi.IsOpen);

            fenvi.DB_Close();
            Assert.Equal(ConnectionState.Closed, connection.State);

            // A file that does not exist makes DB_Connect return null instead of throwing.
            Assert.Null(new FenviVo(2, dbFile + ".missing").DB_Connect());
        }

        [Fact]
        public void CheckVersionComparesTheStoredBuild()
        {
            fenvi.DB_Connect();
            // With build '50' stored, "51" is rejected and "50" is accepted.
            Assert.False(fenvi.DB_CheckVersion("51"));
            Assert.True(fenvi.DB_CheckVersion("50"));
            Assert.Equal("Registry System Wizard", fenvi.DBName);
        }

        [Fact]
        public void TipListHoldsOnlyTipsWithRegistryRows()
        {
            fenvi.DB_Connect();
            var list = fenvi.GetDB_TipList();
            // The keys are boxed longs, so lookups must use 10L; a boxed int 10 would not match.
            // Tip 20 has no registry rows and is missing.
            Assert.Equal(new long[] { 10, 30 }, list.Keys.Cast<long>().OrderBy(k => k));
            DB_TipList tip = (DB_TipList)list[10L];
            Assert.Equal("Explorer: Dateiendungen", tip.Name);
            Assert.Equal(3, tip.Icon);
            Assert.Equal("Startmenü", ((DB_TipList)list[30L]).Name);
        }

        [Fact]
        public void GetTipReadsFieldsVersionsTextsAndRegistryEntries()
        {
            fenvi.DB_Connect();
            DB_Tip tip = fenvi.GetDB_Tip(10);

            Assert.Equal(10, tip.TipID);
            Assert.Equal(7, tip.ContextNumber);
            Assert.True(tip.ValueTypCheck);
            Assert.Equal("5.1", tip.Version);
            Assert.Equal(2, tip.Reboot);
            Assert.True(tip.CheckVersion);
            Assert.Equal("6.0", tip.ReplaceVersion);
            Assert.True(tip.Change);
            string[] versions = Enumerable.Range(1, tip.Systeme.MaxBS - 1)
                .Where(i => tip.Systeme.ISSuitable(i)).Select(i => tip.Systeme.DBColumnName(i)).ToArray();
            // Tip 10 was inserted with BS_2000, BS_XP and BS_7 set and every other version
            // cleared.
            Assert.Equal(new[] { "BS_2000", "BS_XP", "BS_7" }, versions);
            Assert.Equal("Explorer: Dateiendungen", tip.Header);
            Assert.Equal("Zeigt Endungen an", tip.Description);

            // Row 1 (MacAndUser) yields HKLM and then HKCU, and row 2 adds HKCR, giving three
            // entries from two rows.
            Assert.Equal(new[] { "HKLM", "HKCU", "HKCR" }, tip.TipData.Select(d => d.RootKey));
            Assert.All(tip.TipData.Take(2), d => Assert.Equal("HideFileExt", d.ValueName));
            DB_TipData typed = tip.TipData[2];
            Assert.Equal("Text", typed.DefaultValue);
            Assert.Equal("txtfile", typed.Pfad);
            Assert.True(typed.PolicyKey);
            Assert.Same(tip, typed.Tip);
        }

        [Fact]
        public void CopyDatabaseLeavesNoHalfBuiltFileWhenTheAccessFileCannotBeOpened()
        {
            // CopyDatabase is expected to throw here, and no ZALLERIADaten.sdf may be left beside
            // the fenviVo assembly.
            string sdf = Path.Combine(Path.GetDirectoryName(typeof(FenviVo).Assembly.Location), "ZALLERIADaten.sdf");
            Exception error = Record.Exception(() => fenvi.CopyDatabase(""));
            Assert.NotNull(error);
            Assert.False(File.Exists(sdf));
        }

        [Fact]
        public void GetDataReturnsTheRowsOfASelect()
        {
            fenvi.DB_Connect();
            // GetDB_Data runs the given SQL as it is; the order by makes row 0 the ID 1 path and
            // row 1 the ID 2 path.
            DataSet data = fenvi.GetDB_Data("Select TipRegData_ID, Pfad from TipRegData where TipID_fk=10 order by TipRegData_ID");
            DataTable table = data.Tables[0];
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(@"Software\Explorer", table.Rows[0]["Pfad"]);
            Assert.Equal("txtfile", table.Rows[1]["Pfad"]);
        }
    }
}
