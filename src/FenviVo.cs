/*
 * Reads tip records, with their texts, registry entries and group names, from one of three sources
 * chosen by a number: an Access file through Jet OLE DB, a SQL Server Compact file, or an
 * encrypted XML DataSet file. DB_Connect must run first, because it sets the shared state the
 * readers depend on: factory and dbConnection for the two database sources, and dbXML for the XML
 * source. The methods ending in XML read only dbXML, while GetDB_Tip, GetDB_TipList, GetDB_Data
 * and DB_CheckVersion query dbConnection. CopyDatabase builds a Compact file from the Access file,
 * and CreateXMLFiles builds the encrypted XML file that SetDataSet writes and GetDataSet reads
 * back. Readers move between rows through DataRelations, and their names must match between the
 * code that builds them and the code that reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace fenviVo
{
     /// <summary>
     /// Each instance handles one source, given by the number and path passed to the constructor.
     /// Call DB_Connect before any reader, and use the readers that match that source.
     /// </summary>
     public class FenviVo
    {
        #region private

        #region Variablen

        /// <summary>
        /// Reset to 0 by DB_Connect.
        /// </summary>
        private int m_iniRetrayCount;
        /// <summary>
        /// Controls the connect loop in DB_Connect. Success and the first DbException both clear
        /// it, so the loop makes at most one attempt.
        /// </summary>
        private bool m_bolWntsToRetry;
        /// <summary>
        /// Built by DB_Connect from mProvider, the path and, when one is set, mPassword plus the
        /// password.
        /// </summary>
        private string mConnection_String;
        /// <summary>
        /// Full file path, including the file name, for source types 1 and 2. Type 3 does not use
        /// it.
        /// </summary>
        private string mDataBase_Path;
        /// <summary>
        /// An empty value means DB_Connect adds no password clause for Access. For type 3 this
        /// value is the decryption key.
        /// </summary>
        private string mDataBase_PW = string.Empty;
        /// <summary>
        /// The path is appended directly after this prefix, so the path must not contain its own
        /// semicolon.
        /// </summary>
        private string mProvider = "PROVIDER=Microsoft.Jet.OLEDB.4.0; Data Source=";
        private string mPassword = "; Jet OLEDB:database password=";
        /// <summary>
        /// Suffix joined to "Tip_" and "TipRegData_" to name the text tables, so "Tip_" +
        /// mLanguages gives "Tip_0407", the table CopyDatabase creates.
        /// </summary>
        private string mLanguages = "0407";

        /// <summary>
        /// Set by DB_Connect for source types other than 3, and shared by every reader that uses
        /// SQL.
        /// </summary>
        private DbConnection dbConnection;
        /// <summary>
        /// Taken from DbProviderFactories in DB_Connect. It stays null for type 3, so the SQL
        /// readers fail for that type.
        /// </summary>
        private DbProviderFactory factory;
        private bool bOpen;
        /// <summary>
        /// Decrypted DataSet with rebuilt relations. It is filled only by DB_Connect for type 3.
        /// </summary>
        private DataSet dbXML;
        /// <summary>
        /// Filled in by DB_CheckVersion after a good read, or by an XML load. It is null before
        /// that.
        /// </summary>
        private string mDataBase_Name;
        /// <summary>
        /// Holds the three values from the RSWDBInfo row read by DB_CheckVersion.
        /// </summary>
        private DB_Info oDB_Info;
        /// <summary>
        /// 2 selects SQL Server Compact and 3 the encrypted XML file. 1 and any other value select
        /// Access through OLE DB.
        /// </summary>
        private int dbTyp = 1;

        #endregion Variablen

        #region Methoden

        /// <summary>
        /// Shows the message of the exception and of each inner exception in a warning box. For an
        /// outer "A" wrapping an inner "B", the text is "A\r\nB\r\n". The walk stops at the first
        /// null exception.
        /// </summary>
        private void HandleException(string caption, Exception exp)
        {
            string error = string.Empty;
            while (exp != null && exp.Message != null)
            {
                error += exp.Message + "\r\n";
                exp = exp.InnerException;
            }
            MessageBox.Show(error, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted DataTable.Select literal. For
        /// example O'Neil becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null) return value;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Prepares a value for a LIKE pattern in a DataColumn expression. It wraps *, %, [ and ]
        /// in brackets so they match literally, and doubles quotes. For example "50%" becomes
        /// "50[%]" and "a'b" becomes "a''b". Null is returned unchanged.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            if (value == null) return value;
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                    sb.Append('[').Append(ch).Append(']');
                else if (ch == '\'')
                    sb.Append("''");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }


        /// <summary>
        /// Erstellt aus der bestehenden MS-Access Datenbank eine SQL-CE Datenbank.
        /// </summary>
        /// <param name="password">Passwort der Quelldatenbank</param>
        public void CopyDatabase(string password)
        {
            string dbFileName;
            string sslSource;
            SqlCeCommand sqlCommand = null;
            SqlCeConnection sslconn = null;
            OleDbConnection mdbconn = null;
            DataSet dtset = new DataSet();
            DataSet srcDs = new DataSet();

            // The target sits in the assembly's folder, and the whole conversion runs only when
            // this file does not exist yet. An existing file is never overwritten or updated.
            dbFileName = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ZALLERIADaten.sdf";
            if (!File.Exists(dbFileName))
            {
                try
                {
                    sslSource = string.Format("DataSource=\"{0}\";", dbFileName);

                    //Datenbank und Tabelle erstellen
                    SqlCeEngine engine = new SqlCeEngine(sslSource);
                    // Creates an empty database file. If any later step throws, the catch block
                    // deletes this file.
                    engine.CreateDatabase();


                    #region Tabellenerstellung

                    sslSource = string.Format("DataSource=\"{0}\";", dbFileName);
                    sslconn = new SqlCeConnection(sslSource);
                    sslconn.Open();
                    sqlCommand = sslconn.CreateCommand();

                    //Tabelle RSWDBInfo erstellen
                    sqlCommand.CommandText = "CREATE TABLE RSWDBInfo" +
                                                "(RSWDBVersion nvarchar(6) , RSWDBDate datetime, ZALLERIAMinBuild nchar(3))";
                    // Schema creation runs in a fixed order on one command object, changing only
                    // CommandText each time.
                    sqlCommand.ExecuteNonQuery();
                    //ZALLERIADatenbank-Info einfügen
                    sqlCommand.CommandText = "INSERT INTO RSWDBInfo" +
                                                "(RSWDBVersion, RSWDBDate, ZALLERIAMinBuild)" +
                                                " VALUES " +
                                                "('2.0.0','2008.07.09','50')";
                    // Writes the single info row that DB_CheckVersion reads. Its three columns
                    // match that method's Columns.Count == 3 check, and the third column is
                    // compared there with minDBBuild.
                    sqlCommand.ExecuteNonQuery();

                    //Tabelle für die Gruppennamen anlegen
                    sqlCommand.CommandText = "CREATE TABLE GroupName_NET" +
                                                "(GroupName nvarchar(50), GroupID int PRIMARY KEY, " +
                                                "RootID tinyint, SortOrder int, Beschreibung nvarchar(200))";
                    // GroupID is the primary key, so a duplicate group ID in the source makes the
                    // copy throw.
                    sqlCommand.ExecuteNonQuery();

                    //Tabelle für die Tipps anlegen
                    sqlCommand.CommandText = "CREATE TABLE Tip" +
                                        "(TipID int PRIMARY KEY, ContextNumber integer, ValueTypCeck bit, " +
                                            "Icon tinyint, BS_95 bit, BS_98 bit, BS_ME bit, BS_NT bit, " +
                                            "BS_2000 bit, Version nvarchar(10), Reboot tinyint, BS_XP bit, " +
                                            "ADM bit, INI bit, BS_2003 bit, CheckVersion bit, " +
                                            "ReplaceVersion nvarchar(100), Change bit, BS_Vista bit, " +
                                            "BS_2008 bit, BS_7 bit, BS_8 bit)";
                    // Readers look up the BS_ columns by the names that Systeme.DBColumnName(i)
                    // and BS.DBColumnName(i) return, so those names must exist here. A missing
                    // name throws when the row is indexed.
                    sqlCommand.ExecuteNonQuery();

                    //Tabelle für die Tipptexte anlegen
                    sqlCommand.CommandText = "CREATE TABLE Tip_0407" +
                                        "(TipID_fk int PRIMARY KEY, Header nvarchar(200), " +
                                            "Description ntext, Version_Description nvarchar(200))";
                    // TipID_fk is the primary key, so each tip can have at most one text row.
                    // GetDB_Tip reads a text only when exactly one row is found.
                    sqlCommand.ExecuteNonQuery();

                    //Tabelle für die Reg-Einträge
                    sqlCommand.CommandText = "CREATE TABLE TipRegData" +
                                        "(TipRegData_ID int PRIMARY KEY, TipID_fk int, " +
                                            "RootKey nvarchar(4), MacAndUser bit, Pfad nvarchar(255), " +
                                            "ValueName nvarchar(150), ValueTyp tinyint, InputTyp tinyint, " +
                                            "Max nvarchar(200), Min nvarchar(200), Entry ntext, " +
                                            "DefaultValue nvarchar(200), PolicyKey bit)";
                    // copyTable copies values by column position, so this column order must match
                    // the Access table's column order.
                    sqlCommand.ExecuteNonQuery();

                    //Tabelle für Reg-Eintrage in die Sprache
                    sqlCommand.CommandText = "CREATE TABLE TipRegData_0407" +
                                        "(TipRegData_ID_fk int, Show_Entry ntext, Show_ValueName nvarchar(200))";
                    // This table has no key, so duplicate rows from the source are copied as they
                    // are.
                    sqlCommand.ExecuteNonQuery();

                    //Tabelle für die Zuordnung Tipp-Gruppe
                    sqlCommand.CommandText = "CREATE TABLE TiptoGroup" +
                                        "(TipID_fk int, GroupID_fk int)";
                    sqlCommand.ExecuteNonQuery();

                    // The schema connection is closed here, and a new connection to the same file
                    // is opened for the data copy.
                    sslconn.Close();

                    #endregion Tabellenerstellung

                    #region Daten uebertragen

                    sslSource = string.Format("DataSource=\"{0}\";", dbFileName);
                    sslconn = new SqlCeConnection(sslSource);
                    sslconn.Open();

                    //Datenbank-Verbindung herstellen
                    FenviVo mdbSource = new FenviVo(1, (System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                            "\\ZALLERIADaten.mdb"), password);
                    // A second instance of type 1 opens the Access file next to the assembly with
                    // the given password. DB_Connect returns null when opening fails with a
                    // DbException, and the check turns that into an exception so the catch block
                    // removes the half-built file.
                    mdbconn = (OleDbConnection)mdbSource.DB_Connect();
                    if (mdbconn == null)
                        throw new InvalidOperationException("Die Quelldatenbank konnte nicht geöffnet werden.");

                    //Daten Übertragen
                    copyTable("Tip", mdbconn, sslconn, " INI=0");

                    // Only tips with INI=0 and their texts are copied, filtered by the subquery.
                    // Registry data, groups, localized registry texts and links are copied without
                    // a filter.
                    copyTable("Tip_0407", mdbconn, 
                                sslconn,
                                " TipID_fk in (select TipID from Tip where INI=0)");

                    copyTable("TipRegData", mdbconn, 
                                sslconn, "");

                    copyTable("GroupName_NET", mdbconn, 
                                sslconn, "");

                    copyTable("TipRegData_0407", mdbconn, 
                                sslconn, "");

                    copyTable("TiptoGroup", mdbconn, 
                                sslconn, "");

                    // Both connections are closed only on success. The catch block handles the
                    // failure path.
                    sslconn.Close();
                    mdbconn.Close();
                    #endregion Daten Uebertragen
                }
                catch
                {
                    // A failed conversion closes its connections and deletes the half-built file,
                    // so that a later call converts again.
                    if (sslconn != null)
                        sslconn.Close();
                    if (mdbconn != null)
                        mdbconn.Close();
                    // Deleting the file lets the next call, which checks for the file's existence,
                    // convert again. The bare throw passes the original exception on to the
                    // caller.
                    File.Delete(dbFileName);
                    throw;
                }
            }
        }


        /// <summary>
        /// Builds "Select * from T" and appends " where W" when W is not empty. For example ("Tip",
        /// " INI=0") gives "Select * from Tip where  INI=0". The same SQL runs on both sides: on
        /// the source to read rows, and on the new, empty target table to get its schema. Each
        /// source row is copied value by value into a new target row and inserted at once, so an
        /// exception partway through leaves the rows inserted before it in the target.
        /// </summary>
        private void copyTable(string tableName, OleDbConnection mdbSource, 
                                SqlCeConnection sfdDestination, string whereClausel)
        {
            string sqlCommand;

            DataSet dtsetSource = new DataSet();
            DataSet dtsetDestination = new DataSet();

            if (whereClausel.Length > 0)
            {
                sqlCommand = "Select * from " + tableName + " where " + whereClausel;
            }
            else
            {
                sqlCommand = "Select * from " + tableName;
            }

            OleDbCommand mdbCommand = new OleDbCommand(sqlCommand, mdbSource);
            OleDbDataAdapter mdbDataAdapter = new OleDbDataAdapter(mdbCommand);
            // If the WHERE text has a syntax error, this Fill throws and the caller's catch block
            // discards the target file.
            mdbDataAdapter.Fill(dtsetSource, tableName);

            //Destination oeffnen
            SqlCeCommand sslCommand = new SqlCeCommand(sqlCommand, sfdDestination);
            SqlCeDataAdapter sslDataAdapter = new SqlCeDataAdapter(sslCommand);
            // The target table is still empty, so this Fill mainly supplies the column layout that
            // NewRow and the command builder need.
            sslDataAdapter.Fill(dtsetDestination, tableName);

            for (int i = 0; i < dtsetSource.Tables[tableName].Rows.Count; i++)
            {
                DataRow datRow = dtsetSource.Tables[tableName].Rows[i];
                DataRow datNewRow = dtsetDestination.Tables[tableName].NewRow();
                for (int j = 0; j < datRow.Table.Columns.Count; j++)
                {
                    // Columns are matched by index, not by name, so the two tables must list their
                    // columns in the same order.
                    datNewRow[j] = datRow[j];
                }

                dtsetDestination.Tables[tableName].Rows.Add(datNewRow);
                // The command builder derives an INSERT from the adapter's SELECT. Update then
                // sends only the rows in the Added state, which here is the row just added.
                SqlCeCommandBuilder objCmdBuilder = new SqlCeCommandBuilder(sslDataAdapter);
                sslDataAdapter.InsertCommand = objCmdBuilder.GetInsertCommand();
                sslDataAdapter.Update(dtsetDestination, tableName);
            }
            // Writes a plain XML copy of the source rows. The relative file name resolves against
            // the current working directory, not the assembly folder.
            dtsetSource.WriteXml("Daten_" + tableName + ".xml");
        }

        /// <summary>
        /// Erstellt aus einer MS-Access Datenbank eine verschlüsselte XML-Datei.
        /// </summary>
        public void CreateXMLFiles(string password, string sourceDB, string destDB)
        {
            // Nothing happens, and no message appears, if the target already exists, the source
            // file is missing, or DB_Connect returns null.
            if (!File.Exists(destDB))
            {
                if (File.Exists(sourceDB))
                {
                    FenviVo mdbSource = new FenviVo(1, sourceDB, password);
                    OleDbConnection mdbconn = (OleDbConnection)mdbSource.DB_Connect();
                    if (mdbconn != null)
                    {
                        DataSet oDS = new DataSet();
                        try
                        {
                            // laden der Gruppen
                            string sqlCommand = "Select * from GroupName_NET";
                            OleDbCommand mdbCommand = new OleDbCommand(sqlCommand, mdbconn);
                            OleDbDataAdapter mdbDataAdapter = new OleDbDataAdapter(mdbCommand);
                            mdbDataAdapter.Fill(oDS, "GroupName_NET");

                            // laden der Tipps
                            sqlCommand = "Select * from TiptoGroup where Tip_fk in (select TipID from Tip where INI=0)";
                            mdbCommand = new OleDbCommand(sqlCommand, mdbconn);
                            mdbDataAdapter = new OleDbDataAdapter(mdbCommand);
                            mdbDataAdapter.Fill(oDS, "TiptoGroup");

                            // A relation needs both tables already in oDS, which is why each
                            // relation is added right after its child or parent table is filled.
                            // By default, adding a relation also creates a unique constraint on
                            // the parent column and a foreign key on the child column, so orphan
                            // or duplicate keys throw here.
                            DataColumn dbStammCol = oDS.Tables["GroupName_NET"].Columns["GroupID"];
                            DataColumn dbDetailCol = oDS.Tables["TiptoGroup"].Columns["GroupName_fk"];
                            DataRelation dbRelation = new DataRelation("TiptoGroup_Group", dbStammCol, dbDetailCol);
                            oDS.Relations.Add(dbRelation);

                            // laden der Tipps
                            sqlCommand = "Select * from Tip where INI=0";
                            mdbCommand = new OleDbCommand(sqlCommand, mdbconn);
                            mdbDataAdapter = new OleDbDataAdapter(mdbCommand);
                            mdbDataAdapter.Fill(oDS, "Tip");

                            dbStammCol = oDS.Tables["Tip"].Columns["TipID"];
                            dbDetailCol = oDS.Tables["TiptoGroup"].Columns["Tip_fk"];
                            dbRelation = new DataRelation("TiptoGroup_Tip", dbStammCol, dbDetailCol);
                            oDS.Relations.Add(dbRelation);

                            // laden der Tippsprache
                            sqlCommand = "Select * from Tip_" + mLanguages + 
                                    " where TipID_fk in (select TipID from Tip where INI=0)";
                            mdbCommand = new OleDbCommand(sqlCommand, mdbconn);
                            mdbDataAdapter = new OleDbDataAdapter(mdbCommand);
                            mdbDataAdapter.Fill(oDS, "Tip_" + mLanguages);

                            dbStammCol = oDS.Tables["Tip"].Columns["TipID"];
                            dbDetailCol = oDS.Tables["Tip_" + mLanguages].Columns["TipID_fk"];
                            dbRelation = new DataRelation("TippText", dbStammCol, dbDetailCol);
                            oDS.Relations.Add(dbRelation);

                            // laden der Tipp-Reg-Daten
                            sqlCommand = "Select * from TipRegData";
                            mdbCommand = new OleDbCommand(sqlCommand, mdbconn);
                            mdbDataAdapter = new OleDbDataAdapter(mdbCommand);
                            mdbDataAdapter.Fill(oDS, "TipRegData");

                            dbStammCol = oDS.Tables["Tip"].Columns["TipID"];
                            dbDetailCol = oDS.Tables["TipRegData"].Columns["TipID_fk"];
                            DataRelation dbRelation1 = new DataRelation("TippData", dbStammCol, dbDetailCol);
                            oDS.Relations.Add(dbRelation1);

                            // laden der Tipp-Reg-Daten-Sprache
                            sqlCommand = "Select * from TipRegData_" + mLanguages;
                            mdbCommand = new OleDbCommand(sqlCommand, mdbconn);
                            mdbDataAdapter = new OleDbDataAdapter(mdbCommand);
                            mdbDataAdapter.Fill(oDS, "TipRegData_" + mLanguages);

                            dbStammCol = oDS.Tables["TipRegData"].Columns["TipRegData_ID"];
                            dbDetailCol = oDS.Tables["TipRegData_" + mLanguages].Columns["TipRegData_ID_fk"];
                            dbRelation = new DataRelation("TipRegData", dbStammCol, dbDetailCol);
                            oDS.Relations.Add(dbRelation);

                            // The password of the source database is also used as the encryption
                            // key for the XML file, and GetDataSet must be given the same value.
                            SetDataSet(destDB, oDS, password);
                        }
                        catch (Exception ex)
                        {
                            // Errors are shown to the user and not rethrown, so the caller cannot
                            // tell whether the file was written.
                            HandleException("Fehler beim konvertieren der Datenbank", ex);
                        }
                        finally
                        {
                            // The source connection is closed on both success and failure.
                            mdbconn.Close();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Schreibt das DataSet verschlüsselt in eine Datei.
        /// </summary>
        private void SetDataSet(string file,DataSet ds, string key)
        {
            // Builds the cipher for writing. GetDataSet builds it with the same IV, key padding
            // and padding mode, and only matching settings turn the file back into the written
            // XML.
            System.Security.Cryptography.Rijndael rijn = 
                System.Security.Cryptography.Rijndael.Create();

            // The fixed text is padded with 'x' to 16 ASCII bytes, which is the 128-bit block size
            // the IV needs.
            rijn.IV = Encoding.ASCII.GetBytes("rXgdZs1!d73".PadRight(16, 'x'));
            // A short key is padded with 'x' to 16 bytes, so "abc" becomes "abcxxxxxxxxxxxxx", a
            // 128-bit key. A key of 17 to 23 characters gives a byte length that Rijndael does not
            // accept, so setting Key throws. A null key throws before that.
            rijn.Key = Encoding.ASCII.GetBytes(key.PadRight(16, 'x'));
            // Zero padding fills the last block with zero bytes. Decryption does not check or
            // remove padding, so any key produces output.
            rijn.Padding = System.Security.Cryptography.PaddingMode.Zeros;

            // The old file is deleted first because OpenOrCreate does not truncate. Without this,
            // a shorter new output would leave the tail of an older, longer file behind.
            File.Delete(file);
            using (FileStream fs = new FileStream(file,FileMode.OpenOrCreate))
            using (System.Security.Cryptography.CryptoStream cs = 
                new System.Security.Cryptography.CryptoStream(
                    fs,
                    rijn.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
            {
                // WriteXml(Stream) writes only the data, with no schema and no relations. This is
                // why DB_Connect rebuilds every relation after reading the file.
                ds.WriteXml(cs);
                cs.Flush();
                fs.Flush();
                // Closing the CryptoStream writes the final padded block before the file stream is
                // closed.
                cs.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// Reverses SetDataSet. The key must be the same string used to write the file, or the
        /// decrypted bytes are not the original XML.
        /// </summary>
        public DataSet GetDataSet(string file, string key)
        {
            System.Security.Cryptography.Rijndael rijn = 
                System.Security.Cryptography.Rijndael.Create();

            rijn.IV = Encoding.ASCII.GetBytes("rXgdZs1!d73".PadRight(16, 'x'));
            rijn.Key = Encoding.ASCII.GetBytes(key.PadRight(16, 'x'));
            rijn.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            
            DataSet ds = new DataSet();
            // FileMode.Open throws FileNotFoundException when the file is missing. Nothing here
            // catches it, so it reaches the caller of DB_Connect.
            using (FileStream fs = new FileStream(file, FileMode.Open))
            using (System.Security.Cryptography.CryptoStream cs = 
                new System.Security.Cryptography.CryptoStream(
                    fs, 
                    rijn.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read))
            {
                // The file holds no schema, so ReadXml infers one in which every column is a
                // string. The XML readers therefore quote numbers in filters and convert values
                // with Convert.
                ds.ReadXml(cs);
                cs.Close();
                fs.Close();
            }
            return ds;
        }
 

        #endregion Methoden

        #endregion private



        #region public

        #region Variablen
        /// <summary>
        /// Holds the three values of the first RSWDBInfo row, each kept as its ToString text.
        /// </summary>
        public struct DB_Info
        {
            public string sVersion;
            public string sDate;
            public string sBuild;
        }
        #endregion Variablen

        #region Eigenschaften

        /// <summary>
        /// Null until DB_CheckVersion succeeds in reading the table, or until an XML load.
        /// </summary>
        public string DBName
        {
            get { return mDataBase_Name; }
        }

        /// <summary>
        /// A new value takes effect only at the next DB_Connect. An open connection keeps the old
        /// password.
        /// </summary>
        public string PW
        {
            get { return mDataBase_PW; }
            set { mDataBase_PW = value; }
        }
        /// <summary>
        /// Expected to include the file name. A change takes effect only at the next DB_Connect.
        /// </summary>
        public string DBPath
        {
            get { return mDataBase_Path; }
            set { mDataBase_Path = value; }
        }

        /// <summary>
        /// Set to true by a successful DB_Connect, including an XML load that returns null.
        /// </summary>
        public bool IsOpen
        {
            get { return bOpen; }
        }

        #endregion Eigenschaften


        #region Methoden

        /// <summary>
        /// The oledb argument is stored as dbTyp and selects the source, as described at the dbTyp
        /// field.
        /// </summary>
        public FenviVo(int oledb, string DataBase_Path)
        {
            mDataBase_Path = DataBase_Path; //includes Database name!
            mDataBase_PW = string.Empty;
            dbTyp = oledb;
        }

        /// <summary>
        /// The password is added to the Access connection string or used as the XML decryption key.
        /// The SQL Server Compact branch does not use it.
        /// </summary>
        public FenviVo(int oledb, string DataBase_Path, string DataBase_PW)
        {
            mDataBase_Path = DataBase_Path; //includes Database name!
            mDataBase_PW = DataBase_PW;
            dbTyp = oledb;
        }

        //	Establish the Database connection.

        public DbConnection DB_Connect()
        {
            //Init
            m_iniRetrayCount = 0;
            // The flag is reset so that every call to DB_Connect gets its own connection attempt.
            m_bolWntsToRetry = true;

            string dbTypName;
            //Databasefile Handling
            if (dbTyp == 1) // MS-ACCESS
            {
                dbTypName = "System.Data.OleDb";
                // For example, path "data.mdb" with password "p" gives
                // "PROVIDER=Microsoft.Jet.OLEDB.4.0; Data Source=data.mdb; Jet OLEDB:database
                // password=p".
                mConnection_String = mProvider + mDataBase_Path;
                if (mDataBase_PW.Length > 0)
                    mConnection_String = mConnection_String + mPassword + mDataBase_PW;
            }
            else if (dbTyp == 2) // MS-SQL-CE
            {
                dbTypName = "System.Data.SqlServerCe.3.5";
                // The path is quoted in the connection string. GetFactory below throws when this
                // provider name is not registered, and that exception reaches the caller.
                mConnection_String = string.Format("DataSource=\"{0}\";", mDataBase_Path);
            }
            else if (dbTyp == 3) // one file XML-Field
            {
                // The XML source always reads the fixed file next to the assembly. DBPath is not
                // used for this type.
                string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
                dbXML = new DataSet();
                
                dbXML = GetDataSet(path + "ZALLERIADaten_TipDaten.xdata", mDataBase_PW);

                // Relations are rebuilt with the same names CreateXMLFiles used, because the file
                // stores none. Keys are compared as strings, since the inferred columns are
                // strings. A child value with no parent row, or a duplicate parent value, makes
                // Add throw, and nothing here catches it.
                DataColumn dbStammCol = dbXML.Tables["GroupName_NET"].Columns["GroupID"];
                DataColumn dbDetailCol = dbXML.Tables["TiptoGroup"].Columns["GroupName_fk"];
                DataRelation dbRelation = new DataRelation("TiptoGroup_Group", dbStammCol, dbDetailCol);
                dbXML.Relations.Add(dbRelation);

                dbStammCol = dbXML.Tables["Tip"].Columns["TipID"];
                dbDetailCol = dbXML.Tables["TiptoGroup"].Columns["Tip_fk"];
                dbRelation = new DataRelation("TiptoGroup_Tip", dbStammCol, dbDetailCol);
                dbXML.Relations.Add(dbRelation);

                dbStammCol = dbXML.Tables["Tip"].Columns["TipID"];
                dbDetailCol = dbXML.Tables["Tip_" + mLanguages].Columns["TipID_fk"];
                dbRelation = new DataRelation("TippText", dbStammCol, dbDetailCol);
                dbXML.Relations.Add(dbRelation);

                dbStammCol = dbXML.Tables["Tip"].Columns["TipID"];
                dbDetailCol = dbXML.Tables["TipRegData"].Columns["TipID_fk"];
                DataRelation dbRelation1 = new DataRelation("TippData", dbStammCol, dbDetailCol);
                dbXML.Relations.Add(dbRelation1);

                dbStammCol = dbXML.Tables["TipRegData"].Columns["TipRegData_ID"];
                dbDetailCol = dbXML.Tables["TipRegData_" + mLanguages].Columns["TipRegData_ID_fk"];
                dbRelation = new DataRelation("TipRegData", dbStammCol, dbDetailCol);
                dbXML.Relations.Add(dbRelation);

                // The fixed display name that DBName returns for the XML source.
                mDataBase_Name = @"Registry System Wizard";
                bOpen = true;
                // For type 3 a null return means success, while null at the end of the method
                // means the open failed. Callers can tell the two apart with IsOpen.
                return null;
            }
            else
            {
                // Any unknown type number falls back to the Access connection string.
                dbTypName = "System.Data.OleDb";
                mConnection_String = mProvider + mDataBase_Path;
                if (mDataBase_PW.Length > 0)
                    mConnection_String = mConnection_String + mPassword + mDataBase_PW;
            }

            factory = DbProviderFactories.GetFactory(dbTypName);

            // --- retrieve the Connection object ---
            while (m_bolWntsToRetry)
            {
                try
                {
                    // A new connection object is created on each attempt. It stays in dbConnection
                    // even when Open fails.
                    dbConnection = factory.CreateConnection();
                    dbConnection.ConnectionString = mConnection_String;
                    dbConnection.Open();
                    bOpen = true;
                    m_bolWntsToRetry = false;
                    return dbConnection;
                }
                catch (DbException)
                {
                    // Only DbException is caught, so other failures, such as a malformed
                    // connection string, reach the caller.
                    m_bolWntsToRetry = false;
                }
            }
            // Reached only after a failed open. bOpen keeps its earlier value.
            return null;
        }

        /// <summary>
        /// Works only after DB_Connect has created a connection. For the XML source dbConnection is
        /// null, and this call throws.
        /// </summary>
        public void DB_Close()
        {
            dbConnection.Close();
        }

        /// <summary>
        /// Returns true only if the third column of the first RSWDBInfo row has the same text as
        /// minDBBuild, character for character. For example "123" matches "123" but not "124" or
        /// "0123". Every exception, including a missing table, an empty table or a null factory for
        /// the XML source, ends in false.
        /// </summary>
        public bool DB_CheckVersion(string minDBBuild)
        {
            bool checkVersion = false;

            try
            {
                string sSelect;
                DbCommand dbCommand;
                DbDataAdapter dbAdapter;
                DataSet zalleriaDbInfo = new DataSet();

                sSelect = "Select * from RSWDBInfo";

                // The factory objects are replaced by typed ones for types 1 and 2. Other types
                // keep the factory-made objects.
                dbCommand = factory.CreateCommand();
                dbAdapter = factory.CreateDataAdapter();

                //Find the command type
                if (dbTyp == 1)
                {
                    dbCommand = new OleDbCommand();
                    dbAdapter = new OleDbDataAdapter();
                }
                else if (dbTyp == 2)
                {
                    dbCommand = new SqlCeCommand();
                    dbAdapter = new SqlCeDataAdapter();
                }
                dbCommand.CommandText = sSelect;
                dbCommand.Connection = dbConnection;
                dbAdapter.SelectCommand = dbCommand;

                dbAdapter.Fill(zalleriaDbInfo, "RSWDBInfo");

                // A table without exactly three columns leaves oDB_Info and DBName unchanged. A
                // table with no rows throws at Rows[0], and the catch block returns false.
                if (zalleriaDbInfo.Tables[0].Columns.Count == 3)
                {
                    oDB_Info.sVersion = zalleriaDbInfo.Tables[0].Rows[0].ItemArray[0].ToString();
                    oDB_Info.sDate = zalleriaDbInfo.Tables[0].Rows[0].ItemArray[1].ToString();
                    oDB_Info.sBuild = zalleriaDbInfo.Tables[0].Rows[0].ItemArray[2].ToString();
                    //Build muss genau so sein
                    if (minDBBuild == oDB_Info.sBuild)
                        checkVersion = true;
                    // Set whenever the row could be read, even when the build does not match.
                    mDataBase_Name = @"Registry System Wizard";
                }
            }
            catch (Exception)
            {
            }
            return checkVersion;
        }

        /// <summary>
        /// Needs DB_Connect to have loaded the XML source first. The result is never null: if no
        /// row matches, a DB_Tip with default values is returned.
        /// </summary>
        public DB_Tip GetDB_TipXML(int tipID)
        {
            DB_Tip zalleriaTip = null;
            // The number is quoted because the inferred TipID column is a string. For example 42
            // gives "TipID='42'".
            string sSelect = "TipID='" + tipID + "'";
            DataRow[] rwTipp = dbXML.Tables["Tip"].Select(sSelect);

            zalleriaTip = new DB_Tip();
            foreach (DataRow rwData in rwTipp)
            {
                zalleriaTip.TipID = Convert.ToInt64(rwData["TipID"]);
                zalleriaTip.ContextNumber = Convert.ToInt32(rwData["ContextNumber"]);
                zalleriaTip.ValueTypCheck = Convert.ToBoolean(rwData["ValueTypCeck"]);
                zalleriaTip.Icon = Convert.ToInt32(rwData["Icon"]);
                
                zalleriaTip.Version = Convert.ToString(rwData["Version"]);
                zalleriaTip.Reboot = Convert.ToInt32(rwData["Reboot"]);
                zalleriaTip.ADM = Convert.ToBoolean(rwData["ADM"]);
                zalleriaTip.INI = Convert.ToBoolean(rwData["INI"]);
                zalleriaTip.CheckVersion = Convert.ToBoolean(rwData["CheckVersion"]);
                zalleriaTip.ReplaceVersion = Convert.ToString(rwData["ReplaceVersion"]);
                zalleriaTip.Change = Convert.ToBoolean(rwData["Change"]);

                // Betriebssysteme laden
                for (int i = 1; i < zalleriaTip.Systeme.MaxBS; i++)
                {
                    // Reads indices 1 through MaxBS-1. Each of those indices must map to a Tip
                    // column name through DBColumnName.
                    zalleriaTip.Systeme.ISSuitable(i, Convert.ToBoolean(rwData[zalleriaTip.Systeme.DBColumnName(i)]));
                }

                // Gruppennamen laden
                DataRow[] rwNames;
                // Takes the first link row only, so a tip in several groups gets the name of one
                // group. The name comes from the first column of that link's parent group row.
                rwNames = rwData.GetChildRows("TiptoGroup_Tip");
                if (rwNames != null && rwNames.Length > 0)
                {
                    DataRow[] rwGroupName;
                    rwGroupName = rwNames[0].GetParentRows("TiptoGroup_Group");
                    if (rwGroupName != null && rwGroupName.Length > 0)
                    {
                        zalleriaTip.GroupName = Convert.ToString(rwGroupName[0].ItemArray[0].ToString());
                    }
                }

                // Tippsprache laden
                DataRow[] rwTipSprache;
                rwTipSprache = rwData.GetChildRows("TippText");
                if (rwTipSprache != null && rwTipSprache.Length > 0)
                {
                    //Text in der ausgewählten Sprache bevorzugen
                    zalleriaTip.Header = Convert.ToString(rwTipSprache[0].ItemArray[1].ToString());
                    zalleriaTip.Description = Convert.ToString(rwTipSprache[0].ItemArray[2].ToString());
                    zalleriaTip.DescriptionVersion = Convert.ToString(rwTipSprache[0].ItemArray[3].ToString());
                }

                // Tippdaten laden
                DataRow[] rwTipData;
                rwTipData = rwData.GetChildRows("TippData");
                foreach (DataRow rwDatasets in rwTipData)
                {
                    // Each registry row is added as HKLM and, when MacAndUser is set, once more as
                    // HKCU. For rows without MacAndUser, addTipDataRow ignores the root passed in
                    // and uses the row's RootKey.
                    zalleriaTip.addTipData(addTipDataRow(rwDatasets, @"HKLM"));
                    if (Convert.ToBoolean(rwDatasets["MacAndUser"]) == true)
                        zalleriaTip.addTipData(addTipDataRow(rwDatasets, @"HKCU"));
                }
            }

            return zalleriaTip;
        }

        /// <summary>
        /// Copies one registry row into a DB_TipData. MacAndUser rows take the root key the caller
        /// passes, and the others take the root key stored in the row.
        /// </summary>
        private DB_TipData addTipDataRow(DataRow rwData, string RootKey)
        {
            DB_TipData zalleriaTipData = new DB_TipData();
            DataSet ds = new DataSet();
            zalleriaTipData.TipRegData_ID = Convert.ToInt64(rwData["TipRegData_ID"]);
            zalleriaTipData.MacAndUser = Convert.ToBoolean(rwData["MacAndUser"]);

            if (zalleriaTipData.MacAndUser == true)
            {
                zalleriaTipData.RootKey = RootKey;
            }
            else
            {
                zalleriaTipData.RootKey = Convert.ToString(rwData["RootKey"]);
            }
            zalleriaTipData.Pfad = Convert.ToString(rwData["Pfad"]);
            zalleriaTipData.ValueName = Convert.ToString(rwData["ValueName"]);
            // This marker value is replaced with the name of the user who is logged on, so the
            // entry targets that user's value name.
            if (zalleriaTipData.ValueName == "[ZALLERIA:%UserName%]")
            {
                zalleriaTipData.ValueName = SystemInformation.UserName;
            }
            zalleriaTipData.ValueTyp = Convert.ToInt32(rwData["ValueTyp"]);
            zalleriaTipData.InputTyp = Convert.ToInt32(rwData["InputTyp"]);
            zalleriaTipData.Max = Convert.ToString(rwData["Max"]);
            zalleriaTipData.Min = Convert.ToString(rwData["Min"]);
            zalleriaTipData.Entry = Convert.ToString(rwData["Entry"]);
            zalleriaTipData.DefaultValue = Convert.ToString(rwData["DefaultValue"]);
            zalleriaTipData.PolicyKey = Convert.ToBoolean(rwData["PolicyKey"]);

            DataRow[] rwTipRegData;
            // Uses the "TipRegData" relation that DB_Connect builds for the XML source. Positions
            // 1 and 2 are Show_Entry and Show_ValueName in the localized table's layout.
            rwTipRegData = rwData.GetChildRows("TipRegData");
            if (rwTipRegData != null && rwTipRegData.Length > 0)
            {
                zalleriaTipData.Show_Entry = Convert.ToString(rwTipRegData[0].ItemArray[1]);
                zalleriaTipData.Show_ValueName = Convert.ToString(rwTipRegData[0].ItemArray[2]);
            }
            return zalleriaTipData;
        }


        /// <summary>
        /// Loads one tip with three queries that share one command object. Only CommandText changes
        /// between them. All exceptions are swallowed: the result is null if the error happens
        /// before the DB_Tip is created, and a partly filled object after that. This path does not
        /// set a group name or a version description.
        /// </summary>
        public DB_Tip GetDB_Tip(int tipID)
        {
            DB_Tip zalleriaTip = null;
            try
            {
                string sSelect;
                DbCommand dbCommand;
                DbDataAdapter dbAdapter;
                DataSet tipps = new DataSet();

                dbCommand = factory.CreateCommand();
                dbAdapter = factory.CreateDataAdapter();

                //Find the command type
                if (dbTyp == 1)
                {
                    dbCommand = new OleDbCommand();
                    dbAdapter = new OleDbDataAdapter();
                }
                else if (dbTyp == 2)
                {
                    dbCommand = new SqlCeCommand();
                    dbAdapter = new SqlCeDataAdapter();
                }
                dbCommand.Connection = dbConnection;

                // tipID is an int, so the SQL text holds only digits. For example 42 gives "Select
                // * from Tip where TipID=42".
                sSelect = "Select * from Tip where TipID=" + tipID.ToString();
                //Fill the Dataset from the Tip
                dbCommand.CommandText = sSelect;
                dbAdapter.SelectCommand = dbCommand;
                dbAdapter.Fill(tipps, "Tip");

                sSelect = "Select * from Tip_" + mLanguages + " where TipID_fk=" + tipID.ToString();
                //Fill the Dataset from the Tip-Description
                dbCommand.CommandText = sSelect;
                dbAdapter.SelectCommand = dbCommand;
                dbAdapter.Fill(tipps, "Tip_" + mLanguages);

                //Create Relation to Tip
                DataColumn dbStammCol = tipps.Tables["Tip"].Columns["TipID"];
                DataColumn dbDetailCol = tipps.Tables["Tip_" + mLanguages].Columns["TipID_fk"];
                // Adding the relation also creates constraints, so a text row without a matching
                // tip throws. The catch block then swallows that error.
                DataRelation dbRelation = new DataRelation("TippText", dbStammCol, dbDetailCol);
                tipps.Relations.Add(dbRelation);

                sSelect = "Select * from TipRegData where TipID_fk=" + tipID.ToString();
                //Fill the Dataset from the Tip-Reg-Data
                dbCommand.CommandText = sSelect;
                dbAdapter.SelectCommand = dbCommand;
                dbAdapter.Fill(tipps, "TipRegData");

                //Create Relation to Tip
                dbStammCol = tipps.Tables["Tip"].Columns["TipID"];
                dbDetailCol = tipps.Tables["TipRegData"].Columns["TipID_fk"];
                DataRelation dbRelation1 = new DataRelation("TippData", dbStammCol, dbDetailCol);
                tipps.Relations.Add(dbRelation1);


                zalleriaTip = new DB_Tip();
                foreach (DataRow rwTipps in tipps.Tables["Tip"].Rows)
                {
                    zalleriaTip.TipID = Convert.ToInt64(rwTipps["TipID"]);
                    zalleriaTip.ContextNumber = Convert.ToInt32(rwTipps["ContextNumber"]);
                    zalleriaTip.ValueTypCheck = Convert.ToBoolean(rwTipps["ValueTypCeck"]);
                    zalleriaTip.Icon = Convert.ToInt32(rwTipps["Icon"]);
                    zalleriaTip.Version = Convert.ToString(rwTipps["Version"]);
                    zalleriaTip.Reboot = Convert.ToInt32(rwTipps["Reboot"]);
                    zalleriaTip.ADM = Convert.ToBoolean(rwTipps["ADM"]);
                    zalleriaTip.INI = Convert.ToBoolean(rwTipps["INI"]);
                    zalleriaTip.CheckVersion = Convert.ToBoolean(rwTipps["CheckVersion"]);
                    zalleriaTip.ReplaceVersion = Convert.ToString(rwTipps["ReplaceVersion"]);
                    zalleriaTip.Change = Convert.ToBoolean(rwTipps["Change"]);
                    
                    // Betriebssysteme laden
                    for (int i = 1; i < zalleriaTip.Systeme.MaxBS; i++)
                    {
                        zalleriaTip.Systeme.ISSuitable(i, Convert.ToBoolean(rwTipps[zalleriaTip.Systeme.DBColumnName(i)]));
                    }

                    // Header and description are set only when exactly one text row exists. With
                    // none or several, they keep their default values.
                    if (tipps.Tables["Tip_" + mLanguages].Rows.Count == 1)
                    {
                        zalleriaTip.Header = Convert.ToString(tipps.Tables["Tip_" + mLanguages].Rows[0]["Header"]);
                        zalleriaTip.Description = Convert.ToString(tipps.Tables["Tip_" + mLanguages].Rows[0]["Description"]);
                    }
                }

                //tipp-Reg-Daten laden
                foreach (DataRow rwData in tipps.Tables["TipRegData"].Rows)
                {
                    // Registry rows are added for HKLM and, when MacAndUser is set, also for HKCU,
                    // the same way as in GetDB_TipXML.
                    zalleriaTip.addTipData(addTipDataRow(rwData,@"HKLM"));
                    if (Convert.ToBoolean(rwData["MacAndUser"]) == true)
                        zalleriaTip.addTipData(addTipDataRow(rwData, @"HKCU"));
                }
            }
            catch (Exception)
            {
            }
            return zalleriaTip;
        }


        /// <summary>
        /// Builds a Hashtable of every tip in the XML source, keyed by DB_TipList.TipID. A tip
        /// without a text row throws at rwName[0], and two tips with the same ID make Hashtable.Add
        /// throw. Neither error is caught here.
        /// </summary>
        public Hashtable GetDB_TipListXML()
        {
            Hashtable tippListe = null;

            DataRow[] rwTipptext = dbXML.Tables["Tip"].Select();
            
            tippListe = new Hashtable();

            foreach (DataRow rwData in rwTipptext)
            {
                string tipID = rwData["TipID"].ToString();

                DataRow[] rwName;
                rwName = rwData.GetChildRows("TippText");

                string tippName = rwName[0].ItemArray[1].ToString();

                DB_TipList zalleriaTippListe = new DB_TipList(Convert.ToInt64(tipID), tippName, Convert.ToInt16(rwData["Icon"]));
                tippListe.Add(zalleriaTippListe.TipID, zalleriaTippListe);
            }
            return tippListe;
        }

        /// <summary>
        /// Searches the XML source in up to three passes, by tip number, by text and by registry
        /// path or value name. arlTipID keeps each tip to one result, and the first pass that finds
        /// a tip wins. A tip is returned only when at least one of its operating-system flags is
        /// set and BS.ISSuitable(i) is true for that flag.
        /// </summary>
        public SearchResult[] GetDB_SearchResult(SearchParam searchParam)
        {
            ArrayList searchResult = new ArrayList();
            List<long> arlTipID = new List<long>();

            string tipID = string.Empty;
            string tipName=string.Empty;
            string os;

            string sSelect = string.Empty;

            // Two escaped forms are made: searchValue for the exact-number filter, and likeValue
            // for the LIKE patterns.
            string searchValue = EscapeFilterValue(searchParam.SearchString);
            string likeValue = EscapeLikeValue(searchParam.SearchString);

            bool foundTip=false;

            // For example, the search "42" gives "TipID = '42'", quoted because the inferred
            // columns are strings.
            if (searchParam.TippNr == true)
                sSelect = string.Format("TipID = '{0}'", searchValue);


            if (searchParam.TippNr == true)
            {
                DataRow[] rwTipNr;
                rwTipNr = dbXML.Tables["Tip"].Select(sSelect);
                foreach (DataRow rwData in rwTipNr)
                {
                    tipID = rwData["TipID"].ToString();

                    DataRow[] rwName;
                    rwName = rwData.GetChildRows("TippText");

                    // The name is the second column of the first text row. A tip without text
                    // throws here, and nothing catches it.
                    tipName = rwName[0].ItemArray[1].ToString();
                    if (!arlTipID.Contains(Convert.ToInt64(tipID)))
                    {
                        os = string.Empty;
                        foundTip = false;
                        for (int i = 1; i < searchParam.BS.MaxBS; i++)
                        {
                            if (Convert.ToBoolean(rwData[searchParam.BS.DBColumnName(i)]) == true)
                            {
                                // os collects the short names of every flagged system, separated
                                // by ", ", for example "XP, Vista". foundTip records whether any
                                // of them is selected.
                                if (os.Length > 0) os += ", ";
                                os += searchParam.BS.ShortDescription(i);
                                if (searchParam.BS.ISSuitable(i)) foundTip = true;
                            }
                        }
                        if (foundTip)
                        {
                            DB_TipList zalleriaTippListe = new DB_TipList(Convert.ToInt64(tipID), tipName, 0);
                            searchResult.Add(
                                new SearchResult(tipID, tipName, os));
                            arlTipID.Add(Convert.ToInt64(tipID));
                        }
                    }
                }
            }

            // With both flags set and input "50%", the filter becomes "Header like '%50[%]%' or
            // Description like '%50[%]%'".
            if (searchParam.Header == true)
                sSelect = string.Format("Header like '%{0}%'", likeValue);

            if (searchParam.Description == true)
                if (searchParam.Header == true)
                    sSelect = string.Format("{0} or Description like '%{1}%'", sSelect, likeValue);
                else
                    sSelect = string.Format("Description like '%{0}%'", likeValue);


            // sSelect still holds the text from the earlier pass, but this pass runs only when one
            // of its own flags has just set sSelect again.
            if ((searchParam.Header == true) || (searchParam.Description == true))
            {
                DataRow[] rwTipptext;
                rwTipptext = dbXML.Tables["Tip_" + mLanguages].Select(sSelect);
                foreach (DataRow rwData in rwTipptext)
                {
                    tipName = rwData["Header"].ToString();

                    DataRow[] rwName;
                    rwName = rwData.GetParentRows("TippText");

                    // The tip ID is the first column of the parent Tip row.
                    tipID = rwName[0].ItemArray[0].ToString();
                    if (!arlTipID.Contains(Convert.ToInt64(tipID)))
                    {
                        os = string.Empty;
                        foundTip = false;
                        for (int i = 1; i < searchParam.BS.MaxBS; i++)
                        {
                            // The system flags come from the parent Tip row, because the text
                            // table has none.
                            if (Convert.ToBoolean(rwData.GetParentRow("TippText")[searchParam.BS.DBColumnName(i)]) == true)
                            {
                                if (os.Length > 0) os += ", ";
                                os += searchParam.BS.ShortDescription(i);
                                if (searchParam.BS.ISSuitable(i)) foundTip = true;
                            }
                        }
                        if (foundTip)
                        {
                            DB_TipList zalleriaTippListe = new DB_TipList(Convert.ToInt64(tipID), tipName, 0);
                            searchResult.Add(
                                new SearchResult(tipID, tipName, os));
                            arlTipID.Add(Convert.ToInt64(tipID));
                        }
                    }
                }
            }

            // Searches by value name, by path, or by both joined with "or", the same way as the
            // text pass.
            if (searchParam.KeyName == true)
                sSelect = string.Format("ValueName like '%{0}%'", likeValue);

            if (searchParam.KeyPfad == true)
                if (searchParam.KeyName == true)
                    sSelect = string.Format("{0} or Pfad like '%{1}%'", sSelect, likeValue);
                else
                    sSelect = string.Format("Pfad like '%{0}%'", likeValue);


            if ((searchParam.KeyName == true) || (searchParam.KeyPfad == true))
            {
                DataRow[] rwRegData;
                rwRegData = dbXML.Tables["TipRegData"].Select(sSelect);
                foreach (DataRow rwData in rwRegData)
                {
                    DataRow[] rwID;
                    rwID = rwData.GetParentRows("TippData");

                    // The tip ID comes from the registry row's parent Tip row, through the
                    // "TippData" relation.
                    tipID = rwID[0].ItemArray[0].ToString();
                    if (!arlTipID.Contains(Convert.ToInt64(tipID)))
                    {
                        os = string.Empty;
                        foundTip = false;
                        for (int i = 1; i < searchParam.BS.MaxBS; i++)
                        {
                            if (Convert.ToBoolean(rwData.GetParentRow("TippData")[searchParam.BS.DBColumnName(i)]) == true)
                            {
                                if (os.Length > 0) os += ", ";
                                os += searchParam.BS.ShortDescription(i);
                                if (searchParam.BS.ISSuitable(i)) foundTip = true;
                            }
                        }
                        if (foundTip)
                        {
                            DataRow[] rwName;
                            rwName = rwID[0].GetChildRows("TippText");

                            // The name is looked up only after a system matches, through the tip's
                            // first text row.
                            tipName = rwName[0].ItemArray[1].ToString();

                            DB_TipList zalleriaTippListe = new DB_TipList(Convert.ToInt64(tipID), tipName, 0);
                            searchResult.Add(
                                new SearchResult(tipID, tipName, os));
                            arlTipID.Add(Convert.ToInt64(tipID));
                        }
                    }
                }
            }
            // Copies the untyped ArrayList into a typed array. It is empty when no pass ran or
            // nothing matched.
            return (SearchResult[])searchResult.ToArray(typeof(SearchResult));
        }


        /// <summary>
        /// Lists only tips that have at least one registry row, keyed by TipID. Exceptions are
        /// swallowed, so the result may be null, or may hold only the tips read before the error.
        /// </summary>
        public Hashtable GetDB_TipList()
        {
            Hashtable zalleriaTipListe = null;
            try
            {
                string sSelect;

                DbCommand dbCommand;
                DbDataAdapter dbAdapter;
                DB_TipList zalleriaTippListe;
                DataSet tipps = new DataSet();

                dbCommand = factory.CreateCommand();
                dbAdapter = factory.CreateDataAdapter();

                //Find the command type
                if (dbTyp == 1)
                {
                    dbCommand = new OleDbCommand();
                    dbAdapter = new OleDbDataAdapter();
                }
                else if (dbTyp == 2)
                {
                    dbCommand = new SqlCeCommand();
                    dbAdapter = new SqlCeDataAdapter();
                }
                dbCommand.Connection = dbConnection;

                //Tipps laden
                sSelect = "Select * from Tip where TipID in (select TipID_fk from TipRegData)";
                //Fill the Dataset from the Tips
                dbCommand.CommandText = sSelect;
                dbAdapter.SelectCommand = dbCommand;
                dbAdapter.Fill(tipps, "Tip");

                sSelect = "Select * from Tip_" + mLanguages + " where TipID_fk in (select TipID_fk from TipRegData)";
                //Fill the Dataset from the Tip-Text
                dbCommand.CommandText = sSelect;
                dbAdapter.SelectCommand = dbCommand;
                dbAdapter.Fill(tipps, "Tip_" + mLanguages);

                //Create Relation to Tip
                DataColumn dbStammCol = tipps.Tables["Tip"].Columns["TipID"];
                DataColumn dbDetailCol = tipps.Tables["Tip_" + mLanguages].Columns["TipID_fk"];
                // The relation object is used directly below, so its name does not need to match
                // any other relation name in this class.
                DataRelation dbRelation = new DataRelation("Tipptexte", dbStammCol, dbDetailCol);
                tipps.Relations.Add(dbRelation);

                //TippListe erstellen
                zalleriaTipListe = new Hashtable();

                foreach (DataRow rwData in tipps.Tables["Tip"].Rows)
                {
                    string tipID = rwData["TipID"].ToString();

                    DataRow[] rwName;
                    rwName = rwData.GetChildRows(dbRelation);

                    // The name is the second column of the first text row. A tip without text
                    // throws here, and the catch block ends the loop early.
                    string tipName = rwName[0].ItemArray[1].ToString();

                    zalleriaTippListe = new DB_TipList(Convert.ToInt64(tipID), tipName, Convert.ToInt16(rwData["Icon"]));
                    zalleriaTipListe.Add(zalleriaTippListe.TipID, zalleriaTippListe);
                }
            }
            catch (Exception)
            {
            }
            return zalleriaTipListe;
        }

        /// <summary>
        /// The filter and sort texts go to DataTable.Select unchanged, so callers must escape
        /// quotes themselves. A missing table or a bad expression shows a message box and returns
        /// null.
        /// </summary>
        public DataRow[] GetDB_DataXML(string tabelle, string sSelect, string order)
        {
            try
            {
                 return dbXML.Tables[tabelle].Select(sSelect, order);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        
        /// <summary>
        /// Runs any SELECT on the open connection and returns all the result tables. The factory
        /// calls happen before the try block, so without an earlier DB_Connect that created a
        /// factory, the call throws instead of returning null.
        /// </summary>
        public DataSet GetDB_Data(string sSelect)
        {
            DataSet dbData=null;

            DbCommand dbCommand = factory.CreateCommand();
            DbDataAdapter dbAdapter = factory.CreateDataAdapter();

            //Find the command type
            if (dbTyp == 1)
            {
                dbCommand = new OleDbCommand();
                dbAdapter = new OleDbDataAdapter();
            }
            else if (dbTyp == 2)
            {
                dbCommand = new SqlCeCommand();
                dbAdapter = new SqlCeDataAdapter();
            }

            try
            {
                DataSet zalleriaTemplate = new DataSet();

                //Fill the Dataset from the Table-Name
                dbCommand.CommandText = sSelect;
                dbCommand.Connection = dbConnection;
                dbAdapter.SelectCommand = dbCommand;
                // With no table name given, Fill names the tables "Table", "Table1" and so on.
                dbAdapter.Fill(zalleriaTemplate);

                return zalleriaTemplate;
            }
            catch (Exception)
            {
            }
            // Reached only after an exception, so it returns null.
            return dbData;
        }
        #endregion Methoden

        #endregion public
    }
}
