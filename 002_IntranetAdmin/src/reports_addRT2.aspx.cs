using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using MySql.Data.MySqlClient;

namespace IntranetAdmin
{
	public class reports_addRT2 : System.Web.UI.Page
	{

		public reports_addRT2() { }
		protected System.Web.UI.WebControls.ListBox lstTables;
		protected System.Web.UI.WebControls.ImageButton cmdPrev;
		protected System.Web.UI.WebControls.ImageButton cmdNext;
		protected System.Web.UI.WebControls.Label lblName;

		protected System.Web.UI.WebControls.RadioButton rdStoredProc;
		protected System.Web.UI.WebControls.RadioButton rdQuery;
		protected System.Web.UI.WebControls.ListBox lstStoredProcs;
		protected System.Web.UI.WebControls.TextBox txtSQlQuery;
		protected System.Web.UI.WebControls.RadioButton rdTable;
		protected System.Web.UI.WebControls.TextBox txtHeader;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwStoredProcs;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwSQL;
		protected System.Web.UI.HtmlControls.HtmlTableRow rwTables;
		protected System.Web.UI.WebControls.Literal litRTBNotes;
	
		

	
		private void Page_Load(object sender, System.EventArgs e)
		{
			string quote = "" + '"' + "";
			string strSQL = "";

			// Set flag.  Does this value exist?
			clsDatabaseStuff myDB = new clsDatabaseStuff();
			if(ViewState["flg"] == null)
			{
				if((Request["z"] == "SQL") || (Request["rsourcetype"] == "query"))
				{
					// Set flag so the processes below do not run one after the other
					ViewState["flg"] = "true";
					rdQuery.Checked = true;
					rwStoredProcs.Attributes.Add("style","display:none");
					rwSQL.Attributes.Add("style","display:");
					rwTables.Attributes.Add("style","display:none");
					txtSQlQuery.Text = Request["tItem"];
				}
			}
			// Set flag so the processes below do not run one after the other
			if	((ViewState["flg"] == null) && Request["rsourcetype"] == "sp")
			{
				rwStoredProcs.Attributes.Add("style","display:");
				rwSQL.Attributes.Add("style","display:none");
				rwTables.Attributes.Add("style","display:none");
				rdStoredProc.Checked = true;
				// Set flag so the processes below do not run one after the other
				ViewState["flg"] = "true";
			}
			// Set flag so the processes below do not run one after the other
			if	((ViewState["flg"] == null) && Request["rsourcetype"] == "table")
			{
				rwStoredProcs.Attributes.Add("style","display:none");
				rwSQL.Attributes.Add("style","display:none");
				rwTables.Attributes.Add("style","display:");
				rdTable.Checked = true;
				// Set flag so the processes below do not run one after the other
				ViewState["flg"] = "true";
			}

			//to work around for the .net2010editor.js referencing document.getElementById('richEdit0')
			cmdNext.Attributes.Add("onclick","rtoStore()");

			if (!Page.IsPostBack)
			{
				
			
			// Assign Values
			lblName.Text = Server.HtmlEncode(Request["rname"]);
			txtHeader.Text = Request["htmlheader"];
	
			/*
			 * INIT editor1 var - TEST FOR NULL TO SEE IF WE ARE BACKING INTO THIS PAGE FROM ANOTHER IN THE WIZARD.
			 * IF THIS IS THE FIRST TIME INTO THE WIZARD, THE VARIABLE WILL BE NULL.
			 * 
			 * NOTE IF THE VAR IS EMPTY, WE WILL ASSUME THIS IS THE FIRST TIME INTO THE WIZARD AND NOT GO INTO IF STATEMENT.
			 */
			if(Request["editor1"] != null)
			{
				if(Request["editor1"].ToString() != "")
				{
					//INIT editor0
					litRTBNotes.Text = "var editor1 = new EDITOR(450,'white',85);editor1.create(" + quote + JsString(Request["editor1"].Replace("\r","").Replace("\n","")) + quote + ");";
				}
				else
				{
					strSQL = "select companyname from intranet";
					MySqlDataReader myReader = myDB.FillDataReader(strSQL);
					myReader.Read();

					//COMPANY NAME
					String supplier = myReader["CompanyName"].ToString();
					myReader.Close();
					supplier = "Example Company";
		
					//INIT editor1 HTML
					string htmlRTB = "<font face=arial size=6 color=navy>" + supplier + "</font><br><font face=arial size=3 color=navy><b>" + lblName.Text + " Report</b> - [CURRENTDATE]</font><br><hr>";
				
					//INIT editor1
					litRTBNotes.Text = "var editor1 = new EDITOR(450,'white',85);editor1.create(" + quote + JsString(htmlRTB) + quote + ");";
				}//END IF		
			}
			//END if(Request["editor1"] != null)
	
			rdStoredProc.Attributes.Add("onclick","rwStoredProcs.style.display='';rwSQL.style.display='none';rwTables.style.display='none';");
			rdQuery.Attributes.Add("onclick","rwStoredProcs.style.display='none';rwSQL.style.display='';rwTables.style.display='none';");
			rdTable.Attributes.Add("onclick","rwStoredProcs.style.display='none';rwSQL.style.display='none';rwTables.style.display='';");
	
			/// Access Database
			if(Request["dbtype"].ToString() == "Access")
			{
				OleDbConnection myAccessConn = new OleDbConnection(Request["connstring"].ToString());
				myAccessConn.Open();
				DataTable Tables = myAccessConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
				ArrayList myTables = new ArrayList();

				foreach (DataRow myRow in Tables.Rows)
				{
					string tableName = System.String.Format("{0}", myRow["TABLE_NAME"]);
					myTables.Add(tableName);
					lstTables.Items.Add(tableName);
				}// end foreach
			
				myAccessConn.Close();
				lstTables.SelectedIndex = 0;
				rdStoredProc.Visible = false;
			}// end if access

			/// SQL Server Database
			if(Request["dbtype"].ToString() == "SQL Server")
			{

				string myConnectionString = "";
				strSQL = "Select * From sysobjects Where xtype = 'U' order by name";
	
				myConnectionString = new SqlConnectionStringBuilder { InitialCatalog = Request["dbname"], DataSource = Request["svrname"], UserID = Request["uid"], Password = Request["pwd"] }.ConnectionString;
			
				// get a connection
				SqlConnection myConnection = new SqlConnection(myConnectionString);
				myConnection.Open();
	
    		
				// sql connection object
				SqlCommand myCommand = new SqlCommand(strSQL, myConnection);
	
				SqlDataReader myReader = myCommand.ExecuteReader(CommandBehavior.CloseConnection);
				lstTables.DataTextField = "name";
				lstTables.DataSource = myReader;
				lstTables.DataBind();
				myReader.Close();
				lstTables.SelectedIndex = 0;
			

				// get the stored procs
				strSQL = "Select * From sysobjects Where xtype = 'P' and name not like 'dt_%' order by name";
				SqlConnection myConnection2 = new SqlConnection(myConnectionString);
				myConnection2.Open();

				// sql connection object
				SqlCommand myCommand2 = new SqlCommand(strSQL, myConnection2);
	
				SqlDataReader myReader2 = myCommand2.ExecuteReader(CommandBehavior.CloseConnection);
				lstStoredProcs.DataTextField = "name";
				lstStoredProcs.DataSource = myReader2;
				lstStoredProcs.DataBind();
				myReader2.Close();

				lstStoredProcs.SelectedIndex = 0;
			}// end if sqlserver
				

		
			/// Oracle Database
			if(Request["dbtype"].ToString() == "Oracle")
			{
				

				OleDbConnection myOracleConn= new OleDbConnection();
				myOracleConn.ConnectionString= Request["connstring"].ToString();
				try{
					myOracleConn.Open();
				}catch(Exception ex){
					string myMsg = ex.Message;
				}

				OleDbCommand myOracleCommand= new OleDbCommand("SELECT * FROM cat WHERE TABLE_TYPE ='TABLE' and Instr(TABLE_NAME,'$') = 0", myOracleConn);
				DataSet myOracleds =new DataSet();
				OleDbDataAdapter myOracledapt=new OleDbDataAdapter(myOracleCommand);

				myOracledapt.Fill(myOracleds,"tablename");
				myOracleConn.Close();
				lstTables.DataTextField="TABLE_NAME";
				lstTables.DataSource=myOracleds;
				lstTables.DataBind();


				lstTables.SelectedIndex=0;

			}// end if oracle
			
		}// end if is not post back
 

		}// end page load

