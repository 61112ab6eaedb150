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
	/// Summary description for modContacts.
	/// </summary>
	public class modContacts : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dg;
		protected System.Web.UI.WebControls.Literal litFavorites;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//// have to select each piece of data, just using * brings back messed up entries
			string strSQL;
			MySqlDataReader dr; 
			clsDatabaseStuff dbs = new clsDatabaseStuff();
			// The delete runs on any request with fn=delete, postbacks included, before the list
			// is read. It matches on UserID as well, so only the caller's own contact goes. A bad
			// ID becomes 0.
			if (Request["fn"] != null && Request["fn"] =="delete")
			{
				int contactId;
				int.TryParse(Request["ID"], out contactId);
				strSQL ="delete from user_contacts where contactid=" + contactId +
					" and UserID = '" + MySqlHelper.EscapeString(Request["UserID"] ?? "") + "'";
				dbs.ExecuteSQL(strSQL);
			}
			////get all the contacts for the users
			if (!this.IsPostBack)
			{
				// Only the requesting UserID's contacts are read, ordered by first name and then
				// last name.
				strSQL = "SELECT UserID,ContactID,FName,LNAme,Address,City,State,Zip,Phone,Fax,Mobile,Email,Notes FROM user_contacts " +
					"WHERE UserID = '" + MySqlHelper.EscapeString(Request["UserID"] ?? "") + "' " +
					"ORDER By FName,LName" ;
				dr = dbs.FillDataReader(strSQL);

				//And bind it to the datagrid component.
				dg.DataSource=dr;
				// Binding reads the whole forward-only reader, so it has to finish before the
				// Close below.
				dg.DataBind();


				dr.Close();
			}
			//message if this is the guest account
			if (Request["UserID"].StartsWith("guest"))
				litFavorites.Text = "<table cellpadding=3 width=100%><tr><td><table><tr><td valign=top><img src='graphics/exclamation.jpg'></td><td><font color=red><b>Feature Disabled for Guest Account!</td></tr><tr><td valign=top></td><td style='font-size:10px'>Add a personalized list of contacts. Keep phone numbers and contact info for people you need to communicate with! You must sign up for an account to use this feature. Contact phonebank for more help</td></tr></table></td></tr></table>";

		
		}

		/// <summary>
		/// This re-reads the same user's contacts, ordered by the grid's sort expression, and
		/// rebinds the grid.
		/// </summary>
		public void dg_SortClick(Object sender, DataGridSortCommandEventArgs e) {
			string strSQL;
			clsDatabaseStuff dbs = new clsDatabaseStuff();
				strSQL = "SELECT UserID,ContactID,FName,LNAme,Address,City,State,Zip,Phone,Fax,Mobile,Email,Notes FROM user_contacts " +
				"WHERE UserID = '" + MySqlHelper.EscapeString(Request["UserID"] ?? "") + "'  ORDER BY " + e.SortExpression + " ";
			MySqlDataReader dr;
			dr = dbs.FillDataReader(strSQL);

			//And bind it to the datagrid component.
			dg.DataSource=dr;
			// The rebind replaces whatever rows the grid showed before the sort.
			dg.DataBind();


			dr.Close();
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
