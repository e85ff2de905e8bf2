/*
 * Defines in-memory data holders for tips and their registry data; none of the classes reads a
 * database or the registry, they only store what callers assign. One tip-list shape pairs a flat
 * list of registry entries with a BSSysteme instance, and the other splits admin entries into user
 * and machine lists whose items sort by group name. The detailed model nests DB_Tip, DB_TipData,
 * DB_TipStatus, DB_KeyList and DB_ValueList. A changed key name, value name, value data or delete
 * flag marks the item as changed and raises an event that the parent subscribed to when the child
 * was added, so a change deep in a key tree reaches the owning DB_TipStatus. The remaining classes
 * carry registry-cleaner entries, a group tree, and search parameters and results.
 */
using System;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using zalleriaTools;
using System.Security.Principal;

namespace fenviVo
{
    // Struktur für TipList
    // Besteht aus TipID (Datenbank ID), Name (Titel, Überschrift) und einer IconNumber zur Anzeige
    // eines Icons in der TreeView
    public class DB_TipList
    {
        private long mtipID;
        private string mname;
        private int micon;
        /// <summary>
        /// Stores the three values exactly as given, with no validation, so a null name or any icon
        /// number is accepted.
        /// </summary>
        public DB_TipList(long tipID, string name, int icon)
        {
            mtipID = tipID;
            mname = name;
            micon = icon;
        }
        public long TipID
        {
            get { return mtipID; }
            set { mtipID = value; }
        }
        public string Name
        {
            get { return mname; }
            set { mname = value; }
        }
        public int Icon
        {
            get { return micon; }
            set { micon = value; }
        } 
    }

    #region Tip_ListREG

    /// <summary>
    /// Variable
    /// </summary>
    public class Tip_ListREG
    {
        /// <summary>
        /// Created in the constructor and never replaced, because TipListData has only a getter;
        /// callers can still add to or clear the list through that reference.
        /// </summary>
        private List<TipList_DataREG> tiplistdata;
        private BSSysteme systeme;
        private long tipID;
        private String header;
        private String description;

        #region Konstruktor
        /// <summary>
        /// Both members start non-null, so TipListData and Systeme can be used at once; Systeme can
        /// later be set to null through its setter.
        /// </summary>
        public Tip_ListREG()
        {
            this.tiplistdata = new List<TipList_DataREG>();
            this.systeme = new BSSysteme();
        }
        #endregion

        #region Handle Liste

        public List<TipList_DataREG> TipListData
        {
            get { return tiplistdata; }
        }

        /// <summary>
        /// Appends without checking for duplicates or null, so the list keeps insertion order and
        /// may hold the same entry twice.
        /// </summary>
        public void addTipListData(TipList_DataREG tiplistdata)
        {
            this.tiplistdata.Add(tiplistdata);
        }

        #endregion

        #region Handle Daten

        public BSSysteme Systeme
        {
            get { return systeme; }
            set { systeme = value; }
        }

        public long TipID
        {
            get { return tipID; }
            set { tipID = value; }
        }

        public String Header
        {

            get { return header; }
            set { header = value; }
        }

        public String Description
        {

            get { return description; }
            set { description = value; }
        }

        #endregion
    }

    /// <summary>
    /// Klasse TipList_DataREG
    /// </summary>
    public class TipList_DataREG
    {
        /// <summary>
        /// Plain storage with no logic; RootKey, Pfad and RegPath are independent strings and
        /// nothing here combines them or checks that they agree.
        /// </summary>
        private String rootkey;
        private String pfad;
        private String regPath;
        private String valueName;
        private int valueTyp;
        private String newValue;
        private bool keyExist;

        #region Properties

        public String RootKey
        {
            get { return rootkey; }
            set { rootkey = value; }
        }

        public String Pfad
        {
            get { return pfad; }
            set { pfad = value; }
        }
        public String RegPath
        {
            get { return regPath; }
            set { regPath = value; }
        }   
        public String ValueName
        {
            get { return valueName; }
            set { valueName = value; }
        }

        public int ValueTyp
        {
            get { return valueTyp; }
            set { valueTyp = value; }
        }

        public String NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }
        public bool KeyExist
        {
            get { return keyExist; }
            set { keyExist = value; }
        }

