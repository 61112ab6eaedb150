/*
 * Backs a pop-up dialog that adds, edits or deletes one user_notes row for the UserID request
 * value, then reloads the opener's notes frame and closes itself. Page_Load fills the text box in
 * edit mode, and the button handlers build SQL with the helpers below and run it through
 * clsDatabaseStuff.
 */
namespace Intranet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class dlgNotes : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtNotes;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;

		/// <summary>
		/// Doubles backslashes and single quotes so the value fits inside a single-quoted MySQL
		/// literal, so it's becomes it''s; null gives an empty string.
		/// </summary>
		private static string SqlText(string value)
		{
			if(value == null)
				return "";
			return value.Replace("\\","\\\\").Replace("'","''");
		}

		/// <summary>
		/// Parsed numbers come back as digits and anything else as the keyword NULL, so "42" gives
		/// 42 and "abc" gives NULL.
		/// </summary>
		private static string SqlNumber(string value)
		{
			long lngValue;
			if(long.TryParse(value, out lngValue))
				return lngValue.ToString();
			return "NULL";
		}

		/// <summary>
		/// Apostrophes become %27 because the result is placed inside a single-quoted JavaScript
		/// string.
		/// </summary>
		private static string UrlArg(string value)
		{
			if(value == null)
				return "";
			return HttpUtility.UrlEncode(value).Replace("'","%27");
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Loads only on first display, so a postback keeps the text the user typed.
			if(! IsPostBack)
			{
				if(Request["fn"] == "edit")
				{
					string strSql;
					MySql.Data.MySqlClient.MySqlDataReader dr;
					
					clsDatabaseStuff objDB = new clsDatabaseStuff ();
					strSql = "select Noteid,NoteDate,NoteText from user_notes where noteid = " + SqlNumber(Request["id"]) + " and UserID = @UserID";
					dr = objDB.FillDataReader(strSql, new MySql.Data.MySqlClient.MySqlParameter("@UserID", Request["UserID"]));
					// If no note matches both id and UserID, the box stays empty.
					if(dr.Read())
					{
						txtNotes.Text = dr["NoteText"].ToString();
					}
					dr.Close();
					headertext.InnerHtml = "Edit Note";
				}
				else
				{
					headertext.InnerHtml = "Add Note";
				}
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			string strSql;
			clsDatabaseStuff objDB = new clsDatabaseStuff ();
			// Updates are limited to the matching ID and UserID, while an insert stamps NoteDate
			// with the server's now().
			if(Request["fn"] == "edit")
			{
				Response.Write ("<script>opener.top.parent.fr_main.closeDialog()</script>");
				strSql = "update user_notes set NoteText='" + SqlText(txtNotes.Text) + "' where NoteID = " + SqlNumber(Request["ID"]) + " and UserID = @UserID";
				objDB.ExecuteSQL(strSql, new MySql.Data.MySqlClient.MySqlParameter("@UserID", Request["UserID"]));
				// Reloads the opener's notes list for the same user before closing this window.
				Response.Write ("<script>opener.document.frames['fr_modNotes'].location.href='modNotes.aspx?userid=" + UrlArg(Request["UserID"]) + "'</script>");
				Response.Write ("<script>window.close()</script>");
			}
			else
			{
				strSql = "insert into user_notes(UserID,NoteDate,NoteText)"+
					"values('" + SqlText(Request["UserID"]) + "',now(),'" + SqlText(txtNotes.Text)+ "')";
				objDB.ExecuteSQL(strSql);
				Response.Write ("<script>opener.document.frames['fr_modNotes'].location.href='modNotes.aspx?userid=" + UrlArg(Request["UserID"]) + "'</script>");
				Response.Write ("<script>window.close()</script>");
				Response.Write ("<script>opener.top.parent.fr_main.closeDialog()</script>");
			}
		}

		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			string strSql;
			clsDatabaseStuff objDB = new clsDatabaseStuff ();
			
			// A non-numeric ID yields noteid=NULL, which matches no row, so nothing is deleted.
			strSql = "delete from user_notes where noteid=" + SqlNumber(Request["ID"]) + " and UserID = @UserID";
			objDB.ExecuteSQL(strSql, new MySql.Data.MySqlClient.MySqlParameter("@UserID", Request["UserID"]));

			Response.Write ("<script>opener.document.frames['fr_modNotes'].location.href='modNotes.aspx?userid=" + UrlArg(Request["UserID"]) + "'</script>");
			Response.Write ("<script>window.close()</script>");
		}
	}
}
