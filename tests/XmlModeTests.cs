/*
 * Reads the XML data file in mode 3 through a FenviVo that each test's constructor connects. The
 * tests cover the password check, the tip list, a full tip read (fields, group, versions, texts
 * and registry entries), search by number, text, value name and key path with a version filter,
 * literal matching of quotes and brackets, and filtered, sorted row selection.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using fenviVo;
using Xunit;

namespace fenviVo.Tests
{
    /// <summary>
    /// Reads the sample data file that ships beside fenviVo.dll, encrypted with the empty password.
    /// </summary>
    public class XmlModeTests
    {
        /// <summary>
        /// Indices 1 to 11 cover every version; index 0 has no column.
        /// </summary>
        private static readonly int[] AllVersions = Enumerable.Range(1, 11).ToArray();
        /// <summary>
        /// Positions in BSSysteme's tables: 2 is BS_98 and 6 is BS_XP.
        /// </summary>
        private const int BS_98 = 2, BS_XP = 6;
        private readonly FenviVo fenvi = new FenviVo(3, "");

        public XmlModeTests()
        {
            // In this mode DB_Connect returns null even though IsOpen turns true.
            Assert.Null(fenvi.DB_Connect());
        }

        /// <summary>
        /// The bools follow SetAll's order, and only the listed version indices are selected.
        /// </summary>
        private SearchResult[] Search(string text, bool header, bool description, bool keyName,
                                      bool keyPfad, bool tippNr, params int[] versions)
        {
            SearchParam param = new SearchParam();
            param.SetAll(text, header, description, keyName, keyPfad, tippNr);
            foreach (int i in versions)
                param.BS.ISSuitable(i, true);
            return fenvi.GetDB_SearchResult(param);
        }

        private static string[] Ids(SearchResult[] results)
        {
            return results.Select(r => r.TipID).ToArray();
        }

        [Fact]
        public void ConnectOpensTheFileWithItsPasswordOnly()
        {
            Assert.True(fenvi.IsOpen);
            Assert.Equal("Registry System Wizard", fenvi.DBName);
            // Connecting with any other password throws.
            Assert.ThrowsAny<Exception>(() => new FenviVo(3, "", "falsch").DB_Connect());
        }

        [Fact]
        public void TipListHoldsEveryTipWithHeaderAndIcon()
        {
            Hashtable list = fenvi.GetDB_TipListXML();
            // All four tips are listed, with long keys, so lookups use 20L.
            Assert.Equal(new long[] { 10, 20, 30, 40 }, list.Keys.Cast<long>().OrderBy(k => k));
            DB_TipList tip = (DB_TipList)list[20L];
            Assert.Equal("Konto 'Admin' [Willkommen] ausblenden", tip.Name);
            Assert.Equal(2, tip.Icon);
        }

        [Fact]
        public void GetTipReadsFieldsGroupVersionsTextsAndRegistryEntries()
        {
            DB_Tip tip = fenvi.GetDB_TipXML(10);
            Assert.Equal(10, tip.TipID);
            Assert.Equal(101, tip.ContextNumber);
            Assert.True(tip.ValueTypCheck);
            Assert.Equal(1, tip.Icon);
            Assert.Equal("Explorer", tip.GroupName);
            Assert.Equal(new[] { "XP", "Vista", "7", "8" },
                         AllVersions.Where(i => tip.Systeme.ISSuitable(i)).Select(i => tip.Systeme.ShortDescription(i)));
            Assert.Equal("Dateiendungen anzeigen", tip.Header);
            Assert.StartsWith("Zeigt im Explorer", tip.Description);
            Assert.Equal("ab Windows XP", tip.DescriptionVersion);

            Assert.Equal(new[] { "HKCU", "HKLM", "HKCU" }, tip.TipData.Select(d => d.RootKey));
            // Registry row 102 yields two entries (HKLM and HKCU) that share its ID.
            Assert.Equal(new long[] { 101, 102, 102 }, tip.TipData.Select(d => d.TipRegData_ID));
            DB_TipData policy = tip.TipData[1];
            Assert.Equal("NoFolderOptions", policy.ValueName);
            Assert.Equal("0", policy.DefaultValue);
            Assert.True(policy.PolicyKey);
            Assert.Equal("Ordneroptionen sperren", policy.Show_Entry);
            Assert.Equal("Ordneroptionen", policy.Show_ValueName);

            // Tip 20's value name is filled in with the current user's name when the tip is read.
            Assert.Equal(Environment.UserName, fenvi.GetDB_TipXML(20).TipData.Single().ValueName);
            Assert.Equal("System", fenvi.GetDB_TipXML(20).GroupName);

            // An unknown number gives an empty tip: TipID 0, a null Header and no entries.
            DB_Tip unknown = fenvi.GetDB_TipXML(99);
            Assert.Equal(0, unknown.TipID);
            Assert.Null(unknown.Header);
            Assert.Empty(unknown.TipData);
        }

        [Fact]
        public void SearchFindsByNumberTextValueNameAndKeyPath()
        {
            SearchResult number = Search("20", false, false, false, false, true, AllVersions).Single();
            Assert.Equal("Konto 'Admin' [Willkommen] ausblenden", number.Header);
            // TipBS joins the short names of the tip's versions.
            Assert.Equal("NT, 2000, XP, 2003", number.TipBS);

            Assert.Equal(new[] { "10", "40" }, Ids(Search("text", true, true, false, false, false, AllVersions)));
            Assert.Equal(new[] { "10" }, Ids(Search("HideFileExt", false, false, true, false, false, AllVersions)));
            Assert.Equal(new[] { "20" }, Ids(Search("Winlogon", false, false, false, true, false, AllVersions)));
        }

        [Fact]
        public void SearchListsATipOnceAndOnlyForTheSelectedVersions()
        {
            // Tip 10 matches "Explorer" in several fields but is listed once.
            Assert.Equal(new[] { "10" }, Ids(Search("Explorer", true, true, true, true, false, AllVersions)));

            // Tip 30 runs on 95, 98 and ME, so an XP-only filter drops it and a 98 filter finds
            // it.
            Assert.Empty(Search("Autostart", true, true, false, false, false, BS_XP));
            SearchResult found = Search("Autostart", true, true, false, false, false, BS_98).Single();
            Assert.Equal("30", found.TipID);
            Assert.Equal("95, 98, ME", found.TipBS);
        }

        [Fact]
        public void SearchMatchesQuotesAndBracketsLiterally()
        {
            // Quotes and brackets in the search text are matched as plain characters.
            Assert.Equal(new[] { "20" }, Ids(Search("'Admin' [Willkommen]", true, false, false, false, false, AllVersions)));
        }

        [Fact]
        public void GetDataReturnsRowsByFilterInTheOrderAsked()
        {
            // The filter and the sort use DataTable.Select syntax; DESC returns row 102 before row
            // 101.
            DataRow[] rows = fenvi.GetDB_DataXML("TipRegData", "TipID_fk = '10'", "TipRegData_ID DESC");
            Assert.Equal(new[] { "102", "101" }, rows.Select(r => r["TipRegData_ID"].ToString()));
        }
    }
}
