// Stands in for the social network's API apps.lanmeza.com/viberapi/1/ and its photos share.api.lanmeza.com (LanmezaMobileAdapter).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace StandIns
{
  /// <summary>
  /// Keeps users by access token with their contacts, and answers the POSTed JSON calls get_profile,
  /// get_contacts, send_message, on_active_user and report_event (status 0 on success), and GET
  /// /1/photo_download with a picture.
  /// </summary>
  public class SocialServer : HttpStandIn
  {
    public const int StatusBadToken = 2;
    public const int StatusBadReceiver = 3;

    public class Contact
    {
      public string Name;
      public string Photo = "";
      /// <summary>The contact plays the game.</summary>
      public bool Has;
    }

    public class User
    {
      public string Id;
      public string Name;
      public string Photo = "";
      public Dictionary<string, Contact> Contacts = new Dictionary<string, Contact>();
    }

    private readonly Dictionary<string, User> _users = new Dictionary<string, User>();
    private readonly List<JObject> _messages = new List<JObject>();

    /// <summary>The send_message bodies that were accepted.</summary>
    public List<JObject> Messages { get { lock (this) return new List<JObject>(_messages); } }

    /// <summary>
    /// Adds a user that the access token logs in as.
    /// </summary>
    public User AddUser(string token, string id, string name, string photo = "")
    {
      lock (this) return _users[token] = new User { Id = id, Name = name, Photo = photo };
    }

    /// <summary>
    /// Adds a contact to the address book of the user with that token.
    /// </summary>
    public Contact AddContact(string token, string id, string name, bool has, string photo = "")
    {
      lock (this) return _users[token].Contacts[id] = new Contact { Name = name, Has = has, Photo = photo };
    }

    public override void Reset()
    {
      base.Reset();
      lock (this)
      {
        _users.Clear();
        _messages.Clear();
      }
    }

    protected override HttpAnswer Answer(HttpCall call)
    {
      if (call.Path == "/1/photo_download") return new HttpAnswer { ContentType = "image/png", Body = BannerServer.Png };
      string method = call.Path.StartsWith("/viberapi/1/") ? call.Path.Substring(12) : null;
      JObject body = call.Json();
      if (call.Method != "POST" || method == null || body == null) return HttpAnswer.Error(400, "POST of a JSON object to /viberapi/1/<method> wanted");
      if (method == "on_active_user") return Status(0);
      _users.TryGetValue((string)body["token"] ?? "", out User user);
      if (user == null) return Status(StatusBadToken);
      switch (method)
      {
        case "get_profile":
          return HttpAnswer.Json(new JObject { ["status"] = 0, ["Id"] = user.Id, ["Name"] = user.Name, ["Photo"] = user.Photo });
        case "get_contacts":
          var book = new JObject();
          foreach (var c in user.Contacts) book[c.Key] = new JObject { ["Name"] = c.Value.Name, ["Photo"] = c.Value.Photo, ["Has"] = c.Value.Has };
          return HttpAnswer.Json(new JObject { ["status"] = 0, ["AppAddressBook"] = book });
        case "send_message":
          if (!user.Contacts.ContainsKey((string)body["dest"] ?? "")) return Status(StatusBadReceiver);
          _messages.Add(body);
          StandInServers.Log("social API: a message from " + user.Id + " to " + (string)body["dest"]);
          return Status(0);
        case "report_event":
          return Status(0);
      }
      return HttpAnswer.Error(404, "no method " + method);
    }

    private static HttpAnswer Status(int status)
    {
      return HttpAnswer.Json(new JObject { ["status"] = status });
    }
  }
}
