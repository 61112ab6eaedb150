/*
 * Lists one user's notes on one contact, newest first, and lets them remove one, add one or close
 * the window. Deletion is driven by the query string (fn=delete with an ID) rather than a button,
 * while the add and close buttons pass the user and contact on to the add page or back to the lead
 * tracking frame.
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
	/// Summary description for dlgContactNotesDisplay.
	/// </summary>
	public class dlgContactNotesDisplay : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.HtmlControls.HtmlGenericControl headertext;
		protected System.Web.UI.WebControls.Button cmdClose;
		protected System.Web.UI.WebControls.DataGrid dg;
		
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			/*=======================================
			 * User Deleted a Note
			 * =======================================*/
			string SqlStr = "";
			clsDatabaseStuff clsDB = new clsDatabaseStuff();
			string UserID = Request["UserID"].ToString();
			// This runs on every request, postbacks included, since it sits outside the IsPostBack
			// check; the where clause limits the delete to a note belonging to this user and
			// contact.
			if(Request["fn"] != null)
			{
				if(Request["fn"] == "delete")
				{
				SqlStr = "delete from leadstracking_notes where noteid=@ID AND UserID = @UserID AND ContactID = @CID";
				clsDB.ExecuteSQL(SqlStr, new MySqlParameter("@ID", Request["ID"]), new MySqlParameter("@UserID", UserID), new MySqlParameter("@CID", Request["cid"]));
				}

			}

			if(!Page.IsPostBack)
			{
				string CID = Request["cid"];
                             
				MySqlDataReader DR;
                
            
				SqlStr = "SELECT NoteID,NoteDate,NoteText "
					+ " FROM leadstracking_notes WHERE UserID = @UserID "
					+ "AND ContactID = @CID ORDER By NoteDate DESC";

            
				DR = clsDB.FillDataReader(SqlStr, new MySqlParameter("@UserID", UserID), new MySqlParameter("@CID", CID));
				
				// The grid reads the rows during DataBind, so the reader is closed only after
				// binding; closing it also closes its connection, because FillDataReader opens it
				// with CloseConnection.
				dg.DataSource = DR;   
				dg.DataBind();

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
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

        
		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			// Redirect ends this response and sends the browser to the add page for the same
			// contact and user.
			Response.Redirect("dlgContactNotesAdd.aspx?CID=" + Request["cid"] + "&Userid=" + Request["UserID"]+"&fname="+Request["fname"]+"&lname="+Request["lname"]);
		}

		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			// Reload the lead tracking frame in the opener's parent so it shows current notes,
			// then close this window.
			Response.Write("<script>opener.parent.document.frames['fr_modLeadTracking'].location.href='modLeadTracking.aspx?userid="+ Uri.EscapeDataString(Request["UserID"] ?? "") +"'</script>");
			Response.Write("<script>window.close()</script>");
		}
	}
}
