/*
 * Abstract data holder for a shop item's rank, price, owned count, name, description and item
 * name. Each is a plain read-write property over a private field with no checks, so any value is
 * stored as given.
 */
using UnityEngine;

public abstract class AbstractShopItemInfo {

	private int rank_;

	private int price_;

	private int ownedNum_;

	private string name_;
	private string description_;
	private string itemName_;

	public int Rank {
		get { return rank_; }
		set { rank_ = value; }
	}

	public int Price {
		get { return price_; }
		set { price_ = value; }
	}

	public int OwnedNum {
		get { return ownedNum_; }
		set { ownedNum_ = value; }
	}

	public string Name {
		get { return name_; }
		set { name_ = value; }
	}

	public string Description {
		get { return description_; }
		set { description_ = value; }
	}

	public string ItemName {
		get { return itemName_; }
		set { itemName_ = value; }
	}

}