        #endregion
    }

    #endregion

    #region Tip_ListADM

    /// <summary>
    /// Variable
    /// </summary>
    public class Tip_ListADM
    {
        /// <summary>
        /// Two separate lists, filled independently by callers; an entry placed in both is the same
        /// object in both.
        /// </summary>
        private List<TipList_ADM> tiplistusr;
        private List<TipList_ADM> tiplistmac;
        #region Konstruktor
        /// <summary>
        /// Both lists start empty and non-null, but the setters below can replace either list,
        /// including with null.
        /// </summary>
        public Tip_ListADM()
        {
            this.tiplistusr = new List<TipList_ADM>();
            this.tiplistmac = new List<TipList_ADM>();
        }
        #endregion

        #region Handle Liste

        public List<TipList_ADM> TipListUsr
        {
            get { return tiplistusr; }
            set { tiplistusr = value; }
        }
        public List<TipList_ADM> TipListMac
        {
            get { return tiplistmac; }
            set { tiplistmac = value; }
        }
        #endregion

    }

    /// <summary>
    /// Implements IComparable so that a List&lt;TipList_ADM&gt;.Sort() call without a comparer
    /// orders entries by GroupName alone; entries with equal group names compare as 0 and keep no
    /// guaranteed relative order.
    /// </summary>
    public class TipList_ADM : IComparable
    {
        private List<TipList_DataADM> tiplistdata;
        private BSSysteme.BSOptions systeme;
        private long tipID;
        private String header;
        private String description;
        private String groupName;

        #region Konstruktor
        /// <summary>
        /// The data list and the options object start non-null; the data list cannot be replaced
        /// afterwards because TipListData has no setter.
        /// </summary>
        public TipList_ADM()
        {
            this.tiplistdata = new List<TipList_DataADM>();
            this.systeme = new BSSysteme.BSOptions();
        }
        #endregion

        #region Handle Liste

        public List<TipList_DataADM> TipListData
        {
            get { return tiplistdata; }
        }

        public void addTipListData(TipList_DataADM tiplistdata)
        {
            this.tiplistdata.Add(tiplistdata);
        }

        #endregion

        #region Handle Daten

        public BSSysteme.BSOptions Systeme
        {
            get { return systeme; }
            set { systeme = value; }
        }

        public long TipID
        {
            get { return tipID; }
            set { tipID = value; }
        }

        public String Header
        {

            get { return header; }
            set { header = value; }
        }

        public String Description
        {

            get { return description; }
            set { description = value; }
        }

        public String GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }
        #endregion

        /// <summary>
        /// Ordering rule: null sorts before any instance, another type is rejected, and otherwise
        /// the result is the string comparison of the two group names.
        /// </summary>
        public int CompareTo(Object obj)
        {
            // Das Objekt ins Liste ist null dann gebe 1 zurück,
            // Bedeutet, "das Object ist größer als Null"
            if (obj == null)
            {
                // A positive result places this instance after null, so nulls collect at the front
                // of a sorted list.
                return 1;
            }
            // Ist das Vergleichsobjekt nicht von der selben Klasse? 
            // Oder wird eine Instanz einer anderen Klasse mit dem 
            // Vergleich übergeben?

            if (obj.GetType() != GetType())
            {
                // The check is on the exact runtime type, so an instance of a class derived from
                // TipList_ADM is rejected here as well, even though the cast below would succeed.
                throw new ArgumentException(
                "Ungültiger Vergleich");
            }


            TipList_ADM vergleichswert = (TipList_ADM)obj;
            // Uses the culture-sensitive string.CompareTo. For "Netz" against "Anzeige" the result
            // is positive, so "Anzeige" sorts first. If the other GroupName is null the result is
            // positive; if this GroupName is null the call throws NullReferenceException, so every
            // entry being sorted needs a group name.
            return GroupName.CompareTo(vergleichswert.GroupName);
        }
    }

    /// <summary>
    /// Max, Min and DefaultValue are kept as strings; nothing here parses them or checks that Min
    /// is not above Max.
    /// </summary>
    public class TipList_DataADM
    {
        private String rootkey;
        private String pfad;
        private String valueName;
        private int valueTyp;
        private int inputTyp;
        private String max;
        private String min;
        private String defaultValue;
        private String show_ValueName;
        private String entry;
        private String show_Entry;
        private String versionDescrition;

        #region Properties

        public String RootKey
        {
            get { return rootkey; }
            set { rootkey = value; }
        }

        public String Pfad
        {
            get { return pfad; }
            set { pfad = value; }
        }

        public String ValueName
        {
            get { return valueName; }
            set { valueName = value; }
        }

        public int ValueTyp
        {
            get { return valueTyp; }
            set { valueTyp = value; }
        }
        public int InputTyp
        {
            get { return inputTyp; }
            set { inputTyp = value; }
        }
        public String Max
        {
            get { return max; }
            set { max = value; }
        }
        public String Min
        {
            get { return min; }
            set { min = value; }
        }
        public String DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }
        public String Show_ValueName
        {
            get { return show_ValueName; }
            set { show_ValueName = value; }
        }
        public String Entry
        {
            get { return entry; }
            set { entry = value; }
        }
        public String Show_Entry
        {
            get { return show_Entry; }
            set { show_Entry = value; }
        }
        public String VersionDescrition
        {
            get { return versionDescrition; }
            set { versionDescrition = value; }
        }

        #endregion
    }

    #endregion

    #region DB_Tip

    /// <summary>
    /// The top of the detailed tip model; it owns the list of DB_TipData entries, and each entry
    /// points back to it once added through addTipData.
    /// </summary>
    public class DB_Tip
    {
        private bool isLocked;
        private BSSysteme systeme;
        private long tipID;
        private int contextNumber;
        private bool valueTypCheck;
        private int icon;
        private string version;
        private int reboot;
        private bool adm;
        private bool ini;
        private bool checkVersion;
        private string descriptionVersion;
        private string replaceVersion;
        private bool change;
        private String header;
        private String description;
        private String groupName;
        private bool activeDefaultButton;
        private String activeReplaceString;
        private List<DB_TipData> tipdata;

        #region Konstruktor
        /// <summary>
        /// The data list and the BSSysteme instance are created here and can never be replaced,
        /// because neither property has a setter.
        /// </summary>
        public DB_Tip()
        {
            this.tipdata = new List<DB_TipData>();
            this.systeme = new BSSysteme();
        }
        #endregion

        #region Properties

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        /// <summary>
        /// Read-only, so the instance created in the constructor is the one every caller sees for
        /// the whole life of the tip.
        /// </summary>
        public BSSysteme Systeme
        {
            get { return systeme; }
        }

        public long TipID
        {
            get { return tipID; }
            set { tipID = value; }
        }

        public int ContextNumber
        {
            get { return contextNumber; }
            set { contextNumber = value; }
        }

        public bool ValueTypCheck
        {
            get { return valueTypCheck; }
            set { valueTypCheck = value; }
        }

        public int Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public String Version
        {
            get { return version; }
            set { version = value; }
        }

        public int Reboot
        {
            get { return reboot; }
            set { reboot = value; }
        }

        public bool ADM
        {
            get { return adm; }
            set { adm = value; }
        }

        public bool INI
        {
            get { return ini; }
            set { ini = value; }
        }

        public bool CheckVersion
        {
            get { return checkVersion; }
            set { checkVersion = value; }
        }

        public String DescriptionVersion
        {
            get { return descriptionVersion; }
            set { descriptionVersion = value; }
        }

        public String ReplaceVersion
        {
            get { return replaceVersion; }
            set { replaceVersion = value; }
        }

        public bool Change
        {
            get { return change; }
            set { change = value; }
        }

        public String Header
        {

            get { return header; }
            set { header = value; }
        }

        public String Description
        {

            get { return description; }
            set { description = value; }
        }

        public String GroupName
        {
            get { return groupName;  }
            set { groupName = value; }
        }

        public bool ActiveDefaultButton
        {
            get { return activeDefaultButton; }
            set { activeDefaultButton = value; }
        }

        public String ActiveReplaceString
        {
            get { return activeReplaceString; }
            set { activeReplaceString = value; }
        }

        #endregion

        #region Handle Liste

        public List<DB_TipData> TipData
        {
            get { return tipdata; }
        }

        /// <summary>
        /// Use this method, not TipData.Add, so that the back-reference is set; an entry added
        /// directly to the list keeps a null or stale Tip.
        /// </summary>
        public void addTipData(DB_TipData tipdata)
        {
            // The back-reference is overwritten, so adding one DB_TipData to a second tip leaves
            // it in both lists but pointing only at the second tip.
            tipdata.Tip = this;
            this.tipdata.Add(tipdata);
        }

        #endregion
    }

    /// <summary>
    /// One registry entry of a tip, with a status per integer key held in TipStatus; the int key is
    /// whatever the caller passes to addTipStatus.
    /// </summary>
    public class DB_TipData
    {
        private Dictionary<int, DB_TipStatus> tipStatus;
        private DB_Tip tip;
        private long tipRegData_ID;
        private String rootkey;
        private bool macAndUser;
        private String pfad;
        private String valueName;
        private int valueTyp;
        private int inputTyp;
        private String max;
        private String min;
        private String entry;
        private String defaultValue;
        private Boolean policyKey;
        private String show_Entry;
        private String show_ValueName;

        #region Konstruktor
        /// <summary>
        /// Only the status dictionary is created; every string field starts null and every number
        /// starts at 0 until assigned.
        /// </summary>
        public DB_TipData()
        {
            this.tipStatus = new Dictionary<int, DB_TipStatus>();
        }
        #endregion

        /// <summary>
        /// The setter can swap in a whole dictionary, which bypasses the replace logic of
        /// addTipStatus.
        /// </summary>
        public Dictionary<int, DB_TipStatus> TipStatus
        {
            get { return tipStatus; }
            set { tipStatus = value; }
        }

        /// <summary>
        /// Insert-or-replace: removing first means a second call with the same key overwrites the
        /// entry instead of letting Dictionary.Add throw.
        /// </summary>
        public void addTipStatus (int tkey, DB_TipStatus tipStatus)
        {
            // Remove returns false when the key is absent, so a first insert goes through without
            // error.
            TipStatus.Remove(tkey);
            this.tipStatus.Add(tkey, tipStatus);
        }

        #region Properties

        public DB_Tip Tip
        {
            get { return tip; }
            set { tip = value; }
        }

        public long TipRegData_ID
        {
            get { return tipRegData_ID; }
            set { tipRegData_ID = value; }
        }

        public String RootKey
        {
            get { return rootkey; }
            set { rootkey = value; }
        }

        public bool MacAndUser
        {
            get { return macAndUser; }
            set { macAndUser = value; }
        }

        public String Pfad
        {
            get { return pfad; }
            set { pfad = value; }
        }

        public String ValueName
        {
            get { return valueName; }
            set { valueName = value; }
        }

        public int ValueTyp
        {
            get { return valueTyp; }
            set { valueTyp = value; }
        }

        public int InputTyp
        {
            get { return inputTyp; }
            set { inputTyp = value; }
        }

        public String Max
        {
            get { return max; }
            set { max = value; }
        }

        public String Min
        {
            get { return min; }
            set { min = value; }
        }

        public String Entry
        {
            get { return entry; }
            set { entry = value; }
        }

        public String DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public Boolean PolicyKey
        {
            get { return policyKey; }
            set { policyKey = value; }
        }

        public String Show_Entry
        {
            get { return show_Entry; }
            set { show_Entry = value; }
        }

        public String Show_ValueName
        {
            get { return show_ValueName; }
            set { show_ValueName = value; }
        }

        #endregion
    }

    /// <summary>
    /// Status of one registry location: it holds the key and value trees below it, and its IsChange
    /// flag becomes true when any attached key or value reports a change.
    /// </summary>
    public class DB_TipStatus
    {
        private Dictionary<String, DB_KeyList> keyList;
        private Dictionary<String, DB_ValueList> valueList;
        private String oldValue;
        private String newValue;
        private String pfad;
        private String regPath;
        private String regFullPath;
        private long datenTyp;
        private bool keyExist;
        private bool keyRights;
        private bool isActive;
        private bool isChange;
        /// <summary>
        /// Key used in the value dictionary for a value whose name is empty, stored upper-cased so
        /// that lookups match the upper-cased names of other values.
        /// </summary>
        private String IDS_DEFAULTVALUENAME = "(STANDARD)";

        public DB_TipStatus()
        {
            this.keyList = new Dictionary<string, DB_KeyList>();
            this.valueList = new Dictionary<string, DB_ValueList>();
        }

        #region Handle Liste

        public Dictionary<String, DB_KeyList> KeyList
        {
            get { return keyList; }
        }

        /// <summary>
        /// Keys are upper-cased, so names that differ only in case land on the same slot and the
        /// second Add throws ArgumentException. A null KeyName throws before anything is added.
        /// </summary>
        public void addKeyList(DB_KeyList keyList)
        {
            this.keyList.Add(keyList.KeyName.ToUpper(), keyList);
            // Subscribed after the Add, so if the Add throws, no handler is left behind. Changes
            // raised by the key or forwarded from its children set this status's flag.
            keyList.KeyListChange += new EventHandler(keyList_KeyListChange);
        }

        /// <summary>
        /// Sets the flag and never clears it; only the IsChange setter can reset it, so after
        /// changes are handled a caller has to set it back to false.
        /// </summary>
        private void keyList_KeyListChange(object sender, EventArgs e)
        {
            this.isChange = true;
        }

        public Dictionary<String, DB_ValueList> ValueList
        {
            get { return valueList; }
        }

        /// <summary>
        /// Puts a value into the dictionary under its upper-cased name, or under the default-name
        /// key when the name is empty.
        /// </summary>
        public void addValueList(DB_ValueList valueList)
        {
            string key = "";
            // Reads Length, so a null ValueName throws NullReferenceException; only the empty
            // string takes the default-name branch.
            if (valueList.ValueName.Length == 0)
            {
                key = IDS_DEFAULTVALUENAME.ToUpper();
            }
            else
            {
                key = valueList.ValueName.ToUpper();
            }
            // An empty name and a value literally named "(Standard)" in any casing both map to
            // "(STANDARD)", so adding both throws ArgumentException on the second.
            this.valueList.Add(key, valueList);
            valueList.ValueListChange += new EventHandler(valueList_ValueListChange);
        }

        private void valueList_ValueListChange(object sender, EventArgs e)
        {
            this.isChange = true;
        }
        #endregion

        #region Properties

        public String OldValue
        {
            get { return oldValue; }
            set { oldValue = value; }
        }

        public String NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }

        public String Pfad
        {
            get { return pfad; }
            set { pfad = value; }
        }

        public String RegPath
        {
            get { return regPath; }
            set { regPath = value; }
        }

        public String RegFullPath
        {
            get { return regFullPath; }
            set { regFullPath = value; }
        }

        public long DatenTyp
        {
            get { return datenTyp; }
            set { datenTyp = value; }
        }

        public bool KeyExist
        {
            get { return keyExist; }
            set { keyExist = value; }
        }

        public bool KeyRights
        {
            get { return keyRights; }
            set { keyRights = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// The only way to clear the flag that the change handlers set.
        /// </summary>
        public bool IsChange
        {
            get { return isChange; }
            set { isChange = value; }
        }
        #endregion
    }

    /// <summary>
    /// A registry key node that can contain sub-keys and values. Each node forwards its children's
    /// change events through its own KeyListChange, so a change travels up the chain to the
    /// DB_TipStatus the top key was added to.
    /// </summary>
    public class DB_KeyList
    {
        private Dictionary<String, DB_KeyList> keyList;
        private Dictionary<String, DB_ValueList> valueList;
        private String keyName;
        private String keyNameOld;
        private bool keyError;
        private bool isChange;
        private bool isDelete;
        private bool keyExist;
        /// <summary>
        /// Same default-name key as in DB_TipStatus, so value dictionaries at every level use
        /// matching keys for the unnamed value.
        /// </summary>
        private String IDS_DEFAULTVALUENAME = "(STANDARD)";
        // EventDelegate
        public event EventHandler KeyListChange;
        /// <summary>
        /// keyExist starts true, unlike the other flags, so a new node is treated as existing until
        /// a caller says otherwise.
        /// </summary>
        public DB_KeyList()
        {
            this.keyList = new Dictionary<string, DB_KeyList>();
            this.valueList = new Dictionary<string, DB_ValueList>();
            this.keyExist = true;
        }

        #region Handle Liste

        public Dictionary<String, DB_KeyList> KeyList
        {
            get { return keyList; }
        }

        /// <summary>
        /// Adds a sub-key under its upper-cased name; as in DB_TipStatus, two names differing only
        /// in case make the second Add throw, and a null name throws.
        /// </summary>
        public void addKeyList(DB_KeyList keyList)
        {
            this.keyList.Add(keyList.KeyName.ToUpper(), keyList);
            // The child's event is routed to this node's forwarding handler, which re-raises it on
            // this node's own event; that relay is what links each level to the one above.
            keyList.KeyListChange += new EventHandler(valueList_ValueListChange);
            // Feststellen ob Keylist sich geändert hat
            if (KeyListChange != null && keyList.IsChange)
            {
                // A child that was already flagged as changed before being attached is reported at
                // once, because its earlier change was raised with no listener present. This is
                // only reported if this node already has a listener itself, so nodes should be
                // attached top-down.
                KeyListChange(true, null);
            }
            
        }

        public Dictionary<String, DB_ValueList> ValueList
        {
            get { return valueList; }
        }

        /// <summary>
        /// Same keying as DB_TipStatus.addValueList: the name is upper-cased, an empty name becomes
        /// the default key, a null name throws, and a case-insensitive duplicate makes Add throw.
        /// </summary>
        public void addValueList(DB_ValueList valueList)
        {
            string key = "";
            if (valueList.ValueName.Length == 0)
            {
                key = IDS_DEFAULTVALUENAME.ToUpper();
            }
            else
            {
                key = valueList.ValueName.ToUpper();
            }
            this.valueList.Add(key, valueList);
            valueList.ValueListChange += new EventHandler(valueList_ValueListChange);
        }
        /// <summary>
        /// EventHandler an Wizard1 wenn sich KeyName oder Pfad geändert hat
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void valueList_ValueListChange(object sender, EventArgs e)
        {
            // Passes on the original sender and arguments; nothing happens if no parent has
            // subscribed yet.
            if (KeyListChange != null)
            {
                KeyListChange(sender, e);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The first assignment records the name in keyNameOld, so later edits can be compared
        /// against the name the node was loaded with.
        /// </summary>
        public String KeyName
        {
            get { return keyName; }
            set 
            { 
                keyName = value;
                // Only runs while keyNameOld is still null, so it captures the first value given;
                // setting KeyNameOld directly changes the baseline used below.
                if (keyNameOld == null)
                {
                    keyNameOld = keyName;
                }
                // Both the flag and the event depend on a listener being attached. Example: first
                // set "Run" (baseline "Run", nothing raised), then "RunOnce" (flag set, event
                // raised), then "Run" again: nothing is raised, and the flag stays true.
                if (KeyListChange != null && keyNameOld != keyName)
                {
                    isChange = true;
                    KeyListChange(true, null);
                }

            }
        }

        /// <summary>
        /// Alter Schlüsselname wird benötigt wenn der Schlüssel neu erstellt werden soll.
        /// Dann kann noch der alte Wert auch physikalisch gelöscht werden.
        /// </summary>
        public String KeyNameOld
        {
            get { return keyNameOld; }
            set { keyNameOld = value; }
        }

        public bool KeyError
        {
            get { return keyError; }
            set { keyError = value; }
        }

        public bool IsChange
        {
            get { return isChange; }
            set { isChange = value; }
        }

        /// <summary>
        /// Setting the flag counts as a change whatever the value, so even IsDelete = false marks
        /// the node changed and raises the event.
        /// </summary>
        public bool IsDelete
        {
            get { return isDelete; }
            set 
            { 
                // Unlike KeyName, the flag is set here even when no listener is attached.
                isDelete = value;
                this.isChange = true;
                if (KeyListChange != null)
                {
                    KeyListChange(true, null);
                }
            }
        }

        public bool KeyExist
        {
            get { return keyExist; }
            set { keyExist = value; }
        }
        #endregion
    }

    /// <summary>
    /// A single registry value. Its name and data each keep the first assigned value as a baseline
    /// and report a change when a later assignment differs from that baseline.
    /// </summary>
    public class DB_ValueList
    {
        private String valueName;
        private String valueNameOld;
        private long datenTyp;
        private String valueData;
        private String valueDataOld;
        private bool isChange;
        private bool isDelete;
        private bool keyExist;

        // EventDelegate
        public event EventHandler ValueListChange;

        /// <summary>
        /// keyExist starts true, so a new value is treated as existing until a caller says
        /// otherwise.
        /// </summary>
        public DB_ValueList()
        {
            this.keyExist = true;
        }

        /// <summary>
        /// Same pattern as DB_KeyList.KeyName: the first assignment becomes the baseline, and only
        /// a different value with a listener attached sets the flag and raises the event.
        /// </summary>
        public String ValueName
        {
            get { return valueName; }
            set { valueName = value;
                // Den alten Wert beim ersten mal sichern
                if (valueNameOld == null)
                {
                    valueNameOld = valueName;
                }
                // EventDelegate
                // Feststellen ob was geändert wurde wenn ja dann auslösen
                if (ValueListChange != null && valueNameOld != valueName)
                {
                    isChange = true;
                    ValueListChange(true, null);
                }
            }
        }

        /// <summary>
        /// Alter ValueName wird benötigt wenn der ValueName geändert wird, um dann den
        /// die protokolierte Änderung auch physikalisch ändern zu können
        /// </summary>
        public String ValueNameOld
        {
            get { return valueNameOld;  }
            set { valueNameOld = value; }
        }

        public long DatenTyp
        {
            get { return datenTyp; }
            set { datenTyp = value; }
        }

        /// <summary>
        /// A first assignment of null leaves the baseline empty, so the next non-null assignment
        /// becomes the baseline and raises no event. Comparison is ordinal string equality, so "1"
        /// and "01" count as different data.
        /// </summary>
        public String ValueData
        {
            get { return valueData; }
            set { valueData = value;
                // Den alten Wert beim ersten mal sichern
                if (valueDataOld == null)
                {
                    valueDataOld = valueData;
                }
                // EventDelegate
                // Feststellen ob was geändert wurde wenn ja dann auslösen
                if (ValueListChange != null && valueDataOld != valueData)
                {
                    isChange = true;
                    ValueListChange(true, null);
                }
            
            }
        }
        /// <summary>
        /// Alter ValueData wird benötigt wenn Value_Data gelöscht oder geändert werden muss dann
        /// kann man damit auch dann den alten Wert physikalisch überschreiben, löschen usw.
        /// </summary>
        public String ValueDataOld
        {
            get { return valueDataOld; }
            set { valueDataOld = value; }
        }

        public bool IsChange
        {
            get { return isChange; }
            set { isChange = value; }
        }

        /// <summary>
        /// As in DB_KeyList, any assignment marks the value changed and raises the event when a
        /// listener exists; the flag is set even without one.
        /// </summary>
        public bool IsDelete
        {
            get { return isDelete; }
            set {
                isDelete = value;
                this.isChange = true;
                if (ValueListChange != null)
                {
                    ValueListChange(true, null);
                }
            }
        }

        public bool KeyExist
        {
            get { return keyExist; }
            set { keyExist = value; }
        }
    }

    #endregion

    #region DB_RegCleamer

    /// <summary>
    /// Holds registry-cleaner entries indexed by a caller-chosen integer.
    /// </summary>
    public class DB_RegCleamer
    {
        private Dictionary<int, REGC_KeyList> keyList;

        public DB_RegCleamer()
        {
            this.keyList = new Dictionary<int, REGC_KeyList>();
        }
        #region Handle Liste

        public Dictionary<int, REGC_KeyList> KeyList
        {
            get { return keyList; }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the number is already used, so each entry
        /// needs a distinct number.
        /// </summary>
        public void addKeyList(int nummer, REGC_KeyList keyList)
        {
            this.keyList.Add(nummer, keyList);
        }

        #endregion
    }
    #endregion

    #region Groups
    /// <summary>
    /// Node of a group tree: each node carries a name and a list of child nodes of the same type.
    /// </summary>
    public class Groups
    {
        private String group;
        #region Handle Liste

        /// <summary>
        /// Starts as an empty list, so a leaf has zero children rather than null until the setter
        /// replaces it.
        /// </summary>
        private IList<Groups> children = new List<Groups>();

        public Groups(String group)
        {
            this.group = group;
        }

        public String Group
        {
            get { return group; }
            set { group = value; }
        }

        public IList<Groups> Children
        {
            get { return children; }
            set { children = value; }
        }
        #endregion
    }
    #endregion

    #region REGC_KeyList
    /// <summary>
    /// One registry-cleaner entry: a path with texts for display and errors, plus the removal
    /// actions under it.
    /// </summary>
    public class REGC_KeyList
    {
        private IList<REGC_RemoveKey> removeKey = new List<REGC_RemoveKey>();
        private String group;
        private String path;
        private String infoText;
        private String errorText;
        private String errorTextLong;

        #region Handle Liste

        public IList<REGC_RemoveKey> RemoveKey
        {
            get { return removeKey; }
            set { removeKey = value; }
        }
        #endregion

        #region Properties

        public String Group
        {
            get { return group; }
            set { group = value; }
        }

        public String Path
        {
            get { return path; }
            set { path = value; }
        }

        public String InfoText
        {
            get { return infoText; }
            set { infoText = value; }
        }

        public String ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        public string ErrorTextLong
        {
            get { return errorTextLong; }
            set { errorTextLong = value; }
        }

        #endregion
    }

    /// <summary>
    /// One removal action, holding a reference to an already opened RegistryKey root together with
    /// the path and value details below it. Nothing in this class opens or disposes that key, so
    /// the caller that opened it remains responsible for closing it.
    /// </summary>
    public class REGC_RemoveKey
    {
        private RegistryKey rootRegistryKey;
        private String path;
        private String valueName;
        private String valueData;
        private long valueTyp;
        private bool delTree;
        /// <summary>
        /// Starts as an empty string, whereas the other string fields start as null.
        /// </summary>
        private String aktion = String.Empty;

        #region Properties

        public RegistryKey RootRegistryKey
        {
            get { return rootRegistryKey; }
            set { rootRegistryKey = value; }
        }

        public String Path
        {
            get { return path; }
            set { path = value; }
        }

        public String ValueName
        {
            get { return valueName; }
            set { valueName = value; }
        }

        public String ValueData
        {
            get { return valueData; }
            set { valueData = value; }
        }

        public long ValueTyp
        {
            get { return valueTyp; }
            set { valueTyp = value; }
        }

        public bool DelTree
        {
            get { return delTree; }
            set { delTree = value; }
        }

        public String Aktion
        {
            get { return aktion; }
            set { aktion = value; }
        }
        #endregion
    }

    #endregion

    #region SearchParam

    /// <summary>
    /// Search options: a search string and flags for which fields to search, plus a BSSysteme
    /// instance created in the constructor.
    /// </summary>
    public class SearchParam
    {
        private String searchString;
        private bool bHeader;
        private bool bKeyName;
        private bool bDescription;
        private bool bKeyPfad;
        private bool bTippNr;
        private BSSysteme bs;

        public SearchParam()
        {
            this.bs = new BSSysteme();
        }
        /// <summary>
        /// The parameter order is header, description, key name, key path, tip number, which
        /// differs from the order of the fields, so callers must pass the flags in the order of
        /// this signature.
        /// </summary>
        public void SetAll(String searchString, bool bHeader, bool bDescription, bool bKeyName, bool bKeyPfad, bool bTippNr)
        {
            this.searchString = searchString;
            this.bHeader = bHeader;
            this.bDescription = bDescription;
            this.bKeyName = bKeyName;
            this.bKeyPfad = bKeyPfad;
            this.bTippNr = bTippNr;
        }

        public String SearchString
        {
            get { return searchString; }
            set { searchString = value; }
        }

        public bool Header
        {
            get { return bHeader; }
            set { bHeader = value; }
        }

        public bool Description
        {
            get { return bDescription; }
            set { bDescription = value; }
        }

        public bool KeyName
        {
            get { return bKeyName; }
            set { bKeyName = value; }
        }

        public bool KeyPfad
        {
            get { return bKeyPfad; }
            set { bKeyPfad = value; }
        }

        public bool TippNr
        {
            get { return bTippNr; }
            set { bTippNr = value; }
        }

        public BSSysteme BS
        {
            get { return bs; }
            set { bs = value; }
        }
    }
    #endregion

    #region SearchResult

    /// <summary>
    /// One search hit. The tip ID is kept as a string here, while the other tip classes in this
    /// file store it as a long.
    /// </summary>
    public class SearchResult
    {
        private String header;
        private String tipID;
        private String tipBS;

        public SearchResult()
        {
        }

        /// <summary>
        /// The ID comes first and the header second, which is the reverse of the field order;
        /// swapping the arguments compiles without error because both are strings.
        /// </summary>
        public SearchResult(String tipID, String header, String tipBS)
        {
            this.header = header;
            this.tipID = tipID;
            this.tipBS = tipBS;
        }
        public String Header
        {
            get { return header; }
            set { header = value; }
        }

        public String TipID
        {
            get { return tipID; }
            set { tipID = value; }
        }

        public String TipBS
        {
            get { return tipBS; }
            set { tipBS = value; }
        }
    }

    #endregion
}
