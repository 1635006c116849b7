/*
 * Keeps the player's language, sound and music settings and converts them to and from JSON under
 * matching keys.
 */
using UnityEngine;

public class UserOptions
{
    private const string LANGUAGE_KEY = "Language";
    private const string SOUND_KEY = "Sound";
    private const string MUSIC_KEY = "Music";

    public LangType Language;
    public bool Sound;
    public bool Music;

    public UserOptions()
    {
        this.Sound = true;
        this.Music = true;
        // Sound and music start on, and the language comes from the device's system language.
        this.Language = LangManager.ChooseDefaultLanguage(Application.systemLanguage);
    }

    public void ReadFromJson(JsonObject.JSON jsonObject)
    {
        // The language is stored as the enum's integer value.
        this.Language = (LangType)jsonObject.ToInt("Language");
        this.Sound = jsonObject.ToBoolean("Sound");
        this.Music = jsonObject.ToBoolean("Music");
    }

    public string ToJsonString()
    {
        JsonObject.JSON json = new JsonObject.JSON();
        json.fields.Add("Language", (int)this.Language);
        json.fields.Add("Sound", this.Sound);
        json.fields.Add("Music", this.Music);
        return json.serialized;
    }
}
