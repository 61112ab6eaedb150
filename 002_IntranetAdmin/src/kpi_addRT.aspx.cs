    /*
     * Second step of adding or editing a KPI: it takes a database type and connection fields,
     * checks that a connection opens, and passes the values on in session. On the first load with
     * fn=edit, the fields come from the data_kpi row. Non-empty session keys (dbtype, svrname,
     * dbname, uid, pwd) then override them. The type decides which fields show: Access and Oracle
     * hide the server box and relabel the name box. Next builds an OLE DB connection string and
     * stores it as connstring, then tries to open it. Only on success does it write the other keys
     * and move to kpi_addRT2.aspx.
     */
    using System;
    using System.ComponentModel;
    using System.Data.OleDb;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    namespace IntranetAdmin 
    {
    /// <summary>
    /// Summary description for kpi_addRT.
    /// </summary>
    public class kpi_addRT : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DropDownList DatabaseType;
        protected System.Web.UI.WebControls.Label lblDBServer;
        protected System.Web.UI.WebControls.TextBox txtServerName;
        protected System.Web.UI.WebControls.Label lblDBName;
        protected System.Web.UI.WebControls.TextBox txtDBName;
        protected System.Web.UI.WebControls.TextBox txtUserID;
        protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.ImageButton cmdPrev;
        protected System.Web.UI.WebControls.ImageButton cmdNext;
        protected System.Web.UI.WebControls.Label lblError;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Button cmdSave;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Cleared on every request so an earlier error message does not carry over.
            lblError.Text = "";
            if (! IsPostBack)
            {
                if (Request["fn"] == "edit")
                {
                    clsDatabaseStuff oDB = new clsDatabaseStuff();
                    MySql.Data.MySqlClient.MySqlDataReader myReader;
                    string strSQL ="";

                    // The id is converted first: a missing id becomes 0 and non-numeric text
                    // throws.
                    strSQL = "SELECT ConnString,ServerName,DBName,DBType,UserID,Password FROM data_kpi WHERE KPIID = " + Convert.ToInt32(Request["id"]);
                    myReader = oDB.FillDataReader(strSQL);
                    // The row for the id must exist, since the field reads below need a current
                    // row.
                    myReader.Read();
                    // The stored DBType must match an item's value, as FindByValue returns null
                    // otherwise.
                    if (myReader["DBType"].ToString() != "") DatabaseType.Items.FindByValue(myReader["DBType"].ToString()).Selected = true;
                    // Backslashes are stored as ~ and restored here, so a stored server~instance
                    // shows as server\instance.
                    if (myReader["ServerName"].ToString() != "") txtServerName.Text = myReader["ServerName"].ToString().Replace("~",@"\");
                    if (myReader["DBName"].ToString() != "") txtDBName.Text = myReader["DBName"].ToString().Replace("~", @"\");
                    if (myReader["UserID"].ToString() != "") txtUserID.Text = myReader["UserID"].ToString();
                    if (myReader["Password"].ToString() != "") txtPassword.Text = myReader["Password"].ToString();
                    myReader.Close();

                    // Applies the same visibility rules as DatabaseType_SelectedIndexChanged,
                    // because that event does not fire on the first load.
                    if (DatabaseType.SelectedItem.Text == "Access")
                    {
                        lblDBServer.Visible = false;
                        txtServerName.Visible = false;
                        lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";
                    }
                    else if (DatabaseType.SelectedItem.Text == "Oracle")
                    {
                        lblDBServer.Visible = false;
                        txtServerName.Visible = false;
                        lblDBName.Text = "Datasource";
                    }
                    else
                    {
                        lblDBServer.Visible = true;
                        txtServerName.Visible = true;
                        lblDBName.Text = "Database Name";
                    }

                }

                // Session values are applied after the edit values, so a non-empty session value
                // wins over the one read from data_kpi.
                lblError.Visible = false;
                // ClearSelection comes first because a DropDownList throws when more than one item
                // is selected. Here the item is matched by text, while the edit branch matches by
                // value.
                if (Session["dbtype"] != null) if (Session["dbtype"].ToString() != "") { DatabaseType.ClearSelection(); DatabaseType.Items.FindByText(Session["dbtype"].ToString()).Selected = true; }
                if (Session["svrname"] != null) if (Session["svrname"].ToString() != "") txtServerName.Text = Session["svrname"].ToString().Replace("~", @"\");
                if (Session["dbname"] != null) if (Session["dbname"].ToString() != "") txtDBName.Text = Session["dbname"].ToString().Replace("~", @"\");
                if (Session["uid"] != null) if (Session["uid"].ToString() != "") txtUserID.Text = Session["uid"].ToString();
                if (Session["pwd"] != null) if (Session["pwd"].ToString() != "") txtPassword.Text = Session["pwd"].ToString();
                // The else chain binds to the inner if. With no dbtype key, the labels stay as set
                // above or in the markup.
                if (Session["dbtype"] != null)
                    if (Session["dbtype"].ToString() == "Access")
                    {
                        lblDBServer.Visible = false;
                        txtServerName.Visible = false;
                        lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";
                    }
                    else if (Session["dbtype"].ToString() == "Oracle")
                    {
                        lblDBServer.Visible = false;
                        txtServerName.Visible = false;
                        lblDBName.Text = "Datasource";
                    }
                    else
                    {
                        lblDBServer.Visible = true;
                        txtServerName.Visible = true;
                        lblDBName.Text = "Database Name";
                    }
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
            this.DatabaseType.SelectedIndexChanged += new System.EventHandler(this.DatabaseType_SelectedIndexChanged);
            this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
            this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// Access asks for a file path, Oracle for a datasource, and any other type for both server
        /// and database name.
        /// </summary>
        private void DatabaseType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (DatabaseType.SelectedItem.Text == "Access")
            {
                lblDBServer.Visible = false;
                txtServerName.Visible = false;
                lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";
            }
            else if (DatabaseType.SelectedItem.Text == "Oracle")
            {
                lblDBServer.Visible = false;
                txtServerName.Visible = false;
                lblDBName.Text = "Datasource";
            }
            else
            {
                lblDBServer.Visible = true;
                txtServerName.Visible = true;
                lblDBName.Text = "Database Name";
            }
        }

        /// <summary>
        /// Only SQL Server, Access and Oracle produce a connection string. Any other type leaves it
        /// empty, so Open fails and the error label shows.
        /// </summary>
        private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string strError = "";
            OleDbConnection myConn = new OleDbConnection();
            OleDbCommand myCmd = new OleDbCommand();

            if (DatabaseType.SelectedItem.Text == "SQL Server")
            {
                // The builder quotes values containing ; or =, so typed text keeps the key=value
                // format intact. A timeout of 1 second keeps a failed test short.
                OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder();
                csb.Provider = "SQLOLEDB";
                csb.DataSource = txtServerName.Text;
                csb["User ID"] = txtUserID.Text;
                csb["Password"] = txtPassword.Text;
                csb["Initial Catalog"] = txtDBName.Text;
                csb["Connect Timeout"] = 1;
                myConn.ConnectionString = csb.ConnectionString;
            }

            if (DatabaseType.SelectedItem.Text == "Access")
            {
                OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder();
                csb.Provider = "Microsoft.Jet.OLEDB.4.0";
                csb.DataSource = txtDBName.Text;
                // Jet reads the file path from Data Source; the server, user and password boxes
                // are not used for Access.
                csb.PersistSecurityInfo = false;
                myConn.ConnectionString = csb.ConnectionString;
            }

            //Set Connection parameter
            if (DatabaseType.SelectedItem.Text == "Oracle")
            {
                OleDbConnectionStringBuilder csb = new OleDbConnectionStringBuilder();
                csb.Provider = "OraOLEDB.Oracle.1";
                csb["User ID"] = txtUserID.Text;
                csb["Password"] = txtPassword.Text;
                csb["Connection Timeout"] = 1;
                csb.DataSource = txtDBName.Text;
                csb.PersistSecurityInfo = false;
                myConn.ConnectionString = csb.ConnectionString;
            }

            //try to open a connection with the new database parameters
            Session["connstring"] = myConn.ConnectionString ;
            // connstring is stored before the test, so it holds the latest attempt even when
            // opening fails. kpi_add2 later saves it with backslashes written as ~.
            try
            {
                // Opening and closing is only a reachability check; no query runs.
                myConn.Open();
                myConn.Close();
            }
            catch (Exception ex)
            {
                strError = ex.Message;
                lblError.Text = "Error: " + ex.Message;
                lblError.Visible = true;
            }


            // On failure the page stays with the error label shown, and the other session keys
            // keep their earlier values.
            if (strError == "")
            //if connected successfully, wrtie the NEW database connection parameters 
            //in session variables
            {

            Session["dbtype"]= DatabaseType.SelectedItem.Text;
            Session["svrname"]= txtServerName.Text.Replace("~",@"\");
            Session["dbname"]= txtDBName.Text.Replace("~", @"\");
            Session["uid"]= txtUserID.Text;
            Session["pwd"]= txtPassword.Text;

            // Unlike cmdCancel_Click, this carries id and fn along, so an edit stays an edit on
            // kpi_addRT2.aspx.
            Response.Redirect("kpi_addRT2.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"] + "&id=" + Request["id"] + "&fn=" + Request["fn"]);

            }


        }

        private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // An edit returns to kpi_edit.aspx with its id; an add returns to kpi_add.aspx without
            // one.
            if (Request["fn"] == "edit")
            {
                Response.Redirect("kpi_edit.aspx?fn=" + Request["fn"] + "&key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"] + "&id=" + Request["id"]);
            }
            else
                Response.Redirect("kpi_add.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);
        }

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            // Nothing is written to data_kpi, and session keys set by earlier steps stay as they
            // are.
            Response.Redirect("kpi.aspx?key=" + Request["key"]+ "&userid=" + Request["userid"] + "&vw=" + Request["vw"]);
        }
    }
}
