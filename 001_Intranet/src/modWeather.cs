/*
 * Shows a weather panel for one user. On every request it first writes and flushes a loading
 * banner. It then reads the site's default zip code and, on the first request only, the user's own
 * zip code. It fetches a weather feed from a configured URL and cuts the description, icon,
 * conditions, temperature and forecast out of the text using fixed markers and character offsets.
 * Any failure while fetching or cutting writes an error box, and the result table is still written
 * with whatever fields were filled before the failure.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Net;
using Intranet;
using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for modWeather.
	/// </summary>
	public class modWeather : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal litWeather;
		protected System.Web.UI.WebControls.Repeater R1;

		/// <summary>
		/// Null becomes an empty string, and backslashes are doubled before single quotes are
		/// doubled, so O'Brien\ becomes O''Brien\\.
		/// </summary>
		private static string EscapeSql(string value)
		{
			if (value == null)
				return "";
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// The banner carries the id loading so the script written later can hide it; Flush
			// sends it to the browser before the slow feed request starts.
			Response.Write("<table style='position:absolute' id=loading border=0 align=center height=100% width=100%><tr><td align=center><font face=verdana size=3 color=green>Weather Loading...<br><img src='graphics/pleasewait2.gif' width='82' height='10' border='0' alt=''></font></td></tr></table>");
			Response.Flush();
			// Writes 101 rounds of two empty absolutely positioned divs and flushes after each
			// round, which adds bytes to the response before the feed is fetched.
			for (int j=0;j<=100;j++)
			{
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Write("<div style='position:absolute;top:5px'>&nbsp;</div>");
				Response.Flush();
			}

			string strSQL;
			string strUserID = Request["UserID"];
			clsDatabaseStuff db = new clsDatabaseStuff();			
			 
			MySqlDataReader rt;	
			
			// The Read result is not checked, so this needs at least one row in intranet; the
			// first row's WeatherZip is the fallback for users without their own zip code.
			rt =db.FillDataReader("SELECT WeatherZip FROM intranet");
			rt.Read();
			string strMyZip = rt["WeatherZip"].ToString();
			rt.Close();

			// Postbacks get only the banner and padding; the lookup, the fetch and the table
			// happen on the first request alone.
			if (!IsPostBack)
			{			 	
			 	string ZipCode = "";
				strSQL = "SELECT WeatherZipCode FROM user_weatherzip where UserID = '" + EscapeSql(strUserID) + "'";
				rt =db.FillDataReader(strSQL);
				if (rt.Read())
					ZipCode = rt[0].ToString();
				else 
					ZipCode = strMyZip;
				rt.Close();
			 		
				// Hides the banner once the zip code is known, before the feed is fetched, so the
				// error box or the table is what remains visible.
				Response.Write("<script>loading.style.display='none'</script>");

				WebClient client = new WebClient();
				// The configured setting is a format string, and the zip code fills its {0} slot.
				string weatherUrl = String.Format(System.Configuration.ConfigurationSettings.AppSettings["WeatherFeedURL"], ZipCode);
						
				// These start empty so that a failure at any step still leaves printable values
				// for the table below.
				string description = "";
				string rawForecast = "";
				string temp = "";
				string coditions = "";
				string forecast = "";
				string image = "";
			
				try
				{
					StreamReader sr = new StreamReader(client.OpenRead(weatherUrl));		
					string weather = sr.ReadToEnd();
				
					//forecast
					int pos1 = weather.IndexOf("<img src");
					// The +6 is the length of ")<br/>", so the slice includes that marker. For
					// example, pos1=100 and pos2=400 give a length of 306, which ends at index
					// 405, the last character of the marker.
					int pos2 = weather.IndexOf(")<br/>");
					rawForecast = weather.Substring(pos1,(pos2 - pos1 +6 ));				

					//icon
					pos1 = weather.IndexOf("<img src");
					pos2 = weather.IndexOf("/><br />");
					// Starts at the same "<img src" and the +2 keeps the "/>" that ends the image
					// tag.
					image = weather.Substring(pos1,(pos2 - pos1 + 2));	

					// Get the description...
					pos1 = weather.IndexOf("<description>");
					pos2 = weather.IndexOf("</description>");
					// Skips 32 characters from the start of "<description>". For example, pos1=50
					// and pos2=120 give Substring(82, 38), which stops just before
					// "</description>".
					description = weather.Substring(pos1 + 32, (pos2 - pos1 - 32) );

					// Get conditions....
					pos1 = weather.IndexOf("Current Conditions:</b><br />");
					// 29 is the length of "Current Conditions:</b><br />", so pos1 lands on the
					// first character after it. The next line needs at least 80 more characters,
					// or it throws.
					pos1 += 29;
					string city1 = weather.Substring(pos1, 80);				
					pos1 = city1.IndexOf(",");
					// In the 80-character window, text before the first comma becomes temp with
					// newlines removed, and text between that comma and "<BR" becomes the
					// conditions. For example, "A, B<BR..." gives temp "A" and conditions " B".
					temp = city1.Substring(0, pos1).Replace("\n","");			
					pos2 = city1.IndexOf("<BR");				
					city1 = city1.Substring(pos1 + 1, (pos2 - pos1 - 1));    						
					coditions = city1;	

					pos1 = rawForecast.IndexOf("<b>Forecast:</b>");
					pos2 = rawForecast.IndexOf("<a href");
					// Searches inside rawForecast, not the whole feed, and stops 7 characters
					// before "<a href". The label is then wrapped in its own font style.
					forecast = rawForecast.Substring(pos1,(pos2 - pos1 -7 ));											
					forecast = forecast.Replace("<b>Forecast:</b>","<b><font style='font-family:arial;font-size:12px;color:#022F96'>Forecast:</b></font>");																				
					sr.Close();
				}
				catch(System.Exception)
				{
					// Any exception from the fetch or from an IndexOf that returned -1 lands here.
					// Fields assigned before the failure keep their values.
					Response.Write("<table><tr><td valign=top><img src='graphics/exclamation.jpg'></td><td><font face=verdana size=2>Error getting weather! <br><br>Check internet connection or check for valid zip code.</font></td></tr></table>");
				}
															
				// Written whether or not the feed succeeded, so an error box is followed by a
				// mostly empty table.
				Response.Write("<table border=0 style='color:#022F96;font-family:arial;font-size:14px;color:#022F96'>");		
				Response.Write("<tr><td></td><td colspan=2><b>" + description + "</b></td></tr>");	
				Response.Write("<tr><td></td><td width=20>" + image + "</td><td width=65%><font style='font-family:tahoma;font-size:22px;color:black'><b>" + coditions + "</font><br><font style='color:#022F96;font-family:arial;font-size:14px;color:black'>" + temp + "</font></td></tr>");			
				Response.Write("<tr><td></td><td colspan=2><font style='font-family:arial;font-size:11px;color:black'>" + forecast + "</font></td></tr>");
				Response.Write("</table>");			
			}				
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
