/*
 * Collects the connection settings for a chart's data source and checks them before the wizard
 * moves on. On the first load, Page_Load puts back any settings saved earlier in session and shows
 * only the inputs that suit the chosen database type. DatabaseType_SelectedIndexChanged does the
 * same show/hide work whenever the user picks a new type. cmdNext_Click builds an OLE DB
 * connection string and opens and closes one connection as a test. Only if that works does it save
 * the settings in session and redirect to chart_addRT2.aspx. The "dbtype", "svrname", "dbname",
 * "uid", "pwd" and "connstring" session keys are the state shared with the later wizard pages.
 */
namespace IntranetAdmin{ using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Data.Common;
using System.Data.OleDb;

	public class chart_addRT: System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList DatabaseType;
		protected System.Web.UI.WebControls.Label lblDBServer;
		protected System.Web.UI.WebControls.TextBox txtServerName;
		protected System.Web.UI.WebControls.Label lblDBName;
		protected System.Web.UI.WebControls.Label lblPassword;
		protected System.Web.UI.WebControls.Label lblUserID;
		protected System.Web.UI.WebControls.TextBox txtDBName;
		protected System.Web.UI.WebControls.TextBox txtUserID;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.ImageButton cmdNext;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.ImageButton cmdPrev;
		/// <summary>
		/// Hidden again at the start of every request, so an error stays on screen only for the
		/// postback that raised it.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblError;



		private void Page_Load(object sender, System.EventArgs e)
		{
			lblError.Visible=false;
			if(!IsPostBack)
			{
   				// Uses the result of FindByText directly, so the stored type text must match one
   				// of the list items.
   				if(Session["dbtype"] != null)
					if(Session["dbtype"].ToString() != "")
						DatabaseType.Items.FindByText(Session["dbtype"].ToString()).Selected = true;	
				// The "~" to backslash replacement matches the same replacement done when these
				// values are saved in cmdNext_Click.
				if(Session["svrname"] != null)
					if(Session["svrname"].ToString() != "")
						txtServerName.Text = Session["svrname"].ToString().Replace("~","\\");				
				if(Session["dbname"] != null)
					if(Session["dbname"].ToString() != "")
						txtDBName.Text = Session["dbname"].ToString().Replace("~","\\");				
 				if(Session["uid"] != null)
					if(Session["uid"].ToString() != "")
						txtUserID.Text = Session["uid"].ToString();				
				if(Session["pwd"] != null)
					if(Session["pwd"].ToString() != "")
						txtPassword.Text = Session["pwd"].ToString();				

				// This is the same three-way show/hide logic as DatabaseType_SelectedIndexChanged,
				// so a change to one should be copied to the other. Any type other than "Access"
				// or "Oracle" falls into the server-and-database layout.
				if(Session["dbtype"]!=null)
				{
					if(Session["dbtype"].ToString()=="Access")
					{
						lblDBServer.Visible=false;
						txtServerName.Visible=false;
						lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";
						lblUserID.Visible=false;
						lblPassword.Visible=false;
						txtUserID.Visible=false;
						txtPassword.Visible=false;
					}
					else if(Session["dbtype"].ToString()=="Oracle")
					{
						lblDBServer.Visible=false;
						txtServerName.Visible=false;
						lblDBName.Text = "Datasource";
						lblUserID.Visible=true;
						lblPassword.Visible=true;
						txtUserID.Visible=true;
						txtPassword.Visible=true;
					}
					else
					{
						lblDBServer.Visible=true;
						txtServerName.Visible=true;
						lblDBName.Text = "Database Name";
						lblUserID.Visible=true;
						lblPassword.Visible=true;
						txtUserID.Visible=true;
						txtPassword.Visible=true;
					}  
				}

			}

		}

