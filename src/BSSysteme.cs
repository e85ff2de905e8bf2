using System;

namespace zalleriaTools
{
    /// <summary>
    /// One "suitable" flag per Windows version; a new instance has none set. Index 0 stands for no
    /// version and has no column, so loops over the versions start at 1.
    /// </summary>
    public class BSSysteme
    {
        // Spalten der Tabelle Tip in der Reihenfolge von CREATE TABLE Tip
        private static String[] dbColumnName = { String.Empty, "BS_95", "BS_98", "BS_ME", "BS_NT",
            "BS_2000", "BS_XP", "BS_2003", "BS_Vista", "BS_2008", "BS_7", "BS_8" };
        // Kurzname für die Suchergebnisse
        private static String[] shortDescription = { String.Empty, "95", "98", "ME", "NT",
            "2000", "XP", "2003", "Vista", "2008", "7", "8" };
        private bool[] suitable;

        #region Konstruktor
        public BSSysteme()
        {
            this.suitable = new bool[dbColumnName.Length];
        }
        #endregion

        #region Properties

        public int MaxBS
        {
            get { return dbColumnName.Length; }
        }

        public bool ISSuitable(int i)
        {
            return suitable[i];
        }

        public void ISSuitable(int i, bool value)
        {
            suitable[i] = value;
        }

        public String DBColumnName(int i)
        {
            return dbColumnName[i];
        }

        public String ShortDescription(int i)
        {
            return shortDescription[i];
        }

        #endregion

        public class BSOptions
        {
        }
    }
}
