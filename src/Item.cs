/*
 * Plain data holder for one inventory or shop entry, with a property for each field and no checks
 * on the values set.
 */
using UnityEngine;

public class Item
{
    private int _itemID;
    private string _name;
    private int _value;
    private string _description;
    private int _costToBuy;
    private int _amount;
    private int _currency; //0 es moneda normal y 1 es moneda premium
    private string _category;

    /// <summary>
    /// Leaves _itemID at 0 and _category null, and the description ends as the text "null" from the
    /// last assignment.
    /// </summary>
    public Item()
    {
        _name = "Need Name";
        _value = 0;
        _description = "No Description";
        _costToBuy = 0;
        _amount = 0;
        _description = "null";
        _currency = 0;
    }

    /// <summary>
    /// Parameters come in a different order from the fields, with category, ID and currency last,
    /// so positional callers must follow this order.
    /// </summary>
    public Item(string name, int value, string description, int costToBuy, int amount, string Category, int ItemID, int Currency)
    {
        _itemID = ItemID;
        _name = name;
        _value = value;
        _description = description;
        _category = Category;
        _costToBuy = costToBuy;
        _amount = amount;
        _currency = Currency;
    }

    public string Category
    {
        get { return _category; }
        set { _category = value; }
    }
    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public int ItemID
    {
        get { return _itemID; }
        set { _itemID = value; }
    }

    public int Amount
    {
        get { return _amount; }
        set { _amount = value; }
    }

    public int Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public int CostToBuy
    {
        get { return _costToBuy; }
        set { _costToBuy = value; }
    }

    /// <summary>
    /// Accepts any int; nothing limits it to the two codes described on the field.
    /// </summary>
    public int Currency
    {
        get { return _currency; }
        set { _currency = value; }
    }
}
