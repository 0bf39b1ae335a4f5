// Stand-in for the game's online maps server (what src/MySql.cs posts to), not the real service: it keeps authors, maps and ratings in memory while it runs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;

// Answer: any text, the marker, then the payload (MySql.TekstObrobka keeps what follows the marker).
//   0 author   name                     -> new author id
//   1 share    author (id), name, map   -> new map id
//   2 list     name, author (substrings), order (date|view|name|ranking|""), sort (ASC|DESC)
//              -> one map a line: id \t name \t author name \t views \t rating
//   3 download name (map id)            -> map file content (views +1)
//   4 rate     name (1..5), map (id)    -> new average rating
// Errors: "Błąd: reason". Ratings are written with a dot, 0 to 2 decimals.
class MapServer {
	const string Salt = "HASH_SALT_PLACEHOLDER";
	const string Marker = "-=(0.0)=-";

	class Map {
		public int id, authorId, views;
		public string name, content;
		public DateTime date;
		public List<int> ratings = new List<int>();

		public double Rating(){
			return ratings.Count == 0 ? 0 : ratings.Average();
		}
	}

	readonly Dictionary<int, string> authors = new Dictionary<int, string>();
	readonly List<Map> maps = new List<Map>();

	static int Main(string[] args){
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		try {
			listener.Start();
		} catch(HttpListenerException e){
			Console.Error.WriteLine("MapServer: cannot listen on port " + port + ": " + e.Message);
			return 1;
		}
		Console.WriteLine("MapServer stand-in listening on http://127.0.0.1:" + port + "/");
		MapServer server = new MapServer();
		while(true){
			HttpListenerContext context = listener.GetContext();
			try {
				server.Handle(context);
			} catch(Exception e){
				Console.WriteLine("request failed: " + e.Message);
			}
		}
	}

	void Handle(HttpListenerContext context){
		string body;
		using(StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
		string log;
		string payload = Answer(form, out log);
		byte[] bytes = Encoding.UTF8.GetBytes("MapServer stand-in\n" + Marker + payload);
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
		Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " action=" + form["action"] + " " + log);
	}

	string Answer(NameValueCollection form, out string log){
		string action = form["action"] ?? string.Empty;
		if(form["hash"] != Md5(action + Salt))
			return Error("bad hash", out log);
		string name = form["name"] ?? string.Empty;
		switch(action){
			case "0": return NewAuthor(name, out log);
			case "1": return Share(form["author"], name, form["map"], out log);
			case "2": return List(name, form["author"] ?? string.Empty, form["order"] ?? string.Empty, form["sort"] ?? "ASC", out log);
			case "3": return Download(name, out log);
			case "4": return Rate(name, form["map"], out log);
		}
		return Error("unknown action", out log);
	}

	string NewAuthor(string name, out string log){
		name = Clean(name);
		if(name.Length == 0)
			return Error("empty author name", out log);
		int id = authors.Count + 1;
		authors[id] = name;
		log = "author " + id + " \"" + name + "\"";
		return id.ToString();
	}

	string Share(string author, string name, string content, out string log){
		int authorId;
		if(!int.TryParse(author, out authorId) || !authors.ContainsKey(authorId))
			return Error("unknown author", out log);
		name = Clean(name);
		if(name.Length == 0)
			return Error("empty map name", out log);
		if(string.IsNullOrEmpty(content))
			return Error("empty map", out log);
		Map map = new Map { id = maps.Count + 1, authorId = authorId, name = name, content = content, date = DateTime.Now };
		maps.Add(map);
		log = "map " + map.id + " \"" + name + "\" by " + authorId + ", " + content.Length + " chars";
		return map.id.ToString();
	}

	string List(string name, string author, string order, string sort, out string log){
		bool desc;
		if(sort == "ASC")
			desc = false;
		else if(sort == "DESC")
			desc = true;
		else
			return Error("unknown sort", out log);
		IEnumerable<Map> found = maps.Where(i => i.name.Contains(name, StringComparison.OrdinalIgnoreCase)
			&& authors[i.authorId].Contains(author, StringComparison.OrdinalIgnoreCase));
		switch(order){
			case "date": found = Sort(found, i => i.date, desc); break;
			case "view": found = Sort(found, i => i.views, desc); break;
			case "name": found = Sort(found, i => i.name.ToLowerInvariant(), desc); break;
			case "ranking": found = Sort(found, i => i.Rating(), desc); break;
			case "": break;
			default: return Error("unknown order", out log);
		}
		List<string> lines = found.Select(i => i.id + "\t" + i.name + "\t" + authors[i.authorId] + "\t" + i.views + "\t" + Number(i.Rating())).ToList();
		log = "list \"" + name + "\" \"" + author + "\" " + order + " " + sort + ": " + lines.Count + " maps";
		return string.Join("\n", lines);
	}

	static IEnumerable<Map> Sort<T>(IEnumerable<Map> maps, Func<Map, T> key, bool desc){
		return desc ? maps.OrderByDescending(key).ThenByDescending(i => i.id) : maps.OrderBy(key).ThenBy(i => i.id);
	}

	string Download(string id, out string log){
		Map map = Find(id);
		if(map == null)
			return Error("unknown map", out log);
		map.views++;
		log = "download " + map.id + ", views " + map.views;
		return map.content;
	}

	string Rate(string value, string id, out string log){
		Map map = Find(id);
		if(map == null)
			return Error("unknown map", out log);
		int rating;
		if(!int.TryParse(value, out rating) || rating < 1 || rating > 5)
			return Error("rating out of 1..5", out log);
		map.ratings.Add(rating);
		log = "rate " + map.id + " with " + rating + ", average " + Number(map.Rating());
		return Number(map.Rating());
	}

	Map Find(string id){
		int number;
		return int.TryParse(id, out number) ? maps.Find(i => i.id == number) : null;
	}

	static string Error(string reason, out string log){
		log = "error: " + reason;
		return "Błąd: " + reason;
	}

	// One line, no tabs: names go into the tab-separated list.
	static string Clean(string text){
		return (text ?? string.Empty).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ').Trim();
	}

	static string Number(double value){
		return Math.Round(value, 2).ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string Md5(string text){
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}
}
