/*
 * Holds the master list of store items and an id lookup table, plus a per-user cache that sorts
 * the items into two consumable slots, seven day lists and a standing list. CreateInstance wraps
 * each master item in a user state, routes it by ItemType and adds it to AllEntries, then Build
 * sorts the day and standing lists. ApplyStoreData later copies prices and receipt flags from
 * store products matched by id. SetConsumableEntryStates decides which consumable slots count, and
 * the Has members report whether anything is still purchasable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KakinItemSettingList : ScriptableObject
{
	/// <summary>
	/// Gets or sets the entiry.
	/// </summary>
	public List<KakinItem> Data = new List<KakinItem> ();

    /// <summary>
    /// GetItemIdNo returns a position in this list, not the No field of the entry.
    /// </summary>
    public List<ItemIdDictData> ItemIdDict = new List<ItemIdDictData>();

    public KakinItem GetData(string itemId)
	{
		// Linear search that returns the first entry with a matching Id, or null when none
		// matches.
		for (int i = 0; i < this.Data.Count; ++i) 
		{
			if (this.Data [i].Id == itemId) 
			{
				return this.Data [i];
			}
		}
		return null;
	}

    public bool GetIsContainsItemId(string itemId)
    {
        // CompareTo is a culture-sensitive comparison where 0 means equal; an entry whose Id is
        // null throws here.
        return this.ItemIdDict.Any((i) => i.Id.CompareTo(itemId) == 0);
    }

    public int GetItemIdNo(string itemId)
    {
        for (int i = 0; i < this.ItemIdDict.Count; ++i)
        {
            if (this.ItemIdDict[i].Id.CompareTo(itemId) == 0)
            {
                return i;
            }
        }
        return -1;
    }
}

public class KakinItemSettingCache
{
    /// <summary>
    /// Stays null until CreateInstance fills it, and ApplyStoreData iterates it.
    /// </summary>
    public List<KakinItemUserState> AllEntries;
    public List<KakinItemUserState> ConsumableEntries;
    public List<List<KakinItemUserState>> DailyEntries;
    public List<KakinItemUserState> JousetsuEntries;

    public KakinItemSettingCache()
    {
        // Two fixed slots filled by the "consume1" and "consume2" types; a slot stays null if no
        // item has that type.
        this.ConsumableEntries = new List<KakinItemUserState>()
        {
            null, null
        };

        // Seven lists: index 0 to 6 holds items whose type ends in day number 1 to 7.
        this.DailyEntries = new List<List<KakinItemUserState>> ()
        {
            new List<KakinItemUserState> (),
            new List<KakinItemUserState> (),
            new List<KakinItemUserState> (),
            new List<KakinItemUserState> (),
            new List<KakinItemUserState> (),
            new List<KakinItemUserState> (),
            new List<KakinItemUserState> ()
        };

        this.JousetsuEntries = new List<KakinItemUserState> ();
        // Both slots start disabled, so GetConsumableEntry returns null until
        // SetConsumableEntryStates enables one.
        this.ConsumableEntryStates = new bool[2] { false, false };
    }

    public static KakinItemSettingCache CreateInstance(List<KakinItem> source)
    {
        KakinItemSettingCache inst = new KakinItemSettingCache ();
        inst.AllEntries = new List<KakinItemUserState> ();

        foreach (var item in source)
        {
            var n = item.ItemType;
            var state = new KakinItemUserState();
            state.MasterEntry = item;

            if (n == "consume1")
            {
                // A later item of the same type replaces the earlier one in its slot, although
                // both remain in AllEntries.
                inst.ConsumableEntries[0] = state;
            }
            else if (n == "consume2")
            {
                inst.ConsumableEntries[1] = state;
            }
            else if (n.StartsWith ("daily-"))
            {
                // "daily-mon-3" splits into three parts, and its third part, 3, selects
                // DailyEntries[2]; "daily-3" has only two parts and is skipped.
                var clist = n.Split('-');
                if (clist.Length < 3)
                {
                    // A malformed daily item skips the AllEntries add below as well, so it never
                    // receives store data.
                    continue;
                }

                var date = 0;

                if (!int.TryParse (clist [2], out date))
                {
                    continue;
                }

                if (date <= 0 || date > 7)
                {
                    continue;
                }

                inst.DailyEntries [date - 1].Add (state);
            }
            else if (n.StartsWith("jousetsu"))
            {
                inst.JousetsuEntries.Add (state);
            }

            // Types that match no branch still reach this add, so AllEntries holds every item
            // except the skipped daily ones.
            inst.AllEntries.Add (state);
        }

        return inst.Build();
    }

    public bool HasDailyEntry(int dow)
    {
        // dow is a list index from 0 to 6, not the day number 1 to 7 from the item type; a value
        // outside that range throws.
        var entries = this.DailyEntries [dow];

        foreach(var i in entries)
        {
            if (!i.IsPurchasableEntry)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    public KakinItemSettingCache Build()
    {
        // The comparison is ordinal, so "jousetsu10" sorts before "jousetsu2".
        System.Comparison<KakinItemUserState> comp = (a, b) => string.Compare(
            a.MasterEntry.ItemType,
            b.MasterEntry.ItemType,
            System.StringComparison.Ordinal);

        // ConsumableEntries and AllEntries are left in source order.
        this.JousetsuEntries.Sort(comp);
        this.DailyEntries.ForEach((list) =>
        {
            list.Sort (comp);
        });

        return this;
    }

    public void ApplyStoreData(UnityEngine.Purchasing.ProductCollection storeState)
    {
        if (storeState == null)
        {
            return;
        }

        this.AllEntries.ForEach((e) =>
        {
            // Entries the store does not know keep their previous price and purchase flag.
            var item = storeState.WithID (e.MasterEntry.Id);
            if (item == null)
            {
                return;
            }

            // For this one product id, the master Price string is shown instead of the store's
            // localized price.
            if (e.MasterEntry.Id.CompareTo ("jp.co.talroto.nmkpzl.boost_a001") == 0)
            {
                e.PriceString = e.MasterEntry.Price;
            }
            else
            {
                e.PriceString = item.metadata.localizedPriceString;
            }
            
            // A receipt sets Purchased, which makes IsPurchasableEntry false; a product without a
            // receipt resets it to false.
            e.Purchased = item.hasReceipt;
        });
    }

    public bool[] ConsumableEntryStates;

    public void SetConsumableEntryStates(bool item1, bool item2)
    {
        this.ConsumableEntryStates [0] = item1;
        this.ConsumableEntryStates [1] = item2;
    }

    public KakinItemUserState GetConsumableEntry(int no)
    {
        if (!this.HasConsumableEntries)
        {
            return null;
        }

        switch (no)
        {
            case 0:
                // Slot 0 falls back to slot 1 when slot 0 is invalid, and slot 1 is returned only
                // when slot 0 is also valid. For example, flags (false, true) give slot 1 for no =
                // 0 and null for no = 1.
                return this.ConsumableEntries [this.IsValidConsumableEntry(0) ? 0 : 1];

            case 1:
                return this.IsValidConsumableEntry(0) ? this.ConsumableEntries[1] : null;
        }

        return null;
    }

    bool IsValidConsumableEntry(int id)
    {
        // A slot is valid only if its flag is on, its state exists and its master Id is non-empty.
        if (!this.ConsumableEntryStates [id])
        {
            return false;
        }

        if (this.ConsumableEntries [id] == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty (this.ConsumableEntries [id].MasterEntry.Id))
        {
            return false;
        }

        return true;
    }

    public bool HasConsumableEntries
    {
        get
        {
            return IsValidConsumableEntry (0) || IsValidConsumableEntry (1);
        }
    }

    public bool HasJousetsuEntry
    {
        get
        {
            foreach (var e in this.JousetsuEntries)
            {
                if (!e.IsPurchasableEntry)
                {
                    continue;
                }

                return true;
            }

            return false;
        }
    }
}

/// <summary>
/// Contains a part of user data that describes item state.
/// </summary>
public class KakinItemUserState
{
    /// <summary>
    /// Pointer to the item in store data.
    /// </summary>
    public KakinItem MasterEntry;

    /// <summary>
    /// Formatted string of price instance value obtained from Store.
    /// </summary>
    public string PriceString;

    /// <summary>
    /// A flag whether current user has finished purchasing and has their receipt.
    /// </summary>
    public bool Purchased;

    /// <summary>
    /// A flag whether this entry is valid for purchase.
    /// </summary>
    public bool IsPurchasableEntry
    {
        get
        {
            // The null-conditional operator means an entry with no master item counts as not
            // purchasable instead of throwing.
            return !this.Purchased &&
                !string.IsNullOrEmpty(this.MasterEntry?.Id);
        }
    }
}

[System.Serializable]
public class KakinItem
{
	/// <summary>
	/// Gets the identifier.
	/// </summary>
	public string Id;

    /// <summary>
    /// Gets the type of the item.
    /// </summary>
    public string ItemType;

	/// <summary>
	/// Gets the name.
	/// </summary>
	public string Name;

	/// <summary>
	/// Gets the description.
	/// </summary>
	public string Description;

	/// <summary>
	/// Gets the set magic identifier.
	/// </summary>
	public int[] SetIds;

	/// <summary>
	/// Gets the price.
	/// </summary>
	public string Price;
}

[System.Serializable]
public class ItemIdDictData
{
    public string Id;
    public int No;
}
