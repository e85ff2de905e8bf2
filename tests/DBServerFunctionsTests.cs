/*
 * Checks the in-memory tip classes without a database: change tracking that runs from a value or
 * key up to its DB_TipStatus, lists keyed by the upper-cased first name, the "(STANDARD)" key for
 * unnamed values, ordering of TipList_ADM by group, replacement in addTipStatus, and the back link
 * set by addTipData.
 */
using System.Collections.Generic;
using fenviVo;
using Xunit;

namespace fenviVo.Tests
{
    public class DBServerFunctionsTests
    {
        [Fact]
        public void ValueChangeReachesTheStatusDirectlyAndThroughItsKeys()
        {
            DB_TipStatus valueStatus = new DB_TipStatus();
            DB_ValueList value = new DB_ValueList();
            value.ValueName = "Start";
            value.ValueData = "1";
            valueStatus.addValueList(value);
            // Assigning the value it already holds does not count as a change.
            value.ValueData = "1";
            Assert.False(valueStatus.IsChange);
            value.ValueData = "0";
            Assert.True(valueStatus.IsChange);
            // The old value is the one held before the first real change.
            Assert.Equal("1", value.ValueDataOld);

            DB_TipStatus keyStatus = new DB_TipStatus();
            DB_KeyList key = new DB_KeyList();
            key.KeyName = "Explorer";
            DB_KeyList child = new DB_KeyList();
            child.KeyName = "Advanced";
            DB_ValueList childValue = new DB_ValueList();
            childValue.ValueName = "Hidden";
            child.addValueList(childValue);
            key.addKeyList(child);
            keyStatus.addKeyList(key);
            // The renamed value sits two levels below the status (status, key, child key, value),
            // yet the status still reports the change.
            childValue.ValueName = "ShowHidden";
            Assert.True(keyStatus.IsChange);
            Assert.Equal("Hidden", childValue.ValueNameOld);
            // The child's list keeps the value under its old upper-cased name, so renaming does
            // not move the dictionary entry.
            Assert.Same(childValue, child.ValueList["HIDDEN"]);
        }

        [Fact]
        public void KeyRenameReachesTheStatusAndKeepsTheFirstName()
        {
            DB_TipStatus status = new DB_TipStatus();
            DB_KeyList key = new DB_KeyList();
            key.KeyName = "Policies";
            status.addKeyList(key);
            Assert.False(status.IsChange);

            // Two renames in a row: IsChange turns true, but KeyNameOld keeps "Policies" rather
            // than the intermediate "Policies2".
            key.KeyName = "Policies2";
            key.KeyName = "Policies3";
            Assert.True(status.IsChange);
            Assert.True(key.IsChange);
            Assert.Equal("Policies", key.KeyNameOld);
            // The status list stays keyed by the first name in upper case, "POLICIES".
            Assert.Same(key, status.KeyList["POLICIES"]);
        }

        [Fact]
        public void UnnamedValueIsKeptUnderTheDefaultName()
        {
            DB_TipStatus status = new DB_TipStatus();
            DB_ValueList statusValue = new DB_ValueList();
            // An empty name is stored under "(STANDARD)", both in a status and in a key.
            statusValue.ValueName = "";
            status.addValueList(statusValue);
            Assert.Same(statusValue, status.ValueList["(STANDARD)"]);

            DB_KeyList key = new DB_KeyList();
            DB_ValueList keyValue = new DB_ValueList();
            keyValue.ValueName = "";
            key.addValueList(keyValue);
            Assert.Same(keyValue, key.ValueList["(STANDARD)"]);
        }

        [Fact]
        public void PolicyTipsSortByGroupName()
        {
            List<TipList_ADM> tips = new List<TipList_ADM>();
            foreach (string group in new[] { "System", "Explorer", "Netzwerk" })
            {
                TipList_ADM tip = new TipList_ADM();
                tip.GroupName = group;
                tips.Add(tip);
            }
            // Sort uses TipList_ADM's own comparison, which orders by GroupName: System, Explorer,
            // Netzwerk become Explorer, Netzwerk, System.
            tips.Sort();
            Assert.Equal(new[] { "Explorer", "Netzwerk", "System" },
                         tips.ConvertAll(t => t.GroupName).ToArray());
        }

        [Fact]
        public void AddTipStatusReplacesTheStatusUnderTheSameKey()
        {
            DB_TipData data = new DB_TipData();
            DB_TipStatus first = new DB_TipStatus();
            DB_TipStatus second = new DB_TipStatus();
            data.addTipStatus(1, first);
            // A second status under key 1 replaces the first; the count stays 1.
            data.addTipStatus(1, second);
            Assert.Single(data.TipStatus);
            Assert.Same(second, data.TipStatus[1]);
        }

        [Fact]
        public void AddTipDataLinksEachEntryToItsTip()
        {
            DB_Tip tip = new DB_Tip();
            DB_TipData first = new DB_TipData();
            DB_TipData second = new DB_TipData();
            tip.addTipData(first);
            tip.addTipData(second);
            // Entries keep the order they were added in, and each one points back to its tip.
            Assert.Equal(new[] { first, second }, tip.TipData);
            Assert.Same(tip, first.Tip);
            Assert.Same(tip, second.Tip);
        }
    }
}
