/*
 * Edits the single note a user keeps per contact per date. The first load and cmdGo_Click both
 * turn a date into an unpadded year-month-day string, set up the client date picker through
 * litNoteDate, and fill txtNote with any note stored for that user, contact and date.
 * cmdSave_Click replaces that date's note, stamps the contact's last activity time, and hands the
 * request on to the notes list page.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MySql.Data.MySqlClient;

namespace Intranet
{
	/// <summary>
	/// Summary description for dlgContactNotesAdd.
	/// </summary>
	public class dlgContactNotesAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdGo;
		protected System.Web.UI.WebControls.TextBox txtNote;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		/// <summary>
		/// Receives the script text that sets up the notedate date picker, with or without a preset
		/// date.
		/// </summary>
		protected System.Web.UI.WebControls.Literal litNoteDate;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				clsDatabaseStuff clsDB = new clsDatabaseStuff();

				txtNote.Text = "";

			
				string SqlStr = "";
				MySqlDataReader DR;
				string NoteDate = "";
				// UserID must be present in the request; calling ToString on a missing value
				// throws.
				string UserID =  Request["UserID"].ToString();
				if(Request["dte"] != null)
				{
					System.DateTime dt = Convert.ToDateTime(Request["dte"]);
					string yr = dt.Year.ToString();
					string mn = dt.Month.ToString();
					string dy = dt.Day.ToString();
					// Month and day are not zero-padded: month 3 and day 7 yield yr-3-7. Save and
					// cmdGo_Click build the same format, so lookups and saves agree.
					NoteDate = yr + "-" + mn + "-" + dy;

					// The picker expects month-day-year, so the same parts are passed in that
					// order as its preset value.
					this.litNoteDate.Text = "DateInput('notedate', true, 'MM-DD-YYYY','"+ mn + "-" + dy + "-"+yr+"')";

				}
				else
				{
					// With no dte the picker gets no preset and the note looked up is today's.
					this.litNoteDate.Text = "DateInput('notedate', true, 'MM-DD-YYYY')";

					System.DateTime dt = Convert.ToDateTime(System.DateTime.Now);

					string yr = dt.Year.ToString();
					string mn = dt.Month.ToString();
					string dy = dt.Day.ToString();
					NoteDate = yr + "-" + mn + "-" + dy;
				}
				string CID = Request["cid"];
                
				SqlStr = "SELECT noteid,notetext "
					+ " FROM leadstracking_notes WHERE UserID = @UserID "
					+ "AND ContactID = @CID AND notedate = @NoteDate";
			
				DR = clsDB.FillDataReader(SqlStr, new MySqlParameter("@UserID", UserID), new MySqlParameter("@CID", CID), new MySqlParameter("@NoteDate", NoteDate));
	
				// Only the first matching row is shown; the box stays empty when none exists.
				if(DR.Read())
					txtNote.Text = DR["notetext"].ToString();

				DR.Close();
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
			this.cmdGo.Click += new System.EventHandler(this.cmdGo_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
		
			string SqlStr = "";
			clsDatabaseStuff clsDB = new clsDatabaseStuff();
			string CID = Request["cid"];
			string UserID = Request["UserID"];
			string nDate = Request["notedate"];

			/*======================================
			 * Lets Convert the date back to mysql friendly
			 * ======================================*/
			string str = nDate;
			string[] words = str.Split(',');
			string dtt = words[0];

			// The posted notedate must parse as a date; Convert.ToDateTime throws otherwise.
			System.DateTime dt = Convert.ToDateTime(nDate);
			
			string yr = dt.Year.ToString();
			string mn = dt.Month.ToString();
			string dy = dt.Day.ToString();
			string NoteDate = yr + "-" + mn + "-" + dy;

			// Deleting before inserting keeps one note per user, contact and date, so saving on an
			// existing date replaces its text.
			SqlStr = "delete from leadstracking_notes where notedate = @NoteDate AND UserID = @UserID AND ContactID = @CID";


			clsDB.ExecuteSQL(SqlStr, new MySqlParameter("@NoteDate", NoteDate), new MySqlParameter("@UserID", UserID), new MySqlParameter("@CID", CID));


			SqlStr = "insert into leadstracking_notes(userid,notedate,notetext,contactid) values(@UserID,@NoteDate,@NoteText,@CID)";

			// Single quotes and line breaks are stripped from the note text before it is stored.
			clsDB.ExecuteSQL(SqlStr, new MySqlParameter("@UserID", UserID), new MySqlParameter("@NoteDate", NoteDate),
				new MySqlParameter("@NoteText", txtNote.Text.Replace("'","").Replace("\r","").Replace("\n","")), new MySqlParameter("@CID", CID));

			SqlStr = "update leadstracking_contacts set lastactivitydate=now() where UserID = @UserID and contactid = @CID";

            
			// Marks the contact as touched now, whichever date the note was filed under.
			clsDB.ExecuteSQL(SqlStr, new MySqlParameter("@UserID", UserID), new MySqlParameter("@CID", CID));
			
			
			// Server.Transfer runs the list page within this same request, passing user, contact
			// and name values on its query string.
			Server.Transfer("dlgContactNotesDisplay.aspx?userid=" + Request["UserID"] + "&cid=" + CID + "&fname="+Request["fname"]+"&lname="+Request["lname"]);

		}

		private void cmdGo_Click(object sender,System.EventArgs e)
		{
			string CurrentValue;
			CurrentValue = Request["notedate"];
			// Echo the posted date back as the picker's preset so the chosen date stays shown
			// after the postback.
			this.litNoteDate.Text = "DateInput('notedate', true, 'MM-DD-YYYY','" + CurrentValue + "')";



			clsDatabaseStuff clsDB = new clsDatabaseStuff();
			MySqlDataReader DR;

			System.DateTime dt = Convert.ToDateTime(Request["notedate"]);
			string yr = dt.Year.ToString();
			string mn = dt.Month.ToString();
			string dy = dt.Day.ToString();
			string NoteDate = yr + "-" + mn + "-" + dy;


			// Clear first so a date with no stored note shows an empty box rather than the
			// previous date's text.
			txtNote.Text = "";

			string CID = Request["cid"];
			string UserID =  Request["UserID"];
                
			string SqlStr = "SELECT noteid,notetext "
				+ " FROM leadstracking_notes WHERE UserID = @UserID "
				+ "AND ContactID = @CID AND notedate = @NoteDate";
			
			DR = clsDB.FillDataReader(SqlStr, new MySqlParameter("@UserID", UserID), new MySqlParameter("@CID", CID), new MySqlParameter("@NoteDate", NoteDate));
	
			if(DR.Read())
				txtNote.Text = DR["notetext"].ToString();

			DR.Close();
			
        }

	}
}
