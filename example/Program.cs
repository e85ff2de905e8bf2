/*
 * Takes a tip number and a search text from the command line, connects in mode 3, prints every tip
 * sorted by number, prints the requested tip with its group, versions and registry entries, then
 * searches headers and descriptions across all versions. The connection must be made before any of
 * the reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using fenviVo;
using zalleriaTools;

namespace fenviVo.Example
{
    /// <summary>
    /// Opens the sample data file in XML mode and prints the tip list, one tip and the results of
    /// a search in headers and descriptions.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int tipID;
            if (args.Length < 2 || !int.TryParse(args[0], out tipID))
            {
                Console.WriteLine("Usage: example <tip number> <search text>");
                // A missing argument or a first argument that is not a number exits with code 1,
                // before anything is read.
                return 1;
            }

            FenviVo fenvi = new FenviVo(3, "");
            fenvi.DB_Connect();

            Console.WriteLine("Tips in {0}:", fenvi.DBName);
            // The tip list is a Hashtable, which has no order, so the values are cast and sorted
            // by TipID.
            foreach (DB_TipList item in fenvi.GetDB_TipListXML().Values.Cast<DB_TipList>().OrderBy(t => t.TipID))
                Console.WriteLine("  {0,4}  {1}", item.TipID, item.Name);

            Console.WriteLine();
            DB_Tip tip = fenvi.GetDB_TipXML(tipID);
            // An unknown number gives an empty DB_Tip whose TipID is 0, not null, so 0 marks "not
            // found".
            if (tip.TipID == 0)
            {
                Console.WriteLine("Tip {0}: not found", tipID);
            }
            else
            {
                Console.WriteLine("Tip {0}: {1}", tip.TipID, tip.Header);
                Console.WriteLine("  Group:   {0}", tip.GroupName);
                Console.WriteLine("  Windows: {0}", Versions(tip.Systeme));
                foreach (DB_TipData data in tip.TipData)
                    Console.WriteLine("  {0}\\{1}  {2}  (default {3})", data.RootKey, data.Pfad, data.ValueName, data.DefaultValue);
            }

            SearchParam search = new SearchParam();
            search.SetAll(args[1], true, true, false, false, false);
            // A new BSSysteme has no flag set, and results are limited to the selected versions,
            // so every version is turned on; index 0 has no column, so the loop starts at 1.
            for (int i = 1; i < search.BS.MaxBS; i++)
                search.BS.ISSuitable(i, true);
            SearchResult[] results = fenvi.GetDB_SearchResult(search);

            Console.WriteLine();
            Console.WriteLine("Search for \"{0}\" in headers and descriptions: {1} found", args[1], results.Length);
            foreach (SearchResult result in results)
                Console.WriteLine("  {0,4}  {1}  (Windows {2})", result.TipID, result.Header, result.TipBS);
            return 0;
        }

        /// <summary>
        /// Joins the short names of the flagged versions, e.g. flags for XP, Vista, 7 and 8 give
        /// "XP, Vista, 7, 8"; no flags give an empty string.
        /// </summary>
        private static string Versions(BSSysteme systeme)
        {
            List<string> names = new List<string>();
            for (int i = 1; i < systeme.MaxBS; i++)
                if (systeme.ISSuitable(i))
                    names.Add(systeme.ShortDescription(i));
            return string.Join(", ", names);
        }
    }
}
