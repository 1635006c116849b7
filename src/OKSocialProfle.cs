/// <summary>
/// Holds a social profile parsed from JSON: ReadFromJson copies each fixed key into its public
/// field and hands the nested "location" object, if present, to OkLocation, which reads country and
/// city the same way.
/// </summary>
public class OKSocialProfle {
	public string uid;
	public string birthday;
	public int age;
	public string first_name;
	public string last_name;
	public string name;
	public string gender;
	public bool has_email;
	public string pic_1;
	public string pic_2;
	public OkLocation location;

	public OKSocialProfle () {
		// location exists from construction, so it stays non-null even when the JSON has no
		// location object.
		location = new OkLocation ();
	}

	public void ReadFromJson(JsonObject.JSON jsonObject) {
		uid = jsonObject.ToString("uid");
		birthday = jsonObject.ToString("birthday");
		age = jsonObject.ToInt("age");
		first_name = jsonObject.ToString("first_name");
		last_name = jsonObject.ToString("last_name");
		name = jsonObject.ToString("name");
		gender = jsonObject.ToString("gender");
		has_email = jsonObject.ToBoolean("has_email");
		pic_1 = jsonObject.ToString("pic_1");
		pic_2 = jsonObject.ToString("pic_2");
		
		JsonObject.JSON locationJson = jsonObject.ToJSON("location");
		if (locationJson != null) {
			location.ReadFromJson(locationJson);
		}
	}

}


public class OkLocation {
	private const string COUNTRY_KEY = "country";
	private const string CITY_KEY = "city";

	public string country;
	public string city;

	public OkLocation() {

	}

	public void ReadFromJson(JsonObject.JSON jsonObject) {
		country = jsonObject.ToString (COUNTRY_KEY);
		city = jsonObject.ToString (CITY_KEY);
	}

}
