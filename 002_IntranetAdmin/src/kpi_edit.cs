/*
 * Edits one KPI record in data_kpi through clsDatabaseStuff and keeps the edit's state in session,
 * so the user can leave for the data-source pages and come back. A first load either reads the
 * record by ID into the form and session, or, with fn=next, restores the form from session and
 * builds a value query from the qid row picked in kpi_addDB3. A request with cmd=Preview works out
 * the current value and stores a temporary row for the preview page. Save writes the form to
 * data_kpi and clears session; Cancel only clears; both Next handlers store the form and leave for
 * kpi_addRT.aspx.
 */
namespace IntranetAdmin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MySql.Data.MySqlClient;

	/// <summary>
	///		Summary description for kpi_edit.
	/// </summary>
	public class kpi_edit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.CheckBox chkActive;
		protected System.Web.UI.WebControls.Literal litJS;
		protected System.Web.UI.WebControls.Literal litJS2;
		protected System.Web.UI.WebControls.Literal litJSSetType;
		protected System.Web.UI.WebControls.TextBox txtDesc;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtGroup;
		protected System.Web.UI.WebControls.DropDownList lstTargetGoal;
		protected System.Web.UI.WebControls.TextBox txtTargetGoal;
		protected System.Web.UI.WebControls.TextBox txtCurrentValue;
		protected System.Web.UI.WebControls.TextBox txtUpperLimit;
		protected System.Web.UI.WebControls.TextBox txtZone1From;
		protected System.Web.UI.WebControls.TextBox txtZone1To;
		protected System.Web.UI.WebControls.TextBox txtZone2From;
		protected System.Web.UI.WebControls.TextBox txtZone2To;
		protected System.Web.UI.WebControls.TextBox txtZone3From;
		protected System.Web.UI.WebControls.Label m;
		protected System.Web.UI.WebControls.LinkButton lnkNext;
		protected System.Web.UI.WebControls.Button cmdNext;
		protected System.Web.UI.WebControls.TextBox txtZone3To;

		/// <summary>
		/// Turns a value into text for a single-quoted SQL literal; null gives an empty string.
		/// </summary>
		private static string SqlText(object value)
		{
			if (value == null)
				return "";
			// Backslashes are doubled before quotes, so O'Brien\x becomes O''Brien\\x.
			return value.ToString().Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// A blank, null or unparsable entry such as "abc" gives 0, because TryParse sets the out
		/// value to 0 on failure; "12.5" gives 12.5 in a culture that uses '.' as the decimal
		/// point.
		/// </summary>
		private static double SqlNumber(string value)
		{
			double number = 0;
			double.TryParse(value, out number);
			return number;
		}

		/// <summary>
		/// Builds the query stored as a KPI's current value when its value comes from a data_kpi
		/// row picked in kpi_addDB3.
		/// </summary>
		private static string KPIValueQuery(string id)
		{
			// Parsing with the invariant culture and NumberStyles.Number accepts a sign, a
			// thousands separator and a decimal point, so "1,204" gives "select kpivalue from
			// data_kpi where kpiid= 1204". Text that is not a number throws FormatException, and
			// null throws ArgumentNullException.
			decimal kpiId = decimal.Parse(id, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture);
			return "select kpivalue from data_kpi where kpiid= " + kpiId.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

	private void Page_Load(object sender, System.EventArgs e)
		{

			if (!Page.IsPostBack)
			{
				// fn=next is the return from kpi_addDB3. The form is rebuilt from the session
				// values stored by a Next handler, or by an earlier load, and not from the
				// database.
				if (Request["fn"]=="next")
					{
						txtName.Text  = Session["name"].ToString();
						txtGroup.Text  = Session["grp"].ToString();
						txtTargetGoal.Text  = Session["target"].ToString();
						
						// The stored operator must match a list value; FindByValue returns null
						// otherwise, and setting Selected then throws.
						lstTargetGoal.Items.FindByValue(Session["targetop"].ToString()).Selected = true;

						// Preview and Save both check for this exact placeholder text to tell a
						// query-based value from a typed one.
						txtCurrentValue.Text  = "DBValue Selected";
						txtUpperLimit.Text  = Session["uplimit"].ToString();
						txtZone1From.Text  = Session["z1from"].ToString();
						txtZone1To.Text  = Session["z1to"].ToString();
						txtZone2From.Text  = Session["z2from"].ToString();
						txtZone2To.Text  = Session["z2to"].ToString();
						txtZone3From.Text  = Session["z3from"].ToString();
						txtZone3To.Text  = Session["z3to"].ToString();

						// The qid row id becomes the stored value query, and Preview and Save read
						// it from Session["KPIValueQuery"].
						string strStbl = KPIValueQuery(Request["qid"]);
						Session["KPIValueQuery"]  = strStbl;

						// chkActive.Checked is stored as a bool, so its string form is "True" or
						// "False"; session keys are case-insensitive, so "Active" reads the entry
						// saved as "active".
						if (Session["Active"].ToString()=="True")
							chkActive.Checked = true;
						else
							chkActive.Checked = false;

					}
					else
					{

						clsDatabaseStuff MyData = new clsDatabaseStuff();
						MySqlDataReader dr;

						string strSQL = "";

						// The record is looked up by the ID request parameter; request lookups are
						// case-insensitive, so "ID" also matches "id".
						strSQL = "SELECT KPIID,KPIName,KPIGroup,Active,upperlimit,targetgoaloperator,targetgoal,currentval,normalzonestart,normalzoneend,warningzonestart,warningzoneend,dangerzonestart,dangerzoneend ,ConnString,ServerName,UserID,Password,DBName,DBType FROM data_kpi WHERE KPIID = '" + SqlText(Request["ID"]) + "'";
							
						dr = MyData.FillDataReader(strSQL);
						
						// The KPI row must exist: the fields are read right after Read without
						// checking its result.
						dr.Read();
						
						txtName.Text  = dr["KPIName"].ToString();
						txtGroup.Text  = dr["KPIGroup"].ToString();
						txtTargetGoal.Text  = dr["targetgoal"].ToString();
						
						lstTargetGoal.Items.FindByValue(dr["targetgoaloperator"].ToString()).Selected = true;

						// A stored value that starts with lowercase "select" is shown as the
						// placeholder. Either way the raw stored value goes into KPIValueQuery, so
						// Save writes it back unchanged unless the user types a new value.
						if (dr["currentval"].ToString().StartsWith("select"))
							{
								txtCurrentValue.Text  = "DBValue Selected";
								Session["KPIValueQuery"]  = dr["currentval"].ToString();
							}
							else
							{
								txtCurrentValue.Text  = dr["currentval"].ToString();
								Session["KPIValueQuery"]  = dr["currentval"].ToString();

							}
						txtUpperLimit.Text  = dr["upperlimit"].ToString();
						txtZone1From.Text  = dr["normalzonestart"].ToString();
						txtZone1To.Text  = dr["normalzoneend"].ToString();
						txtZone2From.Text  = dr["warningzonestart"].ToString();
						txtZone2To.Text  = dr["warningzoneend"].ToString();
						txtZone3From.Text  = dr["dangerzonestart"].ToString();
						txtZone3To.Text  = dr["dangerzoneend"].ToString();

						// Only "Y" sets the box; any other value leaves the control's initial
						// state.
						if (dr["Active"].ToString()=="Y")
							chkActive.Checked = true;

						Session["name"]  = dr["KPIName"].ToString();
						Session["grp"]  = dr["KPIGroup"].ToString();
						Session["targetop"]  = dr["targetgoaloperator"].ToString();
						Session["target"]  = dr["targetgoal"].ToString();
						Session["uplimit"]  = dr["upperlimit"].ToString();
						Session["z1from"]  = dr["normalzonestart"].ToString();
						Session["z1to"]  = dr["normalzoneend"].ToString();
						Session["z2from"]  = dr["warningzonestart"].ToString();
						Session["z2to"]  = dr["warningzoneend"].ToString();
						Session["z3from"]  = dr["dangerzonestart"].ToString();
						Session["z3to"]  = dr["dangerzoneend"].ToString();
						// The data source's type and connection details are kept in session for
						// the table-listing pages, such as kpi_addDB2, which read dbtype,
						// connstring, dbname, svrname, uid and pwd.
						Session["dbtype"]  = dr["DBType"].ToString();

						Session["svrname"]  = dr["ServerName"].ToString();
						Session["dbname"]  = dr["DBName"].ToString();
						Session["uid"]  = dr["UserID"].ToString();
						Session["pwd"]  = dr["Password"].ToString();
						Session["connstring"]  = dr["ConnString"].ToString();
						Session["active"]  = chkActive.Checked;

						dr.Close();

					}


			}

				// This check sits outside the IsPostBack block, so it runs on any request with
				// cmd=Preview. The values come straight from the posted field names, not from the
				// control properties.
				if (Request["cmd"]=="Preview")
				{

					string strSQL = "";
					clsDatabaseStuff MyData = new clsDatabaseStuff();

					string KPIName = Request["txtName"];
					string KPIGroup = Request["txtGroup"];

					double Upperlimit=0.0;

					// A field that was not posted is null, which passes the != "" check, and
					// SqlNumber then returns 0.
					if(Request["txtUpperLimit"] != "")
						Upperlimit = SqlNumber(Request["txtUpperLimit"]);

					string strTargetGoalOp = Request["lstTargetGoal"];
					string TargetGoal = Request["txtTargetGoal"];
					string CurrentValue = "0";

						// An empty entry keeps CurrentValue at "0"; the placeholder runs the
						// stored query against the KPI's own data source; any other text is used
						// as typed.
						if(Request["txtCurrentValue"] != "")
						if(Request["txtCurrentValue"] == "DBValue Selected")
						{

							System.Data.OleDb.OleDbConnection cnGetData  = new System.Data.OleDb.OleDbConnection();
							System.Data.OleDb.OleDbCommand cmdSQL = new System.Data.OleDb.OleDbCommand();
							System.Data.OleDb.OleDbDataReader dr;
										
							// gets data from existing data source influenced by the passed queryString parameter
							string strConnString = Session["ConnString"].ToString().Replace("~","\\");


							cnGetData.ConnectionString = strConnString;
							
							try
							{							

								cnGetData.Open();
								cmdSQL.Connection=cnGetData;
								// For a picked row, this runs text such as "select kpivalue from
								// data_kpi where kpiid= 1204"; only the KPIValue field of the
								// first row is read.
								cmdSQL.CommandText = Session["KPIValueQuery"].ToString();
								dr = cmdSQL.ExecuteReader(CommandBehavior.CloseConnection);

								dr.Read();

								CurrentValue = dr["KPIValue"].ToString();

								dr.Close();
							cnGetData.Close();
							}
							catch (System.Exception exp)
							{
								// Any failure, whether opening, querying or finding no row, shows
								// a value of "0" in the preview.
								CurrentValue="0";
							}

						}
						else
						{
							CurrentValue = Request["txtCurrentValue"];
						}


					double Zone1From=0.0;
					if(Request["txtZone1From"] != "")
						Zone1From = SqlNumber(Request["txtZone1From"]);

					double Zone1To=0.0;
					if(Request["txtZone1To"] != "")
						Zone1To = SqlNumber(Request["txtZone1To"]);


					double Zone2From=0.0;
					if(Request["txtZone2From"] != "")
						Zone2From = SqlNumber(Request["txtZone2From"]);

					double Zone2To=0.0;
					if(Request["txtZone2To"] != "")
						Zone2To = SqlNumber(Request["txtZone2To"]);


					double Zone3From=0.0;
					if(Request["txtZone3From"] != "")
						Zone3From = SqlNumber(Request["txtZone3From"]);

					double Zone3To=0.0;
					if(Request["txtZone3To"] != "")
						Zone3To = SqlNumber(Request["txtZone3To"]);

					// The user's earlier preview row is deleted first, so the insert replaces it
					// instead of adding to it.
					strSQL = "delete from data_tmp_kpi where UserID = '" + SqlText(Request["userid"]) + "'";
					MyData.ExecuteSQL(strSQL);

					// The doubles are added to the string with their default text form, and the
					// text fields go through SqlText.
					strSQL = "insert into data_tmp_kpi(userid,kpiname,kpigroup,upperlimit,targetgoal,targetgoaloperator,currentval,normalzonestart,normalzoneend,warningzonestart,warningzoneend,dangerzonestart,dangerzoneend) values('" + SqlText(Request["userid"]) + "','" + SqlText(KPIName) + "','" + SqlText(KPIGroup) + "'," + Upperlimit + ",'" + SqlText(TargetGoal) + "','" + SqlText(strTargetGoalOp) + "','" + SqlText(CurrentValue) + "'," + Zone1From + "," + Zone1To + "," + Zone2From + "," + Zone2To + "," + Zone3From + "," + Zone3To + ")";
					MyData.ExecuteSQL(strSQL);


			// litJS receives the script call that opens the preview, and litJS2 the preview
			// address, with URL-encoded parameters.
			litJS.Text = "setPreview2()";
			litJS2.Text = "kpi_preview.aspx?userid=" + HttpUtility.UrlEncode(Request["userid"]) + "&vw=" + HttpUtility.UrlEncode(Request["vw"]) + "&key=" + HttpUtility.UrlEncode(Request["key"]) + "";

				}
					else
					{
						// Without a preview request, the preview address points at a blank page.
						litJS2.Text = "/Intranet/blank.html";
					}
			//Put user code to initialize the page here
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.cmdNext.Click += new System.EventHandler(this.cmdNext_Click);
			this.lnkNext.Click += new System.EventHandler(this.lnkNext_Click);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Saves the form to the KPI row named by the id parameter, then clears the edit's session
		/// state and returns to the list with fn=updated.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{

				string strSQL;
				clsDatabaseStuff MyData = new clsDatabaseStuff();

				//******** Convert Date To Correct Format **********//

				string myDateTime = System.DateTime.Now.ToString();
				// Converting the current time to a string and back uses the current culture both
				// ways; only year, month and day are kept.
				System.DateTime convertedDate = Convert.ToDateTime(myDateTime);
				string strYear = convertedDate.Year.ToString();
				string strMonth = convertedDate.Month.ToString();
				string strDay = convertedDate.Day.ToString();

				// Month and day are not zero-padded, so a single-digit month or day appears as one
				// digit in the year-month-day text.
				string strInputDTFormate = strYear+"-"+strMonth+"-"+strDay;

				//*********************************************//

				string KPIName = Request["txtName"];
				string KPIGroup = Request["txtGroup"];

				double Upperlimit=0.0;

				if(Request["txtUpperLimit"] != "")
				  Upperlimit = SqlNumber(Request["txtUpperLimit"]);


				string strTargetGoalOp = Request["lstTargetGoal"];
				string TargetGoal = Request["txtTargetGoal"];

				double Zone1From=0.0;
				if(Request["txtZone1From"] != "")
					Zone1From = SqlNumber(Request["txtZone1From"]);

				double Zone1To=0.0;
				if(Request["txtZone1To"] != "")
					Zone1To = SqlNumber(Request["txtZone1To"]);

				double Zone2From=0.0;
				if(Request["txtZone2From"] != "")
				   Zone2From = SqlNumber(Request["txtZone2From"]);

				double Zone2To=0.0;
				if(Request["txtZone2To"] != "")
				   Zone2To = SqlNumber(Request["txtZone2To"]);

				double Zone3From=0.0;
				if(Request["txtZone3From"] != "")
					Zone3From = SqlNumber(Request["txtZone3From"]);

				double Zone3To=0.0;
				if(Request["txtZone3To"] != "")
					Zone3To = SqlNumber(Request["txtZone3To"]);

				String chkStatus;

				if(chkActive.Checked==true)
					chkStatus = "Y";
				else
					chkStatus = "N";


				String strKPIQueryRate;
				strKPIQueryRate = "";

				// When the request carries qid, a row picked in kpi_addDB3 replaces any stored
				// value query.
				if (Request["qid"] !=null)
				{
					strKPIQueryRate = KPIValueQuery(Request["qid"]);
					Session["KPIValueQuery"]  = strKPIQueryRate;

				}
				else
				{
					// This branch only fills an empty stored value from the text box; a stored ""
					// with a box showing "42" becomes "42".
					if((Session["KPIValueQuery"].ToString() == "") && (Session["KPIValueQuery"].ToString() != txtCurrentValue.Text))
						Session["KPIValueQuery"]  = txtCurrentValue.Text;
				}

				// A typed value that is not the placeholder overrides the stored query: with
				// "select kpivalue ... 1204" stored and "75" typed, currentval is saved as "75".
				if((Session["KPIValueQuery"].ToString() != txtCurrentValue.Text) && (txtCurrentValue.Text!= "DBValue Selected"))
						Session["KPIValueQuery"]  = txtCurrentValue.Text;
					

						// Backslashes in the connection string, server name and database name are
						// stored as '~'. The operator comes from lstTargetGoal.SelectedItem here,
						// while Preview reads it from the posted form.
						strSQL = "update data_kpi set kpiname='" + SqlText(KPIName) + "',kpigroup='" + SqlText(KPIGroup) + "',upperlimit=" + Upperlimit + ",targetgoaloperator='" + SqlText(lstTargetGoal.SelectedItem.Value) + "',targetgoal='" + SqlText(TargetGoal) + "',ConnString='" + SqlText(Session["connstring"].ToString().Replace("\\","~")) + "',ServerName='" + SqlText(Session["svrname"].ToString().Replace("\\","~")) + "',UserID='" + SqlText(Session["uid"]) + "',Password='" + SqlText(Session["pwd"]) + "',DBName='" + SqlText(Session["dbname"].ToString().Replace("\\","~")) + "',DBType='" + SqlText(Session["dbtype"]) + "',currentval='" + SqlText(Session["KPIValueQuery"].ToString()) + "',normalzonestart=" + Zone1From + ",normalzoneend=" + Zone1To + ",warningzonestart=" + Zone2From + ",warningzoneend=" + Zone2To + ",dangerzonestart=" + Zone3From + ",dangerzoneend=" + Zone3To + ", lastupdated='" + strInputDTFormate + "',active='" + chkStatus + "' where kpiid = '" + SqlText(Request["id"]) + "'";
						MyData.ExecuteSQL(strSQL);

						// Setting each wizard key to an empty string, rather than removing it,
						// keeps later ToString calls on these keys from throwing.
						Session["name"]  = "";
						Session["grp"]  = "";
						Session["targetop"]  = "";
						Session["target"]  = "";
						Session["uplimit"]  = "";
						Session["z1from"]  = "";
						Session["z1to"]  = "";
						Session["z2from"]  = "";
						Session["z2to"]  = "";
						Session["z3from"]  = "";
						Session["z3to"]  = "";
						Session["dbtype"]  = "";
						Session["svrname"]  = "";
						Session["dbname"]  = "";
						Session["uid"]  = "";
						Session["pwd"]  = "";
						Session["connstring"]  = "";
						Session["active"]  = "";

						Response.Redirect("kpi.aspx?key=" + Request["key"] + "&userid=" + Request["userid"] + "&fn=updated&vw=" + Request["vw"] + "");

		}

		/// <summary>
		/// Clears the same session keys as Save without writing anything, and returns to the list
		/// without fn=updated.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Session["name"]  = "";
			Session["grp"]  = "";
			Session["targetop"]  = "";
			Session["target"]  = "";
			Session["uplimit"]  = "";
			Session["z1from"]  = "";
			Session["z1to"]  = "";
			Session["z2from"]  = "";
			Session["z2to"]  = "";
			Session["z3from"]  = "";
			Session["z3to"]  = "";
			Session["dbtype"]  = "";
			Session["svrname"]  = "";
			Session["dbname"]  = "";
			Session["uid"]  = "";
			Session["pwd"]  = "";
			Session["connstring"]  = "";
			Session["active"]  = "";


			Response.Redirect("kpi.aspx?userid=" + Request["userid"] + "&vw=" + Request["vw"] + "&key=" + Request["key"] + "");



		}
		
		/// <summary>
		/// Stores the form in session, where the fn=next load reads it back, then opens the
		/// data-source pages in edit mode for this KPI; Key and UserID are read case-insensitively.
		/// </summary>
		private void lnkNext_Click(object sender, System.EventArgs e)
		{
						Session["name"]  = txtName.Text;
						Session["grp"]  = txtGroup.Text;
						Session["targetop"]  = lstTargetGoal.SelectedItem.Value;
						Session["target"]  = txtTargetGoal.Text;
						Session["curval"]  = txtCurrentValue.Text;
						Session["uplimit"]  = txtUpperLimit.Text;
						Session["z1from"]  = txtZone1From.Text;
						Session["z1to"]  = txtZone1To.Text;
						Session["z2from"]  = txtZone2From.Text;
						Session["z2to"]  = txtZone2To.Text;
						Session["z3from"]  = txtZone3From.Text;
						Session["z3to"]  = txtZone3To.Text;
						Session["active"]  = chkActive.Checked;
						Response.Redirect("kpi_addRT.aspx?key=" + Request["Key"] + "&vw=" + Request["vw"] + "&userid=" + Request["UserID"] + "&fn=edit&id=" + Request["id"] + "");
		}

		/// <summary>
		/// Does the same as lnkNext_Click, so either control starts the data-source steps with the
		/// current form kept.
		/// </summary>
		private void cmdNext_Click(object sender, System.EventArgs e)
		{
						Session["name"]  = txtName.Text;
						Session["grp"]  = txtGroup.Text;
						Session["targetop"]  = lstTargetGoal.SelectedItem.Value;
						Session["target"]  = txtTargetGoal.Text;
						Session["curval"]  = txtCurrentValue.Text;
						Session["uplimit"]  = txtUpperLimit.Text;
						Session["z1from"]  = txtZone1From.Text;
						Session["z1to"]  = txtZone1To.Text;
						Session["z2from"]  = txtZone2From.Text;
						Session["z2to"]  = txtZone2To.Text;
						Session["z3from"]  = txtZone3From.Text;
						Session["z3to"]  = txtZone3To.Text;
						Session["active"]  = chkActive.Checked;
						Response.Redirect("kpi_addRT.aspx?key=" + Request["Key"] + "&vw=" + Request["vw"] + "&userid=" + Request["UserID"] + "&fn=edit&id=" + Request["id"] + "");
		}
	}
}
