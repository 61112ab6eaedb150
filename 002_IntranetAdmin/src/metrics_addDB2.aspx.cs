/*
 * Lists the tables of the database that the wizard chose, so the user can pick the metric's base
 * table. On the first load it reads dbtype from Session and takes one of three paths: Access and
 * Oracle open the stored OLE DB connstring, and SQL Server builds a fresh connection from the
 * separate server, database and credential keys that metrics_addRT also fills. Next requires a
 * selection and forwards userid, id, fn and the chosen tableName to metrics_addRT3.aspx. Previous
 * goes back to metrics_addRT.aspx, and Cancel goes to metrics.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace IntranetAdmin
{
    public class metrics_addDB2 : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.ListBox lstTables;
        protected System.Web.UI.WebControls.Button cmdCancel;

        protected System.Web.UI.WebControls.ImageButton cmdNext;
        protected System.Web.UI.WebControls.ImageButton cmdPrev;
        protected System.Web.UI.WebControls.Label lblMetricName;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The list is filled only on the first request, so a postback from Next or Previous
            // does not query the database again.
            if (!IsPostBack) {
                // Session name and dbtype must already be set, since ToString is called on them
                // directly.
                lblMetricName.Text = Session["name"].ToString();

                if (Session["dbtype"].ToString() == "Access") {
                    System.Data.OleDb.OleDbConnection mycnD2 = new System.Data.OleDb.OleDbConnection(Session["connstring"].ToString());
                    string mytemp;
                    DataTable TablesRef;

                    mycnD2.Open();
                    // The four restrictions are catalog, schema, table name and table type;
                    // passing only "TABLE" leaves out views and system tables.
                    TablesRef = mycnD2.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

                    foreach (DataRow TableRef in TablesRef.Rows) {
                        // Format with {0} turns a DBNull name into an empty string instead of
                        // throwing.
                        mytemp = string.Format("{0}", TableRef["TABLE_NAME"]);
                        lstTables.Items.Add(mytemp);
                    }
                    mycnD2.Close();
                }

                if (Session["dbtype"].ToString() == "SQL Server") {
                    string strSQL;
                    string strConnect;
                    strSQL = "";
                    strConnect = "";
                    // In sysobjects, xtype 'U' marks user tables, and the names come back sorted
                    // alphabetically.
                    strSQL = "Select * From sysobjects Where xtype = 'U' order by name";
                    // The stored connstring carries an OLE DB Provider keyword that SqlConnection
                    // does not accept, so this path builds a separate string from the individual
                    // Session values.
                    System.Data.SqlClient.SqlConnectionStringBuilder csb = new System.Data.SqlClient.SqlConnectionStringBuilder();
                    csb.InitialCatalog = Convert.ToString(Session["dbname"]);
                    csb.DataSource = Convert.ToString(Session["svrname"]);
                    csb.UserID = Convert.ToString(Session["uid"]);
                    csb.Password = Convert.ToString(Session["pwd"]);
                    strConnect = csb.ConnectionString;

                    System.Data.SqlClient.SqlConnection mycn = new System.Data.SqlClient.SqlConnection(strConnect);
                    mycn.Open();
                    System.Data.SqlClient.SqlCommand mycmd = new System.Data.SqlClient.SqlCommand(strSQL, mycn);
                    // CloseConnection ties the connection to the reader, so closing the reader
                    // after DataBind also closes mycn.
                    System.Data.SqlClient.SqlDataReader myReader = mycmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    lstTables.DataTextField = "name";
                    lstTables.DataSource = myReader;
                    // DataBind consumes the reader, so the reader has to stay open until this call
                    // finishes.
                    lstTables.DataBind();
                    myReader.Close();
                }

                if (Session["dbtype"].ToString() == "Oracle") {
                    System.Data.OleDb.OleDbConnection cnTran;
                    cnTran = new System.Data.OleDb.OleDbConnection();
                    cnTran.ConnectionString = Session["connstring"].ToString();
                    try {
                        cnTran.Open();
                    } catch (Exception) {
                    }
                    // The query reads the cat view and skips any table whose name contains a $
                    // character.
                    System.Data.OleDb.OleDbCommand da = new System.Data.OleDb.OleDbCommand("SELECT * FROM cat WHERE TABLE_TYPE ='TABLE' and Instr(TABLE_NAME,'$') = 0", cnTran);
                    System.Data.DataSet ds = new System.Data.DataSet();
                    System.Data.OleDb.OleDbDataAdapter ad = new System.Data.OleDb.OleDbDataAdapter(da);
                    ad.Fill(ds, "tablename");
                    cnTran.Close();
                    // Binding to the DataSet without a DataMember uses its first table, which is
                    // "tablename", filled just above.
                    lstTables.DataTextField = "TABLE_NAME";
                    lstTables.DataSource = ds;
                    lstTables.DataBind();
                }
            }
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
            this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
            this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("metrics.aspx?userid=" + Request["UserID"]);
        }

        private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // SelectedIndex is -1 when nothing is picked. The alert script is written into the
            // response, and the page is rendered again instead of moving on.
            if (lstTables.SelectedIndex == -1) {
                Response.Write("<script>alert('Please select a base data table')</script>");
            } else {
                // fn and id are passed through so the next step knows whether it is editing an
                // existing metric or adding a new one.
                Response.Redirect("metrics_addRT3.aspx?userid=" + Request["userid"] + "&id=" + Request["id"] + "&fn=" + Request["fn"] + "&tableName=" + lstTables.SelectedItem.Text);
            }
        }

        private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Passing fn and id back lets metrics_addRT reload the existing row when fn is edit.
            Response.Redirect("metrics_addRT.aspx?fn=" + Request["fn"] + "&id=" + Request["id"] + "&userID=" + Request["UserID"]);
        }
    }
}