		/// <summary>
		/// Access needs only a file path, and Oracle needs a data source name plus credentials.
		/// Every other type shows all the fields.
		/// </summary>
		private void DatabaseType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(DatabaseType.SelectedItem.Text=="Access")
			{
				lblDBServer.Visible=false;
				txtServerName.Visible=false;
				lblDBName.Text = "Access File <font class=subhead3>(ex. C:\\DB.mdb)</font>";
				lblUserID.Visible=false;
				lblPassword.Visible=false;
				txtUserID.Visible=false;
				txtPassword.Visible=false;
			}
			else if(DatabaseType.SelectedItem.Text=="Oracle")
			{
				lblDBServer.Visible=false;
				txtServerName.Visible=false;
				lblDBName.Text = "Datasource";
				lblUserID.Visible=true;
				lblPassword.Visible=true;
				txtUserID.Visible=true;
				txtPassword.Visible=true;
			}
			else
			{
				lblDBServer.Visible=true;
				txtServerName.Visible=true;
				lblDBName.Text = "Database Name";
				lblUserID.Visible=true;
				lblPassword.Visible=true;
				txtUserID.Visible=true;
				txtPassword.Visible=true;
			}
		}


		protected override void OnInit(EventArgs e)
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
			this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
			this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
			this.DatabaseType.SelectedIndexChanged += new System.EventHandler(this.DatabaseType_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			string strErrorType="";
			string strDBName="";
			OleDbConnection myOleDbConnection = new OleDbConnection();
			OleDbCommand myOleDbCommand = new OleDbCommand();

			// An empty name becomes the literal text "blank", but only the Access branch reads
			// strDBName. The SQL Server and Oracle branches read txtDBName directly.
			if(txtDBName.Text.ToString().Length==0)
				strDBName = "blank";

			else
				strDBName = txtDBName.Text;

			// The three checks are separate ifs with no else. If the selected text matches none of
			// them, the connection string stays empty and the test below fails.
			if(DatabaseType.SelectedItem.Text=="SQL Server")
			{
				OleDbConnectionStringBuilder sqlBuilder = new OleDbConnectionStringBuilder();
				sqlBuilder.Provider = "SQLOLEDB";
				sqlBuilder.DataSource = txtServerName.Text;
				sqlBuilder["User ID"] = txtUserID.Text;
				sqlBuilder["Password"] = txtPassword.Text;
				sqlBuilder["Initial Catalog"] = txtDBName.Text;
				// A one-second timeout makes a wrong server or wrong credentials fail almost at
				// once instead of stalling the postback.
				sqlBuilder["Connect Timeout"] = "1";
				myOleDbConnection.ConnectionString = sqlBuilder.ConnectionString;
			}
			if(DatabaseType.SelectedItem.Text=="Access")
			{
				OleDbConnectionStringBuilder accessBuilder = new OleDbConnectionStringBuilder();
				accessBuilder.Provider = "Microsoft.Jet.OLEDB.4.0";
				accessBuilder.DataSource = strDBName;
				accessBuilder.PersistSecurityInfo = false;
				myOleDbConnection.ConnectionString = accessBuilder.ConnectionString;
			}
			if(DatabaseType.SelectedItem.Text=="Oracle")
			{
				OleDbConnectionStringBuilder oracleBuilder = new OleDbConnectionStringBuilder();
				oracleBuilder.Provider = "OraOLEDB.Oracle.1";
				oracleBuilder["User ID"] = txtUserID.Text;
				oracleBuilder["Password"] = txtPassword.Text;
				oracleBuilder["Connection Timeout"] = "1";
				oracleBuilder.DataSource = txtDBName.Text;
				oracleBuilder.PersistSecurityInfo = false;
				myOleDbConnection.ConnectionString = oracleBuilder.ConnectionString;
			}
			// Stored before the test, so the session keeps this string even when the open below
			// fails. chart_addRT2 and chart_addRT3 read this key later.
			Session["connstring"] = myOleDbConnection.ConnectionString;
			try
			{
				// Opening and closing the connection straight away serves only as a connectivity
				// check. No command is run.
				myOleDbConnection.Open();
				myOleDbConnection.Close();
			}
			catch(Exception edbo)
			{
				strErrorType = edbo.Message; 
				lblError.Text = "Error: " + edbo.Message;
				lblError.Visible=true;
			}
			// Stays empty only when Open succeeded. Any exception message skips the save and
			// redirect and leaves the error label showing.
			if (strErrorType == "") // test database connectivity status
			{
				Session["dbtype"] = DatabaseType.SelectedItem.Text;
				// Saved with "~" replaced so that Page_Load can show these values again if the
				// user returns to this page.
				Session["svrname"] = txtServerName.Text.Replace("~","\\");
				Session["dbname"] = txtDBName.Text.Replace("~","\\");
				Session["uid"] = txtUserID.Text;
				Session["pwd"] = txtPassword.Text;
				// Passes ctype, userid, id and fn on from the current request so the next step
				// keeps the same chart context.
				Response.Redirect("chart_addRT2.aspx?ctype="+Request["ctype"]+ "&userid=" + Request["userid"] + "&id=" + Request["id"] + "&fn=" + Request["fn"]);
			}
		}

		private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Writes script that runs in the parent frame: ctype "p" shows the pie data-item table
			// again, and anything else shows the bar one.
			if(Request["ctype"]=="p")
				Response.Write("<script>parent.DivSetVisible('tblPieDataItems',true);parent.document.form5.NumSlicesPie.disabled=false;parent.DivSetVisible('tblPieChartDB',false);</script>");
			else
				Response.Write("<script>parent.DivSetVisible('tblBarDataItems',true);parent.document.form5.NumBarGroups.disabled=false;parent.document.form5.NumBarItems.disabled=false;parent.DivSetVisible('tblChartDB',false);</script>");
		}
	}
}
