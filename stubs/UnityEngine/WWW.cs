// Stand-in for Unity's engine (headless, no drawing): WWW and WWWForm over System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	// Starts the request at once on a background task; isDone turns true when the answer (or the failure) is in.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		string textField = "";

		public WWW(string url, WWWForm form)
		{
			var content = new FormUrlEncodedContent(form.fields);
			Run(() => client.PostAsync(url, content));
		}

		void Run(Func<Task<HttpResponseMessage>> send)
		{
			Task.Run(async () =>
			{
				try
				{
					using (var response = await send())
					{
						textField = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync());
					}
				}
				catch (Exception) { textField = ""; }
				finally { done = true; }
			});
		}

		public bool isDone { get { return done; } }
		public string text { get { return done ? textField : ""; } }
	}
}
