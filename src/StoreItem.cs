/*
 * Holds one store entry. id, texture, level and price are fixed by the constructor, and the other
 * values can be changed later through their setters. BallScript loads texture with Resources.Load,
 * so it is read as a resource path. The shorter constructors leave realPrice and spec at 0 and
 * spec_text at null.
 */
using UnityEngine;

public class StoreItem {
	
	private int _id;
	private string _texture;
	private int _level;
	private int _price;
	private int _locked;
	private int _opened;
	private int _available;
	private float _realPrice;
	private string _spec_text;
	private int _spec;
	
	public StoreItem(int inId, string inTexture, int inLevel, int inPrice, int inLocked, int inOpened, int inAvailable) 
	{
		_id = inId;
		_texture = inTexture;	
		_level = inLevel;
		_price = inPrice;
		_locked = inLocked;
		_opened = inOpened;
		_available = inAvailable;
	}	
	
	/// <summary>
	/// Same as the first constructor, with the real price added; spec and spec_text keep their
	/// defaults.
	/// </summary>
	public StoreItem(int inId, string inTexture, int inLevel, int inPrice, float inRealPrice, int inLocked, int inOpened, int inAvailable) 
	{
		_id = inId;
		_texture = inTexture;	
		_level = inLevel;
		_price = inPrice;
		_locked = inLocked;
		_opened = inOpened;
		_available = inAvailable;
		_realPrice = inRealPrice;
	}
	
	/// <summary>
	/// The only constructor that sets spec and spec_text.
	/// </summary>
	public StoreItem(int inId, string inTexture, int inLevel, int inPrice, float inRealPrice, int inLocked, int inOpened, int inAvailable, string inSpec_text, int inSpec) 
	{
		_id = inId;
		_texture = inTexture;	
		_level = inLevel;
		_price = inPrice;
		_locked = inLocked;
		_opened = inOpened;
		_available = inAvailable;
		_realPrice = inRealPrice;
		_spec = inSpec;
		_spec_text = inSpec_text;
	}
	
	public int id {
		get { return _id;}
	}
	
	public string texture {
		get { return _texture; }
	}

	public int price {
		get { return _price; }
	}
	
	public int level {
		get { return _level; }
	}
	
	public int locked {
		set { _locked = value; }
		get { return _locked; }
	}
	
	public int opened {
		set { _opened = value; }
		get { return _opened; }
	}
	
	public int available {
		set { _available = value; }
		get { return _available; }
	}
	
	public float realPrice {
		set { _realPrice = value; }
		get { return _realPrice; }
	}
	
	public string spec_text {
		set { _spec_text = value; }
		get { return _spec_text; }
	}
	
	public int spec {
		set { _spec = value; }
		get { return _spec; }
	}
}