		private static string JsString(string value)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
			foreach (char c in value)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\'': sb.Append("\\'"); break;
					case '<': sb.Append("\\x3c"); break;
					case '>': sb.Append("\\x3e"); break;
					case '&': sb.Append("\\x26"); break;
					case '\u2028': sb.Append("\\u2028"); break;
					case '\u2029': sb.Append("\\u2029"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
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

			this.cmdPrev.Click += new System.Web.UI.ImageClickEventHandler(this.cmdPrev_Click);
			this.cmdNext.Click += new System.Web.UI.ImageClickEventHandler(this.cmdNext_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


		private void cmdPrev_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{


			Response.Redirect("reports_add.aspx?workid=" + Server.UrlEncode(Request["workid"]) + "&editor1=" + Server.UrlEncode(Request["editor1"]) + "&rname=" + Server.UrlEncode(Request["rname"]) + "&rgroup=" + Server.UrlEncode(Request["rgroup"]) + "&rdesc=" + Server.UrlEncode(Request["rdesc"]) + "&dbtype=" + Server.UrlEncode(Request["dbtype"]) + "&svrname=" + Server.UrlEncode(Request["svrname"]) + "&dbname=" + Server.UrlEncode(Request["dbname"]) + "&uid=" + Server.UrlEncode(Request["uid"]) + "&pwd=" + Server.UrlEncode(Request["pwd"]) + "&rd=rt&fn=" + Server.UrlEncode(Request["fn"]) + "&id=" + Server.UrlEncode(Request["id"]) + "&userID=" + Server.UrlEncode(Request["UserID"]));				





		
		}


		private void cmdNext_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{

			//SET VARS FOR DEST PAGE ON RADIO BUTTON SELECTIONS
			string strType = "";
			string strContent = "";
			
			if(rdQuery.Checked)
			{
				strType = "query";
				strContent = txtSQlQuery.Text;
			}
			else if(rdStoredProc.Checked)
			{
				strType = "sp";
				strContent = lstStoredProcs.SelectedItem.Text;
			}
			else if(rdTable.Checked)
			{
				strType = "table";
				strContent = lstTables.SelectedItem.Text;		
			}//END IF
						
			
			//go to get report columns screen...

			Response.Redirect("reports_addRT3.aspx?workid=" + Server.UrlEncode(Request["workid"]) + "&editor1=" + Server.UrlEncode(Request["richEdit0"]) + "&connstring=" + Server.UrlEncode(Request["connstring"]) + "&tItem=" + Server.UrlEncode(strContent) + "&rsourcetype=" + strType + "&rname=" + Server.UrlEncode(Request["rname"]) + "&rgroup=" + Server.UrlEncode(Request["rgroup"]) + "&rdesc=" + Server.UrlEncode(Request["rdesc"]) + "&dbtype=" + Server.UrlEncode(Request["dbtype"]) + "&svrname=" + Server.UrlEncode(Request["svrname"]) + "&dbname=" + Server.UrlEncode(Request["dbname"]) + "&uid=" + Server.UrlEncode(Request["uid"]) + "&pwd=" + Server.UrlEncode(Request["pwd"]) + "&rd=rt&fn=" + Server.UrlEncode(Request["fn"]) + "&id=" + Server.UrlEncode(Request["id"]) + "&userID=" + Server.UrlEncode(Request["UserID"]));	
		}

	}
}
