/*
 * Lists the applications of type External, showing at most the first 50 characters of each URL.
 * fn=updated, sent by the edit page after a save, shows an alert. SetItem empties one cell on rows
 * whose second cell reads "None Selected", the name the edit page writes when it clears an
 * application.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for external_apps.
	/// </summary>
	public class external_apps : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.Button cmdBack;
		protected System.Web.UI.WebControls.DataGrid dg;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            string sSQL = "";
            clsDatabaseStuff myDB = new clsDatabaseStuff();

            if (Request["fn"] != null && Request["fn"] == "updated") 
                Response.Write("<script>alert('Application updated!')</script>");

            if (!IsPostBack)
            {
                // left(appurl,50) shortens only the value shown; the stored URL is unchanged.
                sSQL = "select cid,appid,appgroup,apptype,appname,appdesc,left(appurl,50) as appurl "
                    + " from applications where apptype = 'External' order by appid";

                MySql.Data.MySqlClient.MySqlDataReader drExternal = myDB.FillDataReader(sSQL);
                dg.DataSource = drExternal;
                dg.DataBind();
                drExternal.Close();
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
			this.cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		public void SetItem(object sender, DataGridItemEventArgs e)
		{
            // Rows without that name are left as bound.
            if (e.Item.Cells[1].Text.Equals("None Selected")) 
                e.Item.Cells[5].Text = "";
		}

		#region External Button Functions
		private void cmdBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("security.aspx?fn=setTabAppAccess");
		}
		#endregion

	}
}
