/*
 * Lets a user choose which active users are their contacts. The first load lists every active user
 * except "guest" and the user in the "userid" query value, and it marks those already in that
 * user's contact list. Saving deletes the user's whole contact list and then inserts one row for
 * each checked item. It then reloads the opener's contacts frame and closes the window.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Intranet
{
	/// <summary>
	/// Summary description for m_edit_contacts.
	/// </summary>
	public class m_edit_contacts : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Button cmdSave;
		/// <summary>
		/// Each item holds a CheckBox1 and a hidden contactid. cmdSave_Click finds both by ID.
		/// </summary>
		protected System.Web.UI.WebControls.Repeater R1;
		
	
	
		private void Page_Load(object sender, System.EventArgs e)
		{

				// Binding only on the first request lets the repeater rebuild from view state on
				// postback. The checkbox states the user set then survive until cmdSave_Click
				// reads them.
				if (!IsPostBack)
				{
					
					MySql.Data.MySqlClient.MySqlDataReader myReader;
					string strSql = "";
					string x = "\"";
			
					clsDatabaseStuff mydb = new clsDatabaseStuff();
		
					// The LEFT OUTER JOIN leaves IsSelected null for users who are not contacts.
					// In MySQL, DESC ordering puts nulls last, so current contacts are listed
					// first and each group is sorted by first name.
					strSql = "SELECT User_Info.UserID, IM_Contacts.ContactID AS 'IsSelected', User_Info.FName,User_Info.LName FROM User_Info LEFT OUTER JOIN IM_Contacts ON  User_Info.UserID = IM_Contacts.ContactID AND  IM_Contacts.UserID LIKE '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["userid"] ?? "") + "' WHERE  User_Info.UserID != 'guest' AND User_Info.Active = 'Y' AND User_Info.UserID  <> '" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["userid"] ?? "") + "'  ORDER BY IM_Contacts.ContactID DESC,User_Info.FName";
					
					myReader = mydb.FillDataReader(strSql);

						
					R1.DataSource = myReader; 
					R1.DataBind();
					myReader.Close();
	 
				}
		}

	
		
		/// <summary>
		/// DBNull means no matching IM_Contacts row, so it returns false. Any other value, such as
		/// a ContactID, returns true.
		/// </summary>
		public bool IsSelected(object contactId)
		{
			if (contactId == System.DBNull.Value) return false;
			return true;
			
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
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Replaces the list rather than comparing it. For example, if "ann" checks "bob" and
		/// "carl", this runs one DELETE and two INSERTs, and unchecked users simply are not
		/// reinserted.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff mydb = new clsDatabaseStuff();
			
			string strSQL = "";
			strSQL = "DELETE FROM IM_Contacts WHERE UserID ='" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["userid"] ?? "") + "'";

			mydb.ExecuteSQL(strSQL);

			foreach (RepeaterItem Item in R1.Items)
			{
				CheckBox chk = (CheckBox)Item.FindControl("CheckBox1");
				HtmlInputHidden cid = (HtmlInputHidden)Item.FindControl("contactid");

				if (chk.Checked)
				{
				strSQL = "INSERT INTO im_contacts(UserID,ContactID) VALUES('" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(Request["userid"] ?? "") + "','"+ MySql.Data.MySqlClient.MySqlHelper.EscapeString(cid.Value ?? "") +"')";
				mydb.ExecuteSQL(strSQL);
				}
			}

				
			// Reloads the opener's fr_contacts frame so it shows the new list, then closes this
			// popup.
			Response.Write("<script>opener.frames['fr_contacts'].location.reload();window.close();</script>");

		}
	}
}	
