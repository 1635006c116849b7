/*
 * Saved progress of the word offer: collected letter indexes, tutorial and free-chip flags, and
 * attempt counts. These are written to and read back from a JSON object under fixed keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MakeWord2016OfferData
{
	private const string WORD_COLLECTED_INDEXES_KEY = "word_collected_indexes";
	private const string IS_TUTORIAL_REQUIRED_KEY = "is_tutorial_required";
	private const string IS_FREE_CHIP_FOR_AUTH_AVAILABLE_KEY = "is_free_chip_for_auth_available_key";
	private const string WORD_ATTEMPTS = "word_attempts";

	public List<int> WordCollectedIndexes = new List<int>();
	/// <summary>
	/// Both flags start true, so fresh data requires the tutorial and offers the free chip.
	/// </summary>
	public bool IsTutorialRequired = true;
	public bool IsFreeChipForAuthAvailable = true;
	/// <summary>
	/// Seven zeroed counters by default. ReadFromJson replaces the array with the stored one, whose
	/// length is whatever was saved.
	/// </summary>
	public int [] Attempts = new int[7];

	public void ReadFromJson(JsonObject.JSON jsonObject)
	{
		WordCollectedIndexes = jsonObject.ToArray<int>(WORD_COLLECTED_INDEXES_KEY).ToList();
		IsTutorialRequired = jsonObject.ToBoolean(IS_TUTORIAL_REQUIRED_KEY);
		IsFreeChipForAuthAvailable = jsonObject.ToBoolean(IS_FREE_CHIP_FOR_AUTH_AVAILABLE_KEY);
		Attempts = jsonObject.ToArray<int>(WORD_ATTEMPTS);
	}

	public JsonObject.JSON ToJsonObject()
	{
		JsonObject.JSON resultJsonObject = new JsonObject.JSON();
		resultJsonObject.fields.Add(WORD_COLLECTED_INDEXES_KEY, WordCollectedIndexes);
		resultJsonObject.fields.Add(IS_TUTORIAL_REQUIRED_KEY, IsTutorialRequired);
		resultJsonObject.fields.Add(IS_FREE_CHIP_FOR_AUTH_AVAILABLE_KEY, IsFreeChipForAuthAvailable);
		resultJsonObject.fields.Add(WORD_ATTEMPTS, Attempts);

		return resultJsonObject;
	}
}
