/*
 * Edits or clears one external application slot and keeps its matching portal row in step. The
 * first load reads the slot's name, description and URL by AppID. Save either resets the slot to
 * "None Selected" and empties the portal's description and group, or writes the new values and
 * sets the portal description from the name. It then returns to the list with fn=updated.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	/// <summary>
	/// Summary description for external_apps_edit.
	/// </summary>
	public class external_apps_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Label lblAppNum;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.TextBox txtURL;
		protected System.Web.UI.WebControls.CheckBox chkClear;
		protected System.Web.UI.WebControls.Button cmdSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
                    if (!IsPostBack)
                    {
                        // The request value is HTML-encoded before it goes into the label; request
                        // keys match regardless of case, so ID and id read the same value.
                        lblAppNum.Text = HttpUtility.HtmlEncode(Request["ID"]);
                        clsDatabaseStuff myDB = new clsDatabaseStuff();
                        MySql.Data.MySqlClient.MySqlDataReader rdr;
                        String sSQL = "";
                        sSQL = "SELECT AppName, AppDesc, AppURL FROM applications WHERE AppType = 'External' and AppID = @id";
                        rdr = myDB.FillDataReader(sSQL, new MySqlParameter("@id", Request["id"]));
                        // Expects a matching External row, since the columns are read without
                        // testing the result of Read.
                        rdr.Read();
                        txtName.Text = rdr["AppName"].ToString();
                        txtDesc.Text = rdr["AppDesc"].ToString();
                        txtURL.Text = rdr["AppURL"].ToString();
                        rdr.Close();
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
			this.chkClear.CheckedChanged += new System.EventHandler(this.chkClear_CheckedChanged);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("external_apps.aspx");
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			clsDatabaseStuff myClsDB = new clsDatabaseStuff();
			string sSQL = "", sSQLPortals = "";

			if (chkClear.Checked)
			{
				sSQL = "UPDATE applications SET "
					+ " AppName='None Selected',         "
					+ "AppDesc ='-',          "
					+ "AppURL ='-' "
					+ " WHERE AppType = 'External' AND AppID = @id";

				// The portal row is tied to the application by name: AppID 3 maps to PortalName
				// modApp3.
				sSQLPortals = "update portals set PortalDesc = null ,GroupID = null where" + 
					" PortalName = @PortalName";

				myClsDB.ExecuteSQL(sSQL, new MySqlParameter("@id", Request["id"]));
				myClsDB.ExecuteSQL(sSQLPortals, new MySqlParameter("@PortalName", "modApp" + Request["id"]));

			}
			else
			{
				sSQL = "UPDATE applications SET "
					+ " AppName=@AppName, "
					+ "        AppDesc =@AppDesc, "
					+ "         AppURL =@AppURL "
					+ " WHERE AppType = 'External' AND AppID = @id";

				// GroupID is set to 10 whenever an application is saved and back to null when it
				// is cleared.
				sSQLPortals = "update portals set PortalDesc = @PortalDesc,GroupID = 10 where" +
					" PortalName = @PortalName";

				// Saving the name "None Selected" without ticking Clear writes nothing, yet still
				// redirects with fn=updated.
				if (txtName.Text != "None Selected")
				{
					myClsDB.ExecuteSQL(sSQL,
						new MySqlParameter("@AppName", txtName.Text),
						new MySqlParameter("@AppDesc", txtDesc.Text),
						new MySqlParameter("@AppURL", txtURL.Text),
						new MySqlParameter("@id", Request["id"]));
					// Apostrophes are removed from the name only for the portal description; the
					// application row keeps them.
					myClsDB.ExecuteSQL(sSQLPortals,
						new MySqlParameter("@PortalDesc", txtName.Text.Replace("'", "")),
						new MySqlParameter("@PortalName", "modApp" + Request["id"]));
				}
			}

			Response.Redirect("external_apps.aspx?fn=updated");
		}

		#region Window Options
		/// <summary>
		/// Disables the three text boxes while Clear is ticked, since clearing ignores what they
		/// hold.
		/// </summary>
		private void chkClear_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkClear.Checked)
			{
				txtDesc.Enabled = false;
				txtName.Enabled = false;
				txtURL.Enabled = false;
			}
			else
			{
				txtDesc.Enabled = true;
				txtName.Enabled = true;
				txtURL.Enabled = true;
			}
		}
		#endregion
	}
}
