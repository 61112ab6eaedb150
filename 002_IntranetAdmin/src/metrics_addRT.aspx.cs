/*
 * Database step of the metric wizard. The user picks a database type and enters a server, a
 * database name and credentials. Next builds an OLE DB connection string for that type, test-opens
 * it, and only on success saves the pieces in Session and goes on to metrics_addRT2.aspx with
 * userid, id and fn. On the first load an edit request (fn=edit) prefills the controls from the
 * metric's data_metrics row, and any non-empty Session values then override those. The same
 * three-way layout rule, which hides the server field for Access and Oracle and relabels the
 * database field, is applied in three places that must stay consistent. Previous returns to
 * metrics_edit.aspx or metrics_add.aspx depending on fn.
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
    public class metrics_addRT : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox txtServerName;
        protected System.Web.UI.WebControls.DropDownList DatabaseType;
        protected System.Web.UI.WebControls.TextBox txtDBName;
        protected System.Web.UI.WebControls.TextBox txtUserID;
        protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.Button cmdSave;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Label lblDBServer;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.ImageButton cmdNext;
        protected System.Web.UI.WebControls.ImageButton cmdPrev;
        protected System.Web.UI.WebControls.Label lblDBName;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The error text is reset on every request, postbacks included, so an old connection
            // error does not stay on screen.
            this.lblError.Text = "";
            if (!IsPostBack) {
                if ((Request["fn"] == "edit")) {
                    clsDatabaseStuff objDB = new clsDatabaseStuff();
                    MySql.Data.MySqlClient.MySqlDataReader rsEmp;
                    string strSQL = "";
                    int intID;
                    // An id that is missing or not a number leaves intID at 0.
                    int.TryParse(Request["id"], out intID);
                    strSQL = "SELECT ConnString,ServerName,DBName,DBType,UserID,Password FROM data_metrics WHERE MetricID = " + intID;
                    rsEmp = objDB.FillDataReader(strSQL);
                    // The field reads below assume that Read found a row for this MetricID.
                    rsEmp.Read();
                    if (rsEmp["DBType"].ToString() != "")
                        this.DatabaseType.Items.FindByValue(rsEmp["DBType"].ToString()).Selected = true;
                    if (rsEmp["ServerName"].ToString() != "")
                        this.txtServerName.Text = rsEmp["ServerName"].ToString().Replace("~", "\\");
                    if (rsEmp["DBName"].ToString() != "")
                        this.txtDBName.Text = rsEmp["DBName"].ToString().Replace("~", "\\");
                    if (rsEmp["UserID"].ToString() != "")
                        this.txtUserID.Text = rsEmp["UserID"].ToString();
                    if (rsEmp["Password"].ToString() != "")
                        this.txtPassword.Text = rsEmp["Password"].ToString();
                    rsEmp.Close();

                    // The layout follows the type loaded from the row: Access needs only a file
                    // path, Oracle only a datasource, and other types need both server and
                    // database.
                    if (DatabaseType.SelectedItem.Text == "Access") {
                        lblDBServer.Visible = false;
                        txtServerName.Visible = false;
                        lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";
                    } else if (DatabaseType.SelectedItem.Text == "Oracle") {
                        lblDBServer.Visible = false;
                        txtServerName.Visible = false;
                        lblDBName.Text = "Datasource";
                    } else {
                        lblDBServer.Visible = true;
                        txtServerName.Visible = true;
                        lblDBName.Text = "Database Name";
                    }
                }
                this.lblError.Visible = false;

                // This block runs after the edit prefill, so non-empty Session values from an
                // earlier pass through the wizard win over the database row.
                if (Session["dbtype"] != null && Session["dbtype"].ToString() != "") {
                    // Clearing first matters because the edit branch may already have selected an
                    // item, and a DropDownList cannot render with two items selected.
                    this.DatabaseType.ClearSelection();
                    this.DatabaseType.Items.FindByText(Session["dbtype"].ToString()).Selected = true;
                }
                if (Session["svrname"] != null && Session["svrname"].ToString() != "")
                    this.txtServerName.Text = Session["svrname"].ToString().Replace("~", "\\");
                if (Session["dbname"] != null && Session["dbname"].ToString() != "")
                    this.txtDBName.Text = Session["dbname"].ToString().Replace("~", "\\");
                if (Session["uid"] != null && Session["uid"].ToString() != "")
                    this.txtUserID.Text = Session["uid"].ToString();
                if (Session["pwd"] != null && Session["pwd"].ToString() != "")
                    this.txtPassword.Text = Session["pwd"].ToString();
                // Only null is checked here. An empty dbtype, as left by Cancel or Save on the
                // first page, falls into the else branch and shows the server field.
                if (Session["dbtype"] != null) {
                    if (Session["dbtype"].ToString() == "Access") {
                        lblDBServer.Visible = false;
                        txtServerName.Visible = false;
                        lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";
                    } else if (Session["dbtype"].ToString() == "Oracle") {
                        lblDBServer.Visible = false;
                        txtServerName.Visible = false;
                        lblDBName.Text = "Datasource";
                    } else {
                        lblDBServer.Visible = true;
                        txtServerName.Visible = true;
                        lblDBName.Text = "Database Name";
                    }
                }
            }
        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("metrics.aspx?userid=" + Request["UserID"]);
        }

        #region Web Form Designer generated code
        override protected void OnInit(System.EventArgs e)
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
            this.DatabaseType.SelectedIndexChanged += new System.EventHandler(this.DatabaseType_SelectedIndexChanged);
            this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
            this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Runs on the postback after the type changes and applies the same layout rule as
        /// Page_Load, so the visible fields match the new type.
        /// </summary>
        private void DatabaseType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (DatabaseType.SelectedItem.Text == "Access") {
                lblDBServer.Visible = false;
                txtServerName.Visible = false;
                lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";
            } else if (DatabaseType.SelectedItem.Text == "Oracle") {
                lblDBServer.Visible = false;
                txtServerName.Visible = false;
                lblDBName.Text = "Datasource";
            } else {
                lblDBServer.Visible = true;
                txtServerName.Visible = true;
                lblDBName.Text = "Database Name";
            }

        }

        private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string errString = "";
            // A single connection object serves all three types. If the selected text matches none
            // of them, the connection string stays empty, Open throws, and the message is shown in
            // lblError.
            System.Data.OleDb.OleDbConnection cnDB = new System.Data.OleDb.OleDbConnection();

            // SQL Server
            if (DatabaseType.SelectedItem.Text == "SQL Server") {
                System.Data.OleDb.OleDbConnectionStringBuilder csbSql = new System.Data.OleDb.OleDbConnectionStringBuilder();
                csbSql.Provider = "SQLOLEDB";
                csbSql.DataSource = txtServerName.Text;
                csbSql["User ID"] = txtUserID.Text;
                csbSql["Password"] = txtPassword.Text;
                csbSql["Initial Catalog"] = txtDBName.Text;
                // A one-second timeout makes a failed test connection return quickly instead of
                // holding up the request.
                csbSql["Connect Timeout"] = "1";
                cnDB.ConnectionString = csbSql.ConnectionString;
            }
            // Microsoft Access
            if (DatabaseType.SelectedItem.Text == "Access") {
                System.Data.OleDb.OleDbConnectionStringBuilder csbAccess = new System.Data.OleDb.OleDbConnectionStringBuilder();
                csbAccess.Provider = "Microsoft.Jet.OLEDB.4.0";
                // For Access the database-name box holds the file path, e.g. C:\DB.mdb, which
                // becomes the Jet DataSource.
                csbAccess.DataSource = txtDBName.Text;
                csbAccess.PersistSecurityInfo = false;
                cnDB.ConnectionString = csbAccess.ConnectionString;
            }

            // Oracle
            if (DatabaseType.SelectedItem.Text == "Oracle") {
                System.Data.OleDb.OleDbConnectionStringBuilder csbOracle = new System.Data.OleDb.OleDbConnectionStringBuilder();
                csbOracle.Provider = "OraOLEDB.Oracle.1";
                csbOracle["User ID"] = txtUserID.Text;
                csbOracle["Password"] = txtPassword.Text;
                csbOracle["Connection Timeout"] = "1";
                // For Oracle the database-name box holds the datasource name, and no server is
                // used.
                csbOracle.DataSource = txtDBName.Text;
                csbOracle.PersistSecurityInfo = false;
                cnDB.ConnectionString = csbOracle.ConnectionString;
            }

            // connstring is saved before the test, so it changes even when the connection fails;
            // the other keys are written only on success.
            Session["connstring"] = cnDB.ConnectionString;

            // try to connect
            try {
                // The connection is opened and closed again only to prove that the settings work.
                cnDB.Open();
                cnDB.Close();
            } catch (Exception ex) {
                errString = ex.Message;
                // On failure the page renders again with the provider's message, and the values
                // the user entered stay in the controls.
                lblError.Text = "Error: " + ex.Message;
                lblError.Visible = true;
            }

            // successful connection
            if (errString == "") {
                // The type is stored by its text, which matches the FindByText lookups on later
                // loads and the dbtype checks on the table-list page.
                Session["dbtype"] = DatabaseType.SelectedItem.Text;
                Session["svrname"] = txtServerName.Text.Replace("~", "\\");
                Session["dbname"] = txtDBName.Text.Replace("~", "\\");
                Session["uid"] = txtUserID.Text;
                Session["pwd"] = txtPassword.Text;
                // userid, id and fn are carried forward so the following steps keep the edit or
                // add mode.
                Response.Redirect("metrics_addRT2.aspx?userid=" + Request["userid"] + "&id=" + Request["id"] + "&fn=" + Request["fn"]);
            }
        }

        private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Previous returns to the edit page for an existing metric, and to the first add page
            // otherwise.
            if ((Request["fn"] == "edit")) {
                Response.Redirect("metrics_edit.aspx?fn=" + Request["fn"] + "&userid=" + Request["UserID"] + "&id=" + Request["id"]);
            } else {
                Response.Redirect("metrics_add.aspx?userid=" + Request["UserID"]);
            }
        }
    }
}
