/// <summary>
/// One player of a match as the server lists it. Facebook id, version, jersey, crampon, ball, energy,
/// state and position arrive too but nothing reads them.
/// </summary>
public class PlayerInfo
{
	private string _id;
	private string _playerName;
	private string _country;
	private int _skin;
	private float _rank;
	private int _score;
	private string _avatar_url;
	
	public PlayerInfo(string inId, string inName, string inFacebookId, string inCountry, int inVersion, int inSkin, int inJersey, int inCrampon, int inBall, float inLevel, float inEnergy, int inScore, int inState, int inPosition, string inAvatarUrl)
	{
		_id = inId;
		_playerName = inName;
		_country = inCountry;
		_skin = inSkin;
		_rank = inLevel;
		_score = inScore;
		_avatar_url = inAvatarUrl;
	}
	
	public string id
	{
		get
		{
			return _id;
		}
	}
	
	public string playerName
	{
		get
		{
			return _playerName;
		}
	}
	
	public string country
	{
		get
		{
			return _country;
		}
	}
	
	public int skin
	{
		get
		{
			return _skin;
		}
	}
	
	public float rank
	{
		get
		{
			return _rank;
		}
	}
	
	public int score
	{
		get
		{
			return _score;
		}
	}
	
	public string avatar_url
	{
		get
		{
			return _avatar_url;
		}
	}
}
