/*
 * Serves an intranet admin page with tabs for per-employee portal admin rights, application
 * access, the admin password and a licence key. On the first request, Page_Load fills the employee
 * and group lists and a grid of active applications. On every request it writes a script into
 * litSetTab that reopens the tab named by the posted hdnTab field, or by the fn query value.
 * Choosing an employee reads that user's admin_security rows into checkboxes, and cmdSave_Click
 * uses the same hdnTab value to pick which form it writes back. Each handler opens its own
 * clsDatabaseStuff instance, so no database state is shared across postbacks.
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
    public class security : System.Web.UI.Page
    {
        /// <summary>
        /// Server controls matched by field name to the controls declared in the page markup.
        /// </summary>
        protected Button cmdGroupAdmin;
        protected DropDownList lstEmployee;
        protected CheckBox chkAnnouncements;
        protected TextBox txtNewAdminPWD;
        protected TextBox txtKey;
        protected CheckBox chkNews;
        protected CheckBox chkCalendar;
        protected CheckBox chkDocuments;
        protected CheckBox chkQuickLinks;
        protected CheckBox chkPhotoAlbum;
        protected CheckBox chkReports;
        protected CheckBox chkCharts;
        protected Button cmdSave;
        protected CheckBox chkTabs;
        /// <summary>
        /// Target for status markup; the shown code never writes to it.
        /// </summary>
        protected HtmlGenericControl divMsg;
        /// <summary>
        /// Receives a script tag from Page_Load so the browser reopens the tab that was active
        /// before the postback.
        /// </summary>
        protected Literal litSetTab;
        protected RadioButton rdGroup;
        protected DropDownList lstAppGroup;
        protected RadioButton rdAppEmployee;
        protected DropDownList lstAppEmployee;
        protected CheckBox Checkbox1;
        protected CheckBox Checkbox3;
        protected CheckBox Checkbox2;
        protected CheckBox Checkbox5;
        protected CheckBox Checkbox4;
        protected RadioButton rdAppGroup;
        protected CheckBox Checkbox6;
        protected CheckBox Checkbox7;
        protected CheckBox Checkbox8;
        protected CheckBox Checkbox9;
        protected CheckBox chkMetrics;
        protected CheckBox chkKPI;
        protected Label lblError;
        protected TextBox txtConfirm;
        /// <summary>
        /// Its posted value decides both the tab restored in Page_Load and the branch taken in
        /// cmdSave_Click.
        /// </summary>
        protected HtmlInputHidden hdnTab;
        protected Button cmdAddNew;
        protected Button cmdAdd;
        protected DataGrid dg;

        /// <summary>
        /// These six values are passed together, in this order, to intranet.Decrypt when a key is
        /// entered; changing any of them changes how every entered key is read.
        /// </summary>
        string passPhrase  = "PASSPHRASE_PLACEHOLDER"; // can be any string
         string saltValue         = "SALT_PLACEHOLDER"; // can be any string
         string hashAlgorithm     = "SHA1"; // can be "MD5"
         int passwordIterations = 2; // can be any number
         string initVector        = "@1B2c3D4e5F6g7H8"; // must be 16 bytes
         int keySize              = 256;   // can be 192 or 128
    
        private void Page_Load(object sender, System.EventArgs e)
        {
            string sql="";

            clsDatabaseStuff intranet = new clsDatabaseStuff();
            if (!IsPostBack)
            {
                // Lists every user except guest and Admin, sorted by first name; the same query
                // feeds both employee lists.
                sql="SELECT UserID,CONCAT(Fname,' ',LName) As Name FROM user_info WHERE UserID !='guest' AND UserID !='Admin' ORDER BY fname" ;
                MySql.Data.MySqlClient.MySqlDataReader dr = intranet.FillDataReader(sql);
                lstEmployee.DataSource =dr;
                lstEmployee.DataValueField="UserID";
                lstEmployee.DataTextField="Name";
                lstEmployee.DataBind();
                // A blank first entry means no employee is selected at first; cmdSave_Click checks
                // for index 0 before showing its alert.
                lstEmployee.Items.Insert(0,"");
                dr.Close();

                // The query runs again because a data reader is forward-only and the first one was
                // used up by the previous bind and then closed.
                dr = intranet.FillDataReader(sql);
                lstAppEmployee.DataSource =dr;
                lstAppEmployee.DataValueField="UserID";
                lstAppEmployee.DataTextField="Name";
                lstAppEmployee.DataBind();
                lstAppEmployee.Items.Insert(0,"");
                dr.Close();

                sql="SELECT GroupID,GroupDesc FROM user_group ORDER BY GroupDesc";
                dr = intranet.FillDataReader(sql);
                lstAppGroup.DataSource =dr;
                lstAppGroup.DataValueField="GroupID";
                lstAppGroup.DataTextField="GroupDesc";
                lstAppGroup.DataBind();
                lstAppGroup.Items.Insert(0,"");
                dr.Close();


                 
                //Populate data grid
                try
                {
                    // Only applications marked active = 'Y' reach the grid.
                    sql = "select appid,appgroup,appname,appdesc,appurl,restricted,active from applications where active = 'Y' order by appname";
                    dr = intranet.FillDataReader(sql);
                    dg.DataSource = dr;
                    dg.DataBind();
                    dr.Close();
                }
                catch (Exception ex)
                {

                }

            }
            
            // Runs on every request, postbacks included; hdnTab is tested before fn, and only the
            // first match writes a script.
            if (Request["hdnTab"] == "AdminAccess")
                litSetTab.Text = "<script>setTabAdminAccess()</script>";

            else if (Request["hdnTab"] == "DataAccess")
                litSetTab.Text = "<script>setTabDataAccess()</script>";
            
            else if (Request["hdnTab"] == "ChangeAdminPWD")
                litSetTab.Text = "<script>setTabAdminPWD()</script>";

            else if (Request["fn"] =="setTabAppAccess")
                litSetTab.Text = "<script>setTabAppAccess()</script>";        
        }


        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so that Load and the button handlers are attached
            // before the base class raises any page events.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstEmployee.SelectedIndexChanged += new System.EventHandler(this.lstEmployee_SelectedIndexChanged);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.cmdAddNew.Click += new System.EventHandler(this.cmdAddNew_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// Refreshes the admin-rights checkboxes to show the rows stored for the newly chosen
        /// employee.
        /// </summary>
        private void lstEmployee_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string sql="";
            clsDatabaseStuff intranet = new clsDatabaseStuff();
            MySql.Data.MySqlClient.MySqlDataReader dr;
			// Joins admin_security to portals for the chosen user; single quotes in the value are
			// doubled to stay inside the SQL literal.
			sql="select portals.PortalID,PortalDesc from admin_security,portals where portals.portalid=admin_security.portalid and userid='" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "'";
            dr=intranet.FillDataReader(sql);
            
            // Every box is cleared first so that rights shown for the previous employee do not
            // carry over to this one.
            chkTabs.Checked=false;
            chkCalendar.Checked=false;
            chkReports.Checked=false;
            chkCharts.Checked=false;
            chkKPI.Checked=false;
            chkMetrics.Checked=false;
            chkNews.Checked=false;
            chkDocuments.Checked=false;
            chkQuickLinks.Checked=false;
            chkAnnouncements.Checked=false;
            chkPhotoAlbum.Checked=false;

            // Each row's PortalID is compared against ten fixed ids, the same pairs cmdSave_Click
            // inserts (e.g. 2 for Calendar, 24 for KPI); ids with no matching box are ignored.
            while (dr.Read())
            {
                
                if (Convert.ToInt16(dr["PortalID"])==2) chkCalendar.Checked=true;
				if (Convert.ToInt16(dr["PortalID"])==4) chkReports.Checked=true;
                if (Convert.ToInt16(dr["PortalID"])==10) chkCharts.Checked=true;
                if (Convert.ToInt16(dr["PortalID"])==24) chkKPI.Checked=true;
                if (Convert.ToInt16(dr["PortalID"])==11) chkMetrics.Checked=true;
                if (Convert.ToInt16(dr["PortalID"])==5) chkNews.Checked=true;
                if (Convert.ToInt16(dr["PortalID"])==8) chkDocuments.Checked=true;
                if (Convert.ToInt16(dr["PortalID"])==18) chkQuickLinks.Checked=true;
				if (Convert.ToInt16(dr["PortalID"])==22) chkAnnouncements.Checked=true;
                if (Convert.ToInt16(dr["PortalID"])==23) chkPhotoAlbum.Checked=true;
            }
            
            dr.Close();

            // The tabs right is stored as PortalID 0 and is looked up directly in admin_security,
            // without the join to portals.
            sql="select PortalID from admin_security where portalid=0  and userid='" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "'";
            dr=intranet.FillDataReader(sql);
            if (dr.Read()) chkTabs.Checked=true;
            dr.Close();
        }

		private void cmdSave_Click(object sender, System.EventArgs e)
        {
            string sql="";
            clsDatabaseStuff intranet = new clsDatabaseStuff();

            // hdnTab tells which tab's form was submitted; any value other than AdminAccess or
            // ChangeAdminPWD is treated as a key entry.
            if (hdnTab.Value == "AdminAccess")
            {

                // The user's existing rights are all deleted and one row is inserted per checked
                // box, so unchecking a box removes that right. With the blank entry selected the
                // value is empty, so these statements target userid '' and no alert is shown.
                sql = "DELETE FROM admin_security WHERE userid='" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "'";
             
                intranet.ExecuteSQL(sql);

                if (chkCalendar.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',2)";
                    intranet.ExecuteSQL(sql);
                }
                if (chkReports.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',4)";
                    intranet.ExecuteSQL(sql);
                }
                if (chkKPI.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',24)";
                    intranet.ExecuteSQL(sql);
                }
                if (chkMetrics.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',11)";
                    intranet.ExecuteSQL(sql);
                }
                if (chkCharts.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',10)";
                    intranet.ExecuteSQL(sql);
                }
                if (chkNews.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',5)";
                    intranet.ExecuteSQL(sql);
                }
                if (chkDocuments.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',8)";
                    intranet.ExecuteSQL(sql);
                }
                if (chkQuickLinks.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',18)";
                    intranet.ExecuteSQL(sql);
                }
				if (chkAnnouncements.Checked)
				{
					sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',22)";
                    intranet.ExecuteSQL(sql);
				}
                if (chkPhotoAlbum.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',23)";
                    intranet.ExecuteSQL(sql);
                }
                if (chkTabs.Checked)
                {
                    sql="insert into admin_security(UserID,PortalID) VALUES('" + lstEmployee.SelectedItem.Value.Replace("'", "''") + "',0)";
                    intranet.ExecuteSQL(sql);
                }
				// Response.Write adds the alert script to the output, so it runs when the reloaded
				// page opens in the browser.
				if (lstEmployee.SelectedIndex!=0) Response.Write("<script>alert('Settings Saved!')</script>");
            }
            else if (hdnTab.Value == "ChangeAdminPWD")
            {
                // Stores the new password as typed, with quotes doubled, on the row whose userid
                // is 'admin'.
                sql = "update user_info set password = '" + txtNewAdminPWD.Text.Replace("'", "''") + "' where userid = 'admin'";
                intranet.ExecuteSQL(sql);

                Response.Write("<script>alert('Settings Saved!')</script>");
            }
            else
            {

                // A failure in either Decrypt or the update ends up in the catch, which shows the
                // same invalid-key message.
                try
                {
                    // key1 is the decrypted text; its prefix decides which of the four updates
                    // below runs.
                    string key1 = intranet.Decrypt(txtKey.Text, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);



                    lblError.Visible = true;
                    // Prefixes PM999, WF999 and LT999 each set CID = 'Y' on one applications row,
                    // AppID 1, 2 and 3 in that order.
                    if (key1.StartsWith("PM999"))
                    {
                        sql = "UPDATE applications SET CID = 'Y' WHERE AppID = 1";

                        lblError.Text = "Key Accepted! <br><br>Project Management Module is now activated.";
                    }
                    else if (key1.StartsWith("WF999"))
                    {
                        sql = "UPDATE applications SET CID = 'Y' WHERE AppID = 2";

                        lblError.Text = "Key Accepted! <br><br>Request & Workflow Module is now activated.";
                    }
                    else if (key1.StartsWith("LT999"))
                    {
                        sql = "UPDATE applications SET CID = 'Y' WHERE AppID = 3";

                        lblError.Text = "Key Accepted! <br><br>Lead Tracking Module is now activated.";
                    }
                    else
                    {
                        // Any other key is saved together with this server's machine name; the
                        // UPDATE has no WHERE clause, so it writes to every row of the intranet
                        // table.
                        string computerName = Server.MachineName.ToString();
                        sql = "UPDATE intranet SET LKey = '" + key1.Replace("'", "''") + "',ServerName = '" + computerName + "' ";

 
                        lblError.Text = "Key Accepted! <br><br>Your Intranet is fully active now.";
                    }

                    // The success text was set before this call, so if the update throws, the
                    // catch replaces it with the error message.
                    intranet.ExecuteSQL(sql);
                }
                catch (Exception x)
                {
                    lblError.Visible = true;
                    lblError.Text = "Please enter a valid Key!";

                }


            }

        }

        /// <summary>
        /// Sends the browser to external_apps.aspx; Response.Redirect ends the current response, so
        /// no later page output is sent.
        /// </summary>
        private void cmdAddNew_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("external_apps.aspx");
        }

		

	}
}
