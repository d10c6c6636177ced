/*
 * Holds one garage car's flags and stats on top of the shared shop item data; SetupCar turns speed
 * points into MaxSpeed.
 */
using UnityEngine;

public class HeroCarInfo: AbstractShopItemInfo {

	private bool _first;
	
	public bool First{
		get{return _first;}
		set{_first = value;}
	}

	private bool _last;
	
	public bool Last{
		get{return _last;}
		set{_last = value;}
	}

	private bool _equipped;
	
	public bool Equipped{
		get{return _equipped;}
		set{_equipped = value;}
	}

	private bool _selected;
	
	public bool Selected{
		get{return _selected;}
		set{_selected = value;}
	}

	private int _maxSpeedPoints;
	
	public int MaxSpeedPoints{
		get{return _maxSpeedPoints;}
		set{_maxSpeedPoints = value;}
	}

	private int _armorPoints;
	
	public int ArmorPoints{
		get{return _armorPoints;}
		set{_armorPoints = value;}
	}

	private float _maxSpeed;
	
	public float MaxSpeed{
		get{return _maxSpeed;}
		set{_maxSpeed = value;}
	}

	/// <summary>
	/// Must run after MaxSpeedPoints is set; 10 points give 520 + 10 * 40 = 920.
	/// </summary>
	public void SetupCar(){
		_maxSpeed = 520 + _maxSpeedPoints*40;
	}
}
