/// <summary>
/// 商品
/// </summary>
public class EShopItem
{
	/// <summary>
	/// 商店道具id
	/// </summary>
	/// <returns></returns>
	private uint _id;

	public uint id
	{
		get
		{
			return _id;
		}
		set
		{
			_id = value;
		}
	}

	/// <summary>
	/// 位置，在同一次随机出的道具中使用，
	/// </summary>
	/// <returns></returns>
	private uint _index;

	public uint index
	{
		get
		{
			return _index;
		}
		set
		{
			_index = value;
		}
	}

	/// <summary>
	/// 折扣
	/// </summary>
	/// <returns></returns>
	private float _discount;

	/// <summary>
	/// This is a float, so any price worked out from it may need rounding before display.
	/// </summary>
	public float discount
	{
		get
		{
			return _discount;
		}
		set
		{
			_discount = value;
		}
	}

	/// <summary>
	/// 商品id
	/// </summary>
	/// <returns></returns>
	private uint _itemId;

	public uint itemId
	{
		get
		{
			return _itemId;
		}
		set
		{
			_itemId = value;
		}
	}

	/// <summary>
	/// 道具类型
	/// </summary>
	/// <returns></returns>
	private int _itemType;

	public int itemType
	{
		get
		{
			return _itemType;
		}
		set
		{
			_itemType = value;
		}
	}

	/// <summary>
	/// 重置之后是否需要额外扣除货币
	/// </summary>
	/// <returns></returns>
	private uint _onceEx;

	public uint onceEx
	{
		get
		{
			return _onceEx;
		}
		set
		{
			_onceEx = value;
		}
	}

	/// <summary>
	/// 重置之后额外扣除货币数量
	/// </summary>
	/// <returns></returns>
	private uint _onceNum;

	public uint onceNum
	{
		get
		{
			return _onceNum;
		}
		set
		{
			_onceNum = value;
		}
	}

	/// <summary>
	/// 限购数量，0是不限购,-1是未购买
	/// </summary>
	/// <returns></returns>
	private int _limit;

	/// <summary>
	/// This is signed on purpose so it can hold the -1 "not bought" value; the same holds for
	/// nextVip and resetDay.
	/// </summary>
	public int limit
	{
		get
		{
			return _limit;
		}
		set
		{
			_limit = value;
		}
	}

	/// <summary>
	/// 价格数量
	/// </summary>
	/// <returns></returns>
	private float _priceNum;

	/// <summary>
	/// This is a float, unlike the integer currency amounts used in mail.
	/// </summary>
	public float priceNum
	{
		get
		{
			return _priceNum;
		}
		set
		{
			_priceNum = value;
		}
	}

	/// <summary>
	/// 价格类型
	/// </summary>
	/// <returns></returns>
	private uint _priceType;

	public uint priceType
	{
		get
		{
			return _priceType;
		}
		set
		{
			_priceType = value;
		}
	}

	/// <summary>
	/// 标签
	/// </summary>
	/// <returns></returns>
	private uint _tag;

	public uint tag
	{
		get
		{
			return _tag;
		}
		set
		{
			_tag = value;
		}
	}

	/// <summary>
	/// 对应vip
	/// </summary>
	/// <returns></returns>
	private int _vip;

	public int vip
	{
		get
		{
			return _vip;
		}
		set
		{
			_vip = value;
		}
	}

	/// <summary>
	/// 下一次的vip变化，0是不再变化,-1是不显示
	/// </summary>
	/// <returns></returns>
	private int _nextVip;

	public int nextVip
	{
		get
		{
			return _nextVip;
		}
		set
		{
			_nextVip = value;
		}
	}

	/// <summary>
	/// 下一次的限购，
	/// </summary>
	/// <returns></returns>
	private int _nextLimit;

	public int nextLimit
	{
		get
		{
			return _nextLimit;
		}
		set
		{
			_nextLimit = value;
		}
	}

	/// <summary>
	/// 下一次的开始时间，0是刷新，
	/// </summary>
	/// <returns></returns>
	private int _resetDay;

	public int resetDay
	{
		get
		{
			return _resetDay;
		}
		set
		{
			_resetDay = value;
		}
	}

}
