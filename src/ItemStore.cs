/*
 * Reads a store entry: "type" must name a StoreTypes member or Enum.Parse throws, and "key"
 * becomes the public key.
 */
using System;

public class ItemStore
{
	public StoreTypes Type;
	public string PublicKey;
	
	public void ReadFromJson(JsonObject.JSON jsonObject)
	{
		string str = jsonObject.ToString("type");
		Type = (StoreTypes)Enum.Parse(typeof(StoreTypes), str);
		PublicKey = jsonObject.ToString("key");
	}
}
