/*
 * Imports employee records from an uploaded comma-separated text file into the user tables. On
 * first load Page_Load emits a validateForm script that posts the form back with fn=import, and
 * any request carrying that flag runs Import_Click. Import_Click saves the upload under the
 * application cache path and reads the current user count and the seat limit. It then processes
 * the file one line at a time: it creates missing groups, updates existing users, and inserts new
 * ones until the limit is reached. Results are reported only through the visibility and text of
 * the labels.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing.Imaging;
using ChartDirector;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class m_import_users : System.Web.UI.Page
	{
		/// <summary>
		/// Upload control; the client script in litJS checks its value, under the name FileName,
		/// before submitting.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputFile FileName;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Label lblMaxUser;
		protected System.Web.UI.WebControls.Label lblSuccessAdded;
		protected System.Web.UI.WebControls.Label lblSuccessUpdated;
		/// <summary>
		/// Receives the client-side validation script built on first load.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.WebControls.Label lblMessageImporting;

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

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Every result label starts hidden on each request, and Import_Click turns on only the
			// ones that apply.
			lblError.Visible = false;
			lblMaxUser.Visible = false;
			lblSuccessAdded.Visible = false;
			lblSuccessUpdated.Visible = false;
			if(!IsPostBack)
			{
				lblError.Visible = false;
				lblMaxUser.Visible = false;
				// The form action carries the caller's UserID, URL-encoded and empty when absent,
				// plus fn=import, which is what makes the next request run the import.
				litJS.Text = "<script>function validateForm(){if(document.Form1.FileName.value==''){ alert('Please select an import file!');return false}\telse {blinkit();divMsg.style.display='none';divImporting.style.display='';document.Form1.action='users_import.aspx?userid=" + HttpUtility.UrlEncode(Request["UserID"] ?? "") + "&fn=import'; document.Form1.submit()}}</script>";
			}
			// Runs for a postback or a plain GET alike, as long as the request carries fn=import.
			if(Request["fn"] == "import")
				Import_Click();
		
		}
		public void Import_Click()
		{
			string strSQL;
			string _strDQ = "" + '"';
            clsDatabaseStuff dbConnection = new clsDatabaseStuff();
			string _path = AppDomain.CurrentDomain.SetupInformation.CachePath;
			string _cType = FileName.PostedFile.ContentType;
			string extension = FileName.PostedFile.ContentType;
			// Only a text/plain content type with a non-empty body is processed; anything else
			// shows lblError and returns without touching the database.
			if(extension != "text/plain")
				lblError.Visible = true;
			else
			{
				if(FileName.PostedFile.ContentLength == 0)
					lblError.Visible = true;
				else
				{
					//Save the file on the web server
					FileName.PostedFile.SaveAs(_path + "\\import.txt");
			    
					//Get user count
					strSQL = "SELECT Count(*) As Cnt FROM User_Info WHERE UserID != 'Admin' And UserID != 'guest' ";
					// Admin and guest are left out of the count, so they never use up seats
					// against the limit below.
					MySqlDataReader dbData = dbConnection.FillDataReader(strSQL);
					dbData.Read();
					int userCount = Convert.ToInt16(dbData["Cnt"]);
					dbData.Close();
					
					//Get Max User Count
					strSQL = "SELECT LKey FROM intranet";
					dbData = dbConnection.FillDataReader(strSQL);
					dbData.Read();
					string _strMaxUserLKey = dbData["LKey"].ToString();
					// LKey is read as the seat limit; Convert.ToInt16 throws for non-numeric text
					// or anything outside -32768..32767, and nothing here catches it.
					int maxUserCount = Convert.ToInt16(_strMaxUserLKey);
					dbData.Close();

					//Open a stream reader to read the file.
					StreamReader sr = new StreamReader(_path + "\\import.txt");
					int recCount = 0;
					int insertCount = 0;
					// Holds distinct updated user IDs, so a user repeated in the file counts once
					// in the updated total.
					ArrayList al = new ArrayList();
					//insert each line into the database
					while(sr.Peek() != -1)
					{
						string oneLine = sr.ReadLine();
						// Fields are positional: user ID, first name, last name, title, email,
						// phone, group; a line with fewer than seven fields throws inside the try
						// and ends the import.
						string[] lineFields = oneLine.Split(',');
						try
						{
							// The user ID is stripped of a set of punctuation, loses apostrophes
							// and double quotes, and has each backslash turned into 999, which
							// user_edit turns back into a backslash for display.
							string _userid = Regex.Replace(lineFields[0], "[`]|[~]|[!]|[@]|[#]|[$]|[%]|[&]|[*]|[(]|[)]|[+]|[=]|[{]|[}]|[[]|[]]|[|]|[:]|[;]|[<]|[>]|[!]|[?]|[/]","").Replace("'","''").Replace(_strDQ, "").Replace("^","").Replace(",","").Replace(@"\","999").Replace("'","");
							// Apostrophes are removed before SqlEscape runs, so here it only
							// doubles backslashes.
							string _fname = SqlEscape(lineFields[1].Replace("'",""));
							string _lname = SqlEscape(lineFields[2].Replace("'",""));
							string _title = SqlEscape(lineFields[3].Replace("'",""));
							string _email = SqlEscape(lineFields[4].Replace("'",""));
							string _phone = SqlEscape(lineFields[5].Replace("'",""));
							string _group = SqlEscape(lineFields[6].Replace("'",""));
							string _groupID = "";
							strSQL = "select groupdesc,groupid from user_group where groupdesc ='" + _group + "'";
							dbData = dbConnection.FillDataReader(strSQL);
							// A group name not yet in user_group is inserted and then read back by
							// name to get its generated GroupID.
							if(dbData.Read())
							{
								_groupID = dbData["groupid"].ToString();
							}
							else
							{
								strSQL = "insert into user_group(GroupID,GroupDesc) select null,'" + _group + "'";
								dbConnection.ExecuteSQL(strSQL);
								strSQL = "select groupid from user_group where groupdesc ='" + _group + "'";
								MySqlDataReader dbData2 = dbConnection.FillDataReader(strSQL);
								dbData2.Read();
								_groupID = dbData2["groupid"].ToString();
								dbData2.Close();
							}
							dbData.Close();
								//See if the user currently exists
							strSQL = "SELECT UserID FROM user_Info WHERE UserID = '" + _userid + "'";
							dbData = dbConnection.FillDataReader(strSQL);
							bool _bExists = false;
							if(dbData.Read())
								_bExists = true;
							else
								_bExists = false;
							dbData.Close();
							if(_bExists)
							{
								//UPDATE
								strSQL = "UPDATE user_info SET LName='" + _lname + "',FName='" + _fname + "',                     Email='" + _email + "',Phone='" + _phone + "',Title='" + _title + "',                      GroupID= " + _groupID + " WHERE UserID = '" + _userid + "'";
								dbConnection.ExecuteSQL(strSQL);
								if(!al.Contains(_userid))
									al.Add(_userid);
							}
							else
							{
								//INSERT
								//Check for License Key and stop inserting new users.
								recCount = recCount + 1;
								// recCount is incremented before the check, so with 48 existing
								// users and a limit of 50 the third new row gives 3 + 48 = 51 > 50
								// and stops after two inserts; rows already written stay, and
								// updates are never limited.
								if(recCount + userCount > maxUserCount)
								{
									sr.Close();
									lblMaxUser.Visible = true;
									lblSuccessUpdated.Text = "Employee records updated: " + al.Count;
									lblSuccessAdded.Text = "Employee records added: " + insertCount;
									lblSuccessUpdated.Visible = true;
									lblSuccessAdded.Visible = true;
									return;
								}
								strSQL = "INSERT INTO user_info(UserID,FName,LName,Active,Email,Phone,Title,GroupID) VALUES('" + _userid + "','" + _fname + "','" + _lname + "','Y','" + _email + "','" + _phone + "','" + _title + "'," +  _groupID + ")";
								dbConnection.ExecuteSQL(strSQL);
								// Copies admin's portal rows to the new user, skipping any portal
								// ID the user already has.
								strSQL = "insert into user_portals(UserID,viewid,portalid,x,y,width,height,portalname) select '" + _userid + "',viewid,portalid,x,y,width,height,portalname from user_portals where userid = 'admin' and portalid not in(select portalid from user_portals where userid='" + _userid + "')";
								dbConnection.ExecuteSQL(strSQL);
								insertCount = insertCount + 1;
							}
						}
						catch(Exception ex)
						{
							// Any failure on a line shows lblError and stops; lines before it
							// remain in the database and no counts are shown.
							lblError.Visible = true;
							sr.Close();
							return;
						}
					}
					sr.Close();

					//Give Success message
					if(!lblError.Visible)
					{
						// Reached only when the whole file was read; the totals come from al and
						// insertCount.
						lblSuccessUpdated.Text = "Employee records updated: " + al.Count;
						lblSuccessAdded.Text = "Employee records added: " + insertCount;
						lblSuccessUpdated.Visible = true;
						lblSuccessAdded.Visible = true;
					}
				}
			}
			return;
		}

		/// <summary>
		/// Doubles backslashes and apostrophes for use inside single-quoted SQL literals, and null
		/// becomes an empty string; O'Brien becomes O''Brien.
		/// </summary>
		private static string SqlEscape(string value)
		{
			if(value == null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}
	}
}
