/*
 * Shows one user's notes in a grid and can delete a note first. OnInit calls InitializeComponent,
 * which attaches Page_Load. On each request Page_Load handles a delete when asked, then on the
 * first load it reads that user's notes and binds them to dgNotes.
 */
namespace Intranet
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using  MySql.Data.MySqlClient;

	/// <summary>
	/// Summary description for Notes.
	/// </summary>
	public class modNotes : System.Web.UI.Page
	{

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgNotes;

		#region " Windows Form Designer generated code "

		private void Page_Load(object sender, System.EventArgs e)
		{

			string SQL="";
			MySqlDataReader DataReader; //This is the actual recordset used to retrieve the data.
			string dblQuotes = Convert.ToString('"');
			clsDatabaseStuff DBActions = new clsDatabaseStuff();

			if (Request["fn"]!=null)
			{
				// This runs before the listing, so on a first load the deleted note is already
				// gone from the grid.
				if (Request["fn"] == "delete"){
					// The row must match both the note ID and the UserID, so a note is deleted
					// only under its owner's ID.
					SQL = "delete from user_notes where noteid='" + MySqlHelper.EscapeString(Request["ID"] ?? "") + "' and UserID = @UserID";
					DBActions.ExecuteSQL(SQL, new MySqlParameter("@UserID", Request["UserID"]));
				}
			}



			if (!this.IsPostBack){

				// Newest note IDs come first, and the note date breaks ties.
				SQL = "SELECT NoteID,NoteText,NoteDate FROM user_notes WHERE UserID='" + MySqlHelper.EscapeString(Request["UserID"] ?? "") +"' ORDER BY NoteID DESC,NoteDate DESC";
				DataReader = DBActions.FillDataReader(SQL);
				dgNotes.DataSource = DataReader;
				dgNotes.DataBind();
				// DataBind reads the whole reader, so it is closed only after binding.
				DataReader.Close();

			}
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}


		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
