/*
 * Gives the tests two helpers: Db runs parameterised SQL against the site's MySQL database, and
 * Browser plays a cookie-keeping web client against the site on port 8080. Db opens a new
 * connection for each call. Browser keeps the last response's HTML, URL and status. Post, PostTo
 * and the upload methods rebuild that page's form fields from its HTML, lay the given name/value
 * pairs over them and send the result, so a test first loads a page and then posts it back. The
 * assembly attribute turns off xUnit's parallel runs, because every test shares one database whose
 * settings some of them change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using MySql.Data.MySqlClient;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace IntranetTests
{
	// The started program (scripts/start.sh) as a browser and the database see it.
	public static class Db
	{
		const string Conn = "Database=intranet;Data Source=127.0.0.1;User Id=user1;Password=YOUR_PASSWORD;charset=utf8";

		public static int Exec(string sql, params object[] values)
		{
			using (var c = new MySqlConnection(Conn))
			{
				c.Open();
				// Returns the number of rows the statement affected.
				return Command(c, sql, values).ExecuteNonQuery();
			}
		}

		public static object Scalar(string sql, params object[] values)
		{
			using (var c = new MySqlConnection(Conn))
			{
				c.Open();
				var v = Command(c, sql, values).ExecuteScalar();
				// A SQL NULL comes back as null, and so does an empty result, because
				// ExecuteScalar returns null when there are no rows. count(*) comes back as a
				// long, which is why the tests compare it with 1L.
				return v == DBNull.Value ? null : v;
			}
		}

		static MySqlCommand Command(MySqlConnection c, string sql, object[] values)
		{
			var cmd = new MySqlCommand(sql, c);
			// Values bind by position to @p0, @p1 and so on; the same name may appear more than
			// once in the SQL, as @p0 does in NewUser.
			for (int i = 0; i < values.Length; i++)
				cmd.Parameters.AddWithValue("@p" + i, values[i]);
			return cmd;
		}

		// The state of an activated licence, written by a test's own setup (the shipped seed is not activated).
		public static void Activate(int users = 30000)
		{
			// The user count is stored as text in LKey, 30000 by default.
			Exec("update intranet set trialactivated='Y', AccessMode='Y', MActivation='N', LKey=@p0", users.ToString());
		}

		// A name no other test uses.
		public static string Unique(string prefix = "", int length = 8)
		{
			// Takes the GUID's 32 hex digits and cuts them to length, which is 8 by default, after
			// the prefix.
			return prefix + Guid.NewGuid().ToString("N").Substring(0, length);
		}

		// A user of the test's own, with a name no other test uses.
		public static string NewUser(string password = "pw", string prefix = "t")
		{
			// Ten random characters follow the prefix, so the default prefix gives an 11-character
			// id. FName is the id itself and LName is Test, which is why tests look for "<id>
			// Test".
			string id = Unique(prefix, 10);
			Exec("insert into user_info(UserID, Password, FName, LName) values(@p0, @p1, @p0, 'Test')", id, password);
			return id;
		}
	}

	public class Browser
	{
		public const string Site = "http://127.0.0.1:8080";
		readonly HttpClient client;
		public string Html = "";
		public Uri Url;
		public HttpStatusCode Status;

		public Browser(bool followRedirects = true)
		{
			// Each Browser has its own cookie container, so a new Browser starts a new session.
			// With followRedirects false, the redirect response itself is read.
			client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = followRedirects });
			client.Timeout = TimeSpan.FromSeconds(100);
		}

		public string Get(string path)
		{
			return Read(client.GetAsync(Absolute(path)).Result);
		}

		// Posts the last page's form back with its own fields, the given ones changed: a button click is its name=value.
		public string Post(params string[] nameValues)
		{
			// Posts to the form's action, or to the current Url when the page has no form.
			return PostTo(FormAction(), nameValues);
		}

		public string PostTo(string path, params string[] nameValues)
		{
			var fields = FormFields(Html);
			// The values come as name, value, name, value, and a trailing name with no value is
			// ignored. A given name replaces the form's value for that field or adds a new field.
			for (int i = 0; i + 1 < nameValues.Length; i += 2)
				fields[nameValues[i]] = nameValues[i + 1];
			// FormUrlEncodedContent refuses fields over 64K chars (large view states): encode by hand.
			string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
			var content = new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
			return Read(client.PostAsync(Absolute(path), content).Result);
		}

		// The same, as multipart/form-data with one file (name, file name, bytes).
		public string Upload(string fileField, string fileName, byte[] data, params string[] nameValues)
		{
			return UploadAs(null, fileField, fileName, data, nameValues);
		}

		// The same, the file sent under the given content type (the pages check it).
		public string UploadAs(string contentType, string fileField, string fileName, byte[] data, params string[] nameValues)
		{
			return UploadTo(FormAction(), contentType, fileField, fileName, data, nameValues);
		}

		public string UploadTo(string path, string contentType, string fileField, string fileName, byte[] data, params string[] nameValues)
		{
			var fields = FormFields(Html);
			for (int i = 0; i + 1 < nameValues.Length; i += 2)
				fields[nameValues[i]] = nameValues[i + 1];
			var content = new MultipartFormDataContent();
			// Each field goes as its own part, with the file part added last.
			foreach (var f in fields)
				content.Add(new StringContent(f.Value), f.Key);
			var file = new ByteArrayContent(data);
			// The file part gets a content type only when one is given.
			if (contentType != null)
				file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
			content.Add(file, fileField, fileName);
			return Read(client.PostAsync(Absolute(path), content).Result);
		}

		public byte[] Bytes(string path)
		{
			var r = client.GetAsync(Absolute(path)).Result;
			Status = r.StatusCode;
			// Bytes leaves Html and Url unchanged, so a later Post still works on the page fetched
			// before.
			return r.Content.ReadAsByteArrayAsync().Result;
		}

		string Read(HttpResponseMessage r)
		{
			Status = r.StatusCode;
			// RequestUri is the address of the last request made, after any followed redirects.
			// When a Location header is still there because redirects are off, it is resolved
			// against that address.
			Url = r.RequestMessage.RequestUri;
			if (r.Headers.Location != null)
				Url = new Uri(Url, r.Headers.Location);
			Html = r.Content.ReadAsStringAsync().Result;
			return Html;
		}

		string Absolute(string path)
		{
			if (path.StartsWith("http")) return path;
			if (path.StartsWith("/")) return Site + path;
			// A relative path resolves against the last Url, so it needs an earlier request to
			// have set one.
			return new Uri(Url, path).ToString();
		}

		string FormAction()
		{
			var m = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase);
			// The action is HTML-decoded so that an action like x.aspx?a=1&amp;b=2 is sent as
			// x.aspx?a=1&b=2 and then resolved against Url.
			return Absolute(m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : Url.ToString());
		}

		static string Attr(string tag, string name)
		{
			// Accepts double-quoted, single-quoted or bare values. The leading whitespace keeps
			// name from matching inside a longer attribute such as username.
			var m = Regex.Match(tag, "\\s" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
			if (!m.Success) return null;
			return HttpUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value);
		}

		// What a browser sends for the page's form: inputs, checked boxes, selected options, text areas.
		public static Dictionary<string, string> FormFields(string html)
		{
			var fields = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(html, "<input[^>]*>", RegexOptions.IgnoreCase))
			{
				// An input without a type counts as text.
				string name = Attr(m.Value, "name"), type = (Attr(m.Value, "type") ?? "text").ToLower();
				// Buttons, images and file inputs are left out; a button is sent only when a test
				// names it.
				if (name == null || type == "submit" || type == "button" || type == "image" || type == "file" || type == "reset") continue;
				// Unchecked boxes and radios send nothing.
				if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(m.Value, "\\schecked", RegexOptions.IgnoreCase)) continue;
				// A later input with the same name overwrites an earlier one, and a checked box
				// without a value sends on.
				fields[name] = Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "");
			}
			foreach (Match m in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
			{
				string name = Attr(m.Groups[1].Value, "name");
				if (name == null) continue;
				var options = Regex.Matches(m.Groups[2].Value, "<option[^>]*>", RegexOptions.IgnoreCase).Cast<Match>().ToList();
				// A select posts its option marked selected, or its first option when none is
				// marked; an option without a value attribute gives an empty string.
				var chosen = options.FirstOrDefault(o => Regex.IsMatch(o.Value, "\\sselected", RegexOptions.IgnoreCase)) ?? options.FirstOrDefault();
				if (chosen != null) fields[name] = Attr(chosen.Value, "value") ?? "";
			}
			foreach (Match m in Regex.Matches(html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
			{
				string name = Attr(m.Groups[1].Value, "name");
				// A text area's content is HTML-decoded and posted as it is.
				if (name != null) fields[name] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			}
			return fields;
		}

		// Logs in through login.aspx and returns the frameset's HTML.
		public string Login(string user, string password)
		{
			Get("/Intranet/login.aspx");
			// Post sends back login.aspx's own fields with the user, the password and the Login
			// button.
			return Post("txtUserID", user, "txtPassword", password, "cmdLogin", "Login");
		}

		// The frame source that the frameset names, e.g. "fr_top".
		public static string FrameSrc(string html, string frame)
		{
			// The tag must name the frame before its src. When nothing matches, the group is empty
			// and an empty string is returned.
			var m = Regex.Match(html, "<frame[^>]*name=\"" + frame + "\"[^>]*src=\"([^\"]*)\"", RegexOptions.IgnoreCase);
			return HttpUtility.HtmlDecode(m.Groups[1].Value);
		}
	}
}
