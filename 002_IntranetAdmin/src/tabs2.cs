using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

//uses MySql

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for tabs.
	/// </summary>
	public class tabs2 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgTabs;
		protected System.Web.UI.WebControls.Button cmdAdd;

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
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			clsDatabaseStuff dbobj = new clsDatabaseStuff();

			
			if(!IsPostBack)
			{
				// Deletion is driven by the query string, as in fn=delete&TabID=7, on a GET. A
				// non-numeric TabID skips the delete, and the grid is still bound.
				if(Request["fn"]=="delete")
				{
					int iTabID;
					if(int.TryParse(Request["TabID"], out iTabID))
					{
						string sSQL="DELETE FROM intranet_tabs WHERE TabID=" + iTabID;
						dbobj.ExecuteSQL(sSQL);
					}
				}
					
				MySql.Data.MySqlClient.MySqlDataReader dr = dbobj.FillDataReader("SELECT TabID,TabDesc,Page   FROM intranet_tabs");
				dgTabs.DataSource=dr;
				dgTabs.DataBind();
				dr.Close();
			}
		}

		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			// The whole query string is forwarded so Key, Colors and UserID reach tabs_add.
			Response.Redirect("tabs_add.aspx?" + Request.QueryString);
		}
	}
}
